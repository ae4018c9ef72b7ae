// Stand-in for the Unity engine: Application, Debug (log to the console and to logMessageReceived),
// SystemInfo from the real machine, the platform and language enums, UnityException and the script attributes.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        private static string dataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Settable by the host or a test; by default a folder under the temp directory. Created on read.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path from the company and product names; here it is one fixed
                // folder under the system temp directory.
                if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "unity-player", "persistent");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's property is read-only. Assigning null here makes the next read fall back to
            // the temp folder again.
            set { dataPath = value; }
        }

        /// <summary>The desktop player.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Stand-in: set by Quit(); the host reads it and ends the run (Player.Quit).</summary>
        public static bool isQuitRequested { get; internal set; }

        /// <summary>From the current UI culture; English when it names no language.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentUICulture.Name;
                if (n == "") return SystemLanguage.English;
                if (n.StartsWith("zh")) return n.Contains("TW") || n.Contains("HK") || n.Contains("MO") || n.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.Chinese;
                SystemLanguage l;
                string english = new CultureInfo(n.Split('-')[0]).EnglishName.Split(' ', '(')[0];
                return Enum.TryParse(english, out l) && char.IsLetter(english[0]) ? l : SystemLanguage.Unknown;
            }
        }

        /// <summary>No browser here: the URL is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            // Unity's Quit shuts the player down; here only this flag changes, and the calling
            // script keeps running until the host acts on it.
            isQuitRequested = true;
        }

        [ThreadStatic] private static bool raising;

        internal static bool Listened { get { return logMessageReceived != null && !raising; } }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            // A handler that logs does not raise the event again.
            if (raising || logMessageReceived == null) return;
            raising = true;
            try
            {
                logMessageReceived(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("[Exception] " + e);
            }
            finally
            {
                raising = false;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("[Exception] " + exception);
            Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            if (Application.Listened) Application.Raise(text, Environment.StackTrace, type);
        }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        /// <summary>MHz, from /proc/cpuinfo where there is one, else 0.</summary>
        public static int processorFrequency
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadLines("/proc/cpuinfo"))
                    {
                        if (line.StartsWith("cpu MHz")) return (int)double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
