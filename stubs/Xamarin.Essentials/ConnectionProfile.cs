// Stand-in for Xamarin.Essentials' ConnectionProfile (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// A kind of network connection.
    /// </summary>
    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }
}
