// Stand-in for Xamarin.Essentials' DeviceInfo (the served package only throws on netstandard). The phone stand-in is
// an Android phone that no factory made, so it says it is a virtual device.
namespace Xamarin.Essentials
{
    /// <summary>
    /// What the device is.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// The operating system.
        /// </summary>
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;

        /// <summary>
        /// Phone or tablet.
        /// </summary>
        public static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;

        /// <summary>
        /// Real device or emulator.
        /// </summary>
        public static DeviceType DeviceType { get; set; } = DeviceType.Virtual;

        /// <summary>
        /// The maker.
        /// </summary>
        public static string Manufacturer { get; set; } = "Phone stand-in";

        /// <summary>
        /// The model.
        /// </summary>
        public static string Model { get; set; } = "PhoneHost";

        /// <summary>
        /// The name the user gave the device.
        /// </summary>
        public static string Name { get; set; } = System.Environment.MachineName;

        /// <summary>
        /// The operating system's version.
        /// </summary>
        public static string VersionString { get; set; } = "11";
    }
}
