// Stand-in for Plugin.Connectivity (Xam.Plugin.Connectivity): connected, unless the setting
// NORLETRO_OFFLINE is 1.
using System;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public bool IsConnected => Environment.GetEnvironmentVariable("NORLETRO_OFFLINE") != "1";
    }
}
