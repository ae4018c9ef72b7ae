// Stand-in for the Unity engine: the Android Java bridge. This player has no Java runtime, so creating an
// AndroidJavaObject or AndroidJavaClass fails with AndroidJavaException. Here that exception is a
// UnityException, so the scripts' catch (UnityException) blocks around these calls handle it.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : UnityException
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw NoRuntime(className);
        }

        internal static AndroidJavaException NoRuntime(string className)
        {
            return new AndroidJavaException("java.lang.ClassNotFoundException: " + className + " (no Java runtime in this player)");
        }

        public void Call(string methodName, params object[] args) { throw NoRuntime(methodName); }
        public T Call<T>(string methodName, params object[] args) { throw NoRuntime(methodName); }
        public void CallStatic(string methodName, params object[] args) { throw NoRuntime(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoRuntime(methodName); }
        public T GetStatic<T>(string fieldName) { throw NoRuntime(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
