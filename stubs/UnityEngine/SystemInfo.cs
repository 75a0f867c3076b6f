// Stand-in for Unity's UnityEngine.SystemInfo: this machine's OS and memory; no battery.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static float batteryLevel => -1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        /// <summary>
        /// Memory the .NET GC may use, not always installed RAM.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public enum BatteryStatus { Unknown, Discharging, Charging, NotCharging, Full }
}
