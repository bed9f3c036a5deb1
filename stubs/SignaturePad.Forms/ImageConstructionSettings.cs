// Stand-in for SignaturePad.Forms' ImageConstructionSettings: how a signature image is drawn. Unset values fall
// back to the pad's own.
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    /// <summary>
    /// How a signature image is drawn.
    /// </summary>
    public class ImageConstructionSettings
    {
        /// <summary>
        /// True to cut the image down to the strokes; otherwise the image has the pad's size.
        /// </summary>
        public bool? ShouldCrop { get; set; }

        /// <summary>
        /// The colour of the strokes.
        /// </summary>
        public Color? StrokeColor { get; set; }

        /// <summary>
        /// The colour behind the strokes.
        /// </summary>
        public Color? BackgroundColor { get; set; }

        /// <summary>
        /// The scale the image is drawn at (1 = the pad's own size).
        /// </summary>
        public float? DesiredSizeOrScale { get; set; }
    }
}
