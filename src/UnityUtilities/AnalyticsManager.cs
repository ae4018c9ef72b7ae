using UnityEngine.Analytics;
using UnityEngine.CrashLog;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityUtilities.Models;

namespace UnityUtilities
{
    /// <summary>
    /// Plain-class singleton. Instance stays null until Initialize runs, so calling CustomEvent
    /// through it earlier throws NullReferenceException.
    /// </summary>
    public class AnalyticsManager
    {
        /// <summary>
        ///     Setup flags.
        /// </summary>
        private static bool _initialized;

        /// <summary>
        ///     Analytics settings.
        /// </summary>
        private AnalyticsSettings _settings;

        private AnalyticsManager()
        {
        }

        /// <summary>
        ///     Gets the instance of AnalyticsManager.
        /// </summary>
        /// <value>The instance of AnalyticsManager.</value>
        public static AnalyticsManager Instance { get; private set; }

        /// <summary>
        ///     Initialize the analytics.
        /// </summary>
        /// <param name="settings">Analytics settings.</param>
        public static void Initialize(AnalyticsSettings settings)
        {
            if (_initialized)
            {
                return;
            }

            // Later calls return above, so the settings from the first call stay.
            Instance = new AnalyticsManager {_settings = settings};

            // Crash reporting starts only when it is enabled and a non-empty UPID is configured.
            if (Instance._settings.PerformanceReportingEnabled && !string.IsNullOrEmpty(Instance._settings.UPID))
            {
                CrashReporting.Init(Instance._settings.UPID, PackageManager.GetAppVersion(), string.Empty);
            }

            _initialized = true;
            Debugger.Debug("AnalyticsManager initialized.");
        }

        /// <summary>
        ///     Start a session.
        /// </summary>
        public void StartSession()
        {
        }

        /// <summary>
        ///     End a session.
        /// </summary>
        public void EndSession()
        {
        }

        /// <summary>
        ///     Custom the event.
        /// </summary>
        /// <param name="eventName">name of event.</param>
        /// <param name="eventData">event parameters.</param>
        /// <returns></returns>
        public AnalyticsResult CustomEvent(
            string eventName,
            IDictionary<string, object> eventData)
        {
            // Passes straight through to Unity Analytics and returns its result unchanged.
            return UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
        }
    }
}
