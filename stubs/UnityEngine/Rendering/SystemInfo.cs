// Stand-in for UnityEngine.SystemInfo and Gizmos (Unity engine, not rebuilt):
// the memory size is this machine's unless the host's part sets it; gizmos draw nothing.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        internal static int? memorySize;

        static SystemInfo()
        {
            Host.Resetting += () => memorySize = null;
        }

        /// <summary>In megabytes.</summary>
        public static int systemMemorySize => memorySize ?? (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public static partial class Host
    {
        /// <summary>Sets what SystemInfo.systemMemorySize reports (megabytes) until the next Reset.</summary>
        public static void SetSystemMemorySize(int megabytes)
        {
            SystemInfo.memorySize = megabytes;
        }
    }
}
