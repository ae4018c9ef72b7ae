using System.Diagnostics;
using UnityEngine;

namespace UnityUtilities.Android
{
    /// <summary>
    /// Wrapper over a Java notification class. The Java singleton and activity are looked up lazily
    /// and cached in static fields.
    /// </summary>
    public class AndroidNativeNotification
    {
        /// <summary>
        /// Must match the Java class's full name, or initContext fails and every call becomes a
        /// no-op.
        /// </summary>
        private static string fullClassName = "com.unityutilites.AndroidNativeNotification";
        /// <summary>
        /// Passed as the second argument of each scheduling call.
        /// </summary>
        private static string unityClass = "com.unity3d.player.UnityPlayerActivity";

        // Singleton reference
        private static AndroidJavaObject _androidNativeNotification;

        // Activity context
        private static AndroidJavaObject _activityContext;

        // ==== public methods ==== //

        /// <summary>
        ///     Sends the notification.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="delay">The delay.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="bgColor">Color of the background.</param>
        /// <param name="sound">if set to <c>true</c> [sound].</param>
        /// <param name="vibrate">if set to <c>true</c> [vibrate].</param>
        /// <param name="lights">if set to <c>true</c> [lights].</param>
        /// <param name="bigIcon">The big icon.</param>
        public static void SendNotification(
            int id,
            long delay,
            string title,
            string message,
            Color32 bgColor,
            bool sound = true,
            bool vibrate = true,
            bool lights = true,
            string bigIcon = "")
        {
            if (initContext())
            {
                // Delay is given in seconds and sent in milliseconds (3600 becomes 3,600,000). The
                // long type keeps large delays from overflowing. Booleans are sent as 1 or 0.
                _androidNativeNotification.Call(
                    "SetNotification",
                    id,
                    unityClass,
                    1000*delay,
                    title,
                    message,
                    message,
                    sound ? 1 : 0,
                    vibrate ? 1 : 0,
                    lights ? 1 : 0,
                    bigIcon,
                    "app_icon",
                    bgColor.r*0x10000 + bgColor.g*0x100 + bgColor.b); // _argb convert
            }
        }

        /// <summary>
        ///     Sends the repeating notification.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="delay">The delay.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="bgColor">Color of the background.</param>
        /// <param name="sound">if set to <c>true</c> [sound].</param>
        /// <param name="vibrate">if set to <c>true</c> [vibrate].</param>
        /// <param name="lights">if set to <c>true</c> [lights].</param>
        /// <param name="bigIcon">The big icon.</param>
        public static void SendRepeatingNotification(
            int id,
            long delay,
            long timeout,
            string title,
            string message,
            Color32 bgColor,
            bool sound = true,
            bool vibrate = true,
            bool lights = true,
            string bigIcon = "")
        {
            if (initContext())
            {
                // Delay and timeout are both converted from seconds to milliseconds, as in
                // SendNotification.
                _androidNativeNotification.Call(
                    "SetRepeatingNotification",
                    id,
                    unityClass,
                    1000*delay,
                    title,
                    message,
                    message,
                    1000*timeout,
                    sound ? 1 : 0,
                    vibrate ? 1 : 0,
                    lights ? 1 : 0,
                    bigIcon,
                    "app_icon",
                    bgColor.r*0x10000 + bgColor.g*0x100 + bgColor.b); // _argb convert
            }
        }

        /// <summary>
        ///     Cancels the notification.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public static void CancelNotification(int id)
        {
            if (initContext())
            {
                // Uses the same id that was passed when the notification was scheduled.
                _androidNativeNotification.Call("CancelNotification", id);
            }
        }

        // ==== internal methods ==== //

        /// <summary>
        ///     Init context and _androidNativeNotification
        /// </summary>
        /// <returns>false if is not Android or include AndroidNativeNotification object is not found. Otherwise, return true.</returns>
        private static bool initContext()
        {
            // ignore for all platform but Android
            if (Application.platform != RuntimePlatform.Android)
            {
                // Returns false on every platform except Android, so the public methods do nothing
                // there.
                return false;
            }

            // if already init
            if (_androidNativeNotification != null)
            {
                // Only success is cached. After a failure, the next call tries the lookup again.
                return true;
            }

            // find activity context
            using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // The activity is fetched first because setContext below needs it.
                _activityContext = actClass.GetStatic<AndroidJavaObject>("currentActivity");
            }

            if (_activityContext == null)
            {
                Debugger.Error("Current activity not found.");
                return false;
            }

            // find AndroidNativeNotification class
            try
            {
                // Only UnityException is caught, so other exception types propagate to the caller.
                using (var nativeClass = new AndroidJavaClass(fullClassName))
                {
                    _androidNativeNotification =
                        nativeClass.CallStatic<AndroidJavaObject>("instance");
                    _androidNativeNotification.Call("setContext", _activityContext);

                    return true;
                }
            }
            catch (UnityException ex)
            {
                Debugger.Error(ex.Message);
                return false;
            }
        }
    }
}
