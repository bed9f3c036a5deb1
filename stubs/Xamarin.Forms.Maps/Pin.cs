// Stand-in for Xamarin.Forms.Maps' Pin: a marked place on a map.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A marked place on a map.
    /// </summary>
    public class Pin
    {
        /// <summary>
        /// The text shown with the pin.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Where the pin is.
        /// </summary>
        public Position Position { get; set; }
    }
}
