// Stand-in for UnityEngine.SystemInfo (this machine, no graphics device) and RemoteSettings (no server: defaults, never updated).
using System;
using System.Runtime.InteropServices;
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "n/a";
        public static float batteryLevel => -1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceName => "Null Device";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static string graphicsDeviceVendor => "";
        public static string graphicsDeviceVersion => "NULL 1.0";
        public static int graphicsMemorySize => 0;
    }
    public enum BatteryStatus { Unknown }
    public enum DeviceType { Desktop = 3 }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        /// <summary>
        /// Every key gives back the default passed in, and Updated is never raised; Unity returns
        /// the value last fetched from its server.
        /// </summary>
        public static bool GetBool(string key, bool defaultValue) => defaultValue;
        public static float GetFloat(string key, float defaultValue) => defaultValue;
        public static string GetString(string key, string defaultValue) => defaultValue;
    }
}
namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4 }
}
