// Stand-in for UnityEngine.Application: a desktop player; data folder from GAME_DATA_DIR (else ./data); Quit ends the host loop.
using System;
using System.IO;
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                var path = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "data" : dir);
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// A fixed value here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static void Quit() => StandIn.RequestQuit();
        /// <summary>
        /// Only logs the address; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        static bool raising;
        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (raising) return;
            raising = true;
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in log handler: " + e.Message); }
            finally { raising = false; }
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Russian = 30, Spanish = 34, Ukrainian = 38,
        ChineseSimplified = 40, ChineseTraditional = 41
    }
}
