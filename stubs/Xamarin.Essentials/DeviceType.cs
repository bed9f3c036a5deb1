// Stand-in for Xamarin.Essentials' DeviceType (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// Whether the device is a real one or an emulator.
    /// </summary>
    public enum DeviceType
    {
        Unknown = 0,
        Physical = 1,
        Virtual = 2
    }
}
