// Stand-in for the Plugin.Connectivity package (not served here): reports this machine's
// network state, with only the members the app calls.
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
    }
}
