using UnityEngine;

/*
 * Java signatures cheat sheet:
 *  
 * Full name of java class in Android:  com.android.ddmlib.IDevice
 * Replace . by / and transform to C# string: "com/android/ddmlib/IDevice"
 *  
 * Full name of java class UnityPlayer:  com.unity3d.player.UnityPlayer;
 * to java type object, you use L before the java class name and replace . by /:  Lcom/unity3d/player/UnityPlayer;
 *  
 *  
 * Now, let's say you're calling unity function that is defined as:
 *    public void exec(java.lang.String string, com.android.ddmlib.IDevice iDevice)
 *  
 * To get the signature, you do:
 *    exec(Ljava/lang/String;Lcom/android/ddmlib/IDevice;)V
 *     
 * if the return type is void, use V, in place of the :
 *     the previous Lcom..IDevice is for the exec() method
 *     the V is for the return type, so if you return a jint, then set: return 1;
 *     if you don't specify a V, by default return value will be 1
 * 
 * 
 * Reference: http://docs.oracle.com/javase/1.5.0/docs/guide/jni/spec/types.html
 */

namespace UnityUtilities.Android
{
    /* See the cheat sheet above if you have questions about Java signatures.
     */
    public class AndroidCall
    {
        /// <summary>
        /// Calls the java. 
        /// </summary>
        /// <param name="className">Class name.</param>
        /// <param name="objectName">Object name.</param>
        /// <param name="methodName">Method name.</param>
        /// <param name="args">Arguments.</param>
        /// <typeparam name="ReturnType">The 1st type parameter.</typeparam>
        public static ReturnType JavaCall<ReturnType>(
            string className,
            string objectName,
            string methodName,
            params object[] args)
        {
            // Off Android there is no Java runtime, so default is returned here. Only Android goes
            // on to the JNI calls below.
            if (Application.platform != RuntimePlatform.Android)
            {
                return default(ReturnType);
            }

            // The using blocks release the JNI references when the call ends, including on the
            // early return.
            using (var androidClass = new AndroidJavaClass(className))
            {
                // objectName is a static field of className, such as UnityPlayer.currentActivity.
                // If that field is null, the call logs an error and returns default.
                using (var instance = androidClass.GetStatic<AndroidJavaObject>(objectName))
                {
                    if (instance == null)
                    {
                        Debug.LogError("获得不到Java对象");
                        return default(ReturnType);
                    }

                    // Unity builds the Java method signature from the runtime types of args, so
                    // they must match the Java parameter types.
                    return instance.Call<ReturnType>(methodName, args);
                }
            }
        }

        public static void JavaCall(
            string className,
            string objectName,
            string methodName,
            params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            using (var androidClass = new AndroidJavaClass(className))
            {
                using (var instance = androidClass.GetStatic<AndroidJavaObject>(objectName))
                {
                    if (instance == null)
                    {
                        Debug.LogError("获得不到Java对象");
                        return;
                    }

                    instance.Call(methodName, args);
                }
            }
        }

        /// <summary>
        /// Calls the java. 
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <param name="args">Arguments.</param>
        /// <typeparam name="ReturnType">The 1st type parameter.</typeparam>
        public static ReturnType JavaCall<ReturnType>(string methodName, params object[] args)
        {
            // Shorthand that calls methodName on UnityPlayer.currentActivity.
            return JavaCall<ReturnType>(
            "com.unity3d.player.UnityPlayer",
            "currentActivity",
            methodName,
            args);
        }

        /// <summary>
        /// Void form of the activity shorthand above.
        /// </summary>
        public static void JavaCall(string methodName, params object[] args)
        {
            JavaCall("com.unity3d.player.UnityPlayer", "currentActivity", methodName, args);
        }

        /// <summary>
        /// 调用Java的静态方法
        /// </summary>
        /// <param name="className">Class name.</param>
        /// <param name="methodName">Method name.</param>
        /// <param name="args">Arguments.</param>
        /// <typeparam name="ReturnType">The 1st type parameter.</typeparam>
        public static ReturnType JavaStaticCall<ReturnType>(
            string className,
            string methodName,
            params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return default(ReturnType);
            }

            // Calls a static Java method directly, so no instance field is looked up.
            using (var androidClass = new AndroidJavaClass(className))
            {
                return androidClass.CallStatic<ReturnType>(methodName, args);
            }
        }

        public static void JavaStaticCall(
            string className,
            string methodName,
            params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            using (var androidClass = new AndroidJavaClass(className))
            {
                androidClass.CallStatic(methodName, args);
            }
        }
    }
}
