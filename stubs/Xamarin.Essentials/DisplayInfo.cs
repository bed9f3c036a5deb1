// Stand-in for Xamarin.Essentials' DisplayInfo (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// The screen's size.
    /// </summary>
    public readonly struct DisplayInfo
    {
        /// <summary>
        /// Creates the screen of <paramref name="width"/> by <paramref name="height"/> pixels at <paramref name="density"/>
        /// pixels a device-independent unit.
        /// </summary>
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public double Height { get; }

        /// <summary>
        /// Pixels a device-independent unit.
        /// </summary>
        public double Density { get; }
    }
}
