namespace UnityUtilities
{
    /// <summary>
    /// Formatted log lines to the Unity console; with no args the text is logged as is.
    /// </summary>
    public static class Debugger
    {
        public static void Debug(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Format(format, args));
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
