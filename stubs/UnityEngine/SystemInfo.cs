// Stand-in for the Unity engine: UnityEngine.SystemInfo, answered by the machine it runs on.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }
}
