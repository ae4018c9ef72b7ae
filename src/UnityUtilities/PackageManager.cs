/*
 * A static facade for app, store and device queries and actions. Each method forwards its call
 * straight to AndroidPackageManager and returns that result unchanged, with no platform check,
 * caching or state of its own.
 */
using UnityUtilities.Android;

namespace UnityUtilities
{
    public class PackageManager
    {
        public static string GetAppVersion()
        {
            return AndroidPackageManager.GetAppVersion();
        }

        public static string GetPackageName()
        {
            return AndroidPackageManager.GetPackageName();
        }

        public static void RateUs(string id = "")
        {
            AndroidPackageManager.RateUs();
        }

        /// <summary>
        /// The email, subject and body are passed through as given, with no validation here.
        /// </summary>
        public static void ContactUs(string email, string subject, string body)
        {
            AndroidPackageManager.ContactUs(email, subject, body);
        }

        public static string GetCountry()
        {
            return AndroidPackageManager.GetCountry();
        }

        public static string GetLanguage()
        {
            return AndroidPackageManager.GetLanguage();
        }

        /// <summary>
        /// Returns whatever the Android-specific OS version call reports.
        /// </summary>
        public static string GetOSVersion()
        {
            return AndroidPackageManager.GetAndroidOSVersion();
        }

        public static string GetPhoneInfo()
        {
            return AndroidPackageManager.GetPhoneInfo();
        }
    }
}
