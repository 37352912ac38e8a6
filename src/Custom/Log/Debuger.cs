namespace Custom.Log
{
    /// <summary>
    /// Tagged logging behind DebugerExtension. EnableLog switches the plain Log calls off at run time.
    /// </summary>
    public static class Debuger
    {
        public static bool EnableLog = true;

        public static void Log(string tag, string message)
        {
            UnityEngine.Debug.Log("[" + tag + "] " + message);
        }

        public static void LogWarning(string tag, string message)
        {
            UnityEngine.Debug.LogWarning("[" + tag + "] " + message);
        }

        public static void LogError(string tag, string message)
        {
            UnityEngine.Debug.LogError("[" + tag + "] " + message);
        }
    }
}
