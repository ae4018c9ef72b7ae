namespace UnityUtilities.Models
{
    /// <summary>
    /// AnalyticsManager settings: crash and performance reporting for the Unity project UPID.
    /// </summary>
    public class AnalyticsSettings
    {
        public bool PerformanceReportingEnabled;
        public string UPID;
    }
}
