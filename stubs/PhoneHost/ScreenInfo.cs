// Stand-in for the Android screen as Xamarin.Forms sees it (Device.Info), sized from Xamarin.Essentials' DeviceDisplay.
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PhoneHost
{
    /// <summary>
    /// The phone's screen.
    /// </summary>
    internal sealed class ScreenInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public override Size PixelScreenSize => new Size(DeviceDisplay.MainDisplayInfo.Width, DeviceDisplay.MainDisplayInfo.Height);

        public override Size ScaledScreenSize => new Size(DeviceDisplay.MainDisplayInfo.Width / ScalingFactor, DeviceDisplay.MainDisplayInfo.Height / ScalingFactor);

        public override double ScalingFactor => DeviceDisplay.MainDisplayInfo.Density;
    }
}
