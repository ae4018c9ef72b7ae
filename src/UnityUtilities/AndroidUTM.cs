/*
 * Links the Unity app to Java analytics classes and copies UTM values into a WWWForm.
 * SetUtmActivity gives the current activity to the launch analytics class. GetUTMField calls
 * static string methods on a helper class and can fall back to a second method. The
 * AddUTMFormField overloads use GetUTMField to add a value to the form only when it is non-empty.
 */
using System;
using UnityEngine;

namespace UnityUtilities
{
	namespace Android
	{
	    public class AndroidUTM
	    {

	        static AndroidJavaObject _activityContext;
	        static string launchAnalytics = "com.unityutilites.analytics.AppLaunchAnalytics";
	        public AndroidUTM()
	        {
	        }

	        /// <summary>
	        /// Looks up the activity again on every call. It returns false off Android, when the
	        /// activity is null, or when the Java call throws a caught exception.
	        /// </summary>
	        public static bool SetUtmActivity()
	        {
	            if (Application.platform != RuntimePlatform.Android)
	                return false;

	            using (var androidPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	            {
	                _activityContext = androidPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	            }

	            if (_activityContext == null)
	            {
	                Debugger.Error("Current activity not found.");
	                return false;
	            }

	            try{
	                using (var analytics = new AndroidJavaClass(launchAnalytics))
	                {
	                    analytics.CallStatic("onActivityCreate", _activityContext);
	                    return true;
	                }
	            }
	            catch(UnityException e){
	                Debugger.Error(e.Message);
	                return false;
	            }
	        }

	        /// <summary>
	        /// Returns the first result that is not null or empty. If methodName1 gives "" and
	        /// methodName2 is null, the second call is skipped and null is returned.
	        /// </summary>
	        public static string GetUTMField(string methodName1, string methodName2 = null)
	        {
	            string androidCallResult = AndroidCall.JavaStaticCall<string>("com.unityutilites.analytics.AnalyticsHelper",
	                methodName1);
	            if (!string.IsNullOrEmpty(androidCallResult))
	            {
	                return androidCallResult;
	            }
	            else if(!string.IsNullOrEmpty(methodName2))
	            {
	                return AndroidCall.JavaStaticCall<string>("com.unityutilites.analytics.AnalyticsHelper", methodName2);
	            }
	            return null;
	        }

	        /// <summary>
	        /// The form is changed only when a value is found. The result is returned either way,
	        /// so callers can tell null or empty apart from a real value.
	        /// </summary>
	        public static string AddUTMFormField(ref WWWForm form, string formKey, string methodName)
	        {
	            string result = GetUTMField(methodName);
	            if (!string.IsNullOrEmpty(result))
	            {
	                form.AddField(formKey, result);
	            }
	            return result;
	        }

	        /// <summary>
	        /// Add the UTM value to the form. And replace the campagin id to AdWords
	        /// </summary>
	        /// <param name="form">Form.</param>
	        /// <param name="formKey">Form key.</param>
	        /// <param name="methodName1">Method name for the analytics UTM.</param>
	        /// <param name="methodName2">Method name for the referer UTM.</param>
	        /// <returns>The utm value.</returns>
	        public static string AddUTMFormField(ref WWWForm form, string formKey, string methodName1, string methodName2)
	        {
	            string result = GetUTMField(methodName1);
	            if (!string.IsNullOrEmpty(result))
	            {
	                form.AddField(formKey, result);
	            }
	            else
	            {
	                // The fallback value is not added as-is. It is read only to look for a
	                // campaign marker.
	                result = GetUTMField(methodName2);
	                if(!string.IsNullOrEmpty(result))
	                {
	                    // Splits a query-style string, so "a=1&campaignid=317040654" gives two
	                    // parts and the second one matches.
	                    string[] sources = result.Split('&');
	                    for(int i = 0; i < sources.Length; i++)
	                    {
	                        // Both checks are substring tests, so the order inside a part does not
	                        // matter. After the first match the loop breaks, so the key is added
	                        // at most once.
	                        if(sources[i].Contains("campaignid") && sources[i].Contains("317040654"))
	                        {
	                            form.AddField(formKey, "AdWords");
	                            break;
	                        }
	                    }
	                }
	            }
	            // On the fallback path this is the raw second string, not the label added to the
	            // form.
	            return result;
	        }
	    }
	}
}
