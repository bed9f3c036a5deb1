// Stand-in for Xamarin.Essentials' DeviceDisplay (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's screen.
    /// </summary>
    public static class DeviceDisplay
    {
        /// <summary>
        /// The screen (set by the phone; a portrait phone screen unless it says otherwise).
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 2340, 2.75);
    }
}
