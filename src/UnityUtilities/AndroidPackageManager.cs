/*
 * Wraps a Java singleton reached through Unity's Android bridge and exposes device and app
 * details, rating and feedback as static calls. Every method first calls initContext, which
 * returns false off Android so callers fall back to fixed strings. On first success it caches the
 * Java object with the current activity set on it, and all later calls reuse that shared object.
 * Off Android, RateUs and ContactUs open a URL instead.
 */
using UnityEngine;

namespace UnityUtilities
{
	namespace Android
	{
		public class AndroidPackageManager
		{

			/// <summary>
			/// Stays null until initContext completes a setup, so a null value means setup is still
			/// needed.
			/// </summary>
			static AndroidJavaObject _androidPackageManager;
			static AndroidJavaObject _activityContext;

			public AndroidPackageManager()
			{
			}

			public static string GetPackageName()
			{
				if(initContext())
				{
					return _androidPackageManager.Call<string>("packageName");
				}
				// Reached off Android or when setup fails.
				return "Unknown";
			}

			public static string GetAppVersion()
			{
				if(initContext())
				{
				 	return _androidPackageManager.Call<string>("appVersion");
				}
				return "1.0.0.0";
			}

			public static string GetCountry()
			{
				if(initContext())
				{
					return _androidPackageManager.Call<string>("getCountry");
				}
				return "unknown";
			}

			public static string GetLanguage()
			{
				if(initContext())
				{
					return _androidPackageManager.Call<string>("getLanguage");
				}
				return "unknown";
			}

			public static string GetAndroidOSVersion()
			{
				if(initContext())
				{
					return _androidPackageManager.Call<string>("getAndroidOSVersion");
				}
				return "unknown";
			}

			public static string GetPhoneInfo()
			{
				if(initContext())
				{
					// Makes four separate Java calls and joins them with hyphens, so results "A",
					// "B", "C" and "D" give "A-B-C-D".
					return string.Format("{0}-{1}-{2}-{3}", _androidPackageManager.Call<string>("getAndroidOSVersion"),
						_androidPackageManager.Call<string>("getAndroidOSModel"),
						_androidPackageManager.Call<string>("getDeviceId"),
						_androidPackageManager.Call<string>("getDeviceSoftwareVersion"));
				}
				return "unknown";
			}

			public static string GetResolution()
			{
				if(initContext())
				{
					return _androidPackageManager.Call<string>("getResolution");
				}
				return "unknown";
			}

			public static void RateUs()
			{
				if(Application.platform != RuntimePlatform.Android) {
					Application.OpenURL("market://details?id="+GetPackageName());
				} else if(initContext()){
					_androidPackageManager.Call("Review");
				}
			}

			/// <summary>
			/// Off Android this builds a mailto: URL with the subject and body escaped. On Android
			/// the three values go to Java as separate arguments.
			/// </summary>
			public static void ContactUs(string email, string subject, string body)
			{
				 if(Application.platform != RuntimePlatform.Android) {
					Application.OpenURL("mailto:" + email + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(body));
				 } else if(initContext()){
					_androidPackageManager.Call("Feedback", email, subject, body);
				 }
			}

			/// <summary>
			/// Runs setup only while the cached Java object is null. If the activity is missing or
			/// an exception is caught, it returns false and the next call tries again.
			/// </summary>
			private static bool initContext()
			{
				if(Application.platform != RuntimePlatform.Android)
					return false;
				if(_androidPackageManager != null)
					return true;
				using(var androidPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					// The activity is read before the Java object is built because setContext
					// needs it.
					_activityContext = androidPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}

				if(_activityContext == null)
				{					
					Debugger.Error("Current activity not found.");
					return false;
				}

				try{
				using(var androidPackageManager = new AndroidJavaClass("com.unityutilites.AndroidPackageManager"))
				{
						_androidPackageManager = androidPackageManager.CallStatic<AndroidJavaObject>("instance");
						_androidPackageManager.Call("setContext", _activityContext);
						return true;
					}
				}
				catch(UnityException e){
					Debugger.Error(e.Message);
					return false;
				}
			}
		}
	}
}
