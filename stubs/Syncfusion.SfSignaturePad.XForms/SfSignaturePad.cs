// Stand-in for Syncfusion's SfSignaturePad (Syncfusion.SfSignaturePad.XForms): keeps the strokes drawn on it; Save
// turns them into a picture (an SVG document) in ImageSource, and Clear wipes them. A touch screen (the phone) draws
// through DrawStroke.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Syncfusion.XForms.SignaturePad
{
    /// <summary>
    /// A pad to sign on.
    /// </summary>
    public class SfSignaturePad : View
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SfSignaturePad), Color.Black);
        public static readonly BindableProperty MinimumStrokeWidthProperty = BindableProperty.Create(nameof(MinimumStrokeWidth), typeof(double), typeof(SfSignaturePad), 1d);

        private readonly List<Point[]> strokes = new List<Point[]>();

        /// <summary>
        /// The colour of the strokes.
        /// </summary>
        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        /// <summary>
        /// The narrowest a stroke is drawn.
        /// </summary>
        public double MinimumStrokeWidth
        {
            get => (double)GetValue(MinimumStrokeWidthProperty);
            set => SetValue(MinimumStrokeWidthProperty, value);
        }

        /// <summary>
        /// The picture made by the last <see cref="Save"/>; null when nothing had been drawn.
        /// </summary>
        public ImageSource ImageSource { get; private set; }

        /// <summary>
        /// Draws one stroke through <paramref name="points"/>.
        /// </summary>
        public void DrawStroke(IEnumerable<Point> points)
        {
            strokes.Add(points.ToArray());
        }

        /// <summary>
        /// Makes <see cref="ImageSource"/> from the strokes drawn so far.
        /// </summary>
        public void Save()
        {
            if (strokes.Count == 0)
            {
                ImageSource = null;
                return;
            }

            var svg = new StringBuilder("<svg xmlns=\"http://www.w3.org/2000/svg\">");
            foreach (var stroke in strokes)
            {
                var points = string.Join(" ", stroke.Select(p => string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y)));
                svg.AppendFormat(CultureInfo.InvariantCulture, "<polyline points=\"{0}\" stroke=\"{1}\" stroke-width=\"{2}\" fill=\"none\"/>",
                    points, StrokeColor.ToHex(), MinimumStrokeWidth);
            }

            var bytes = Encoding.UTF8.GetBytes(svg.Append("</svg>").ToString());
            ImageSource = ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        /// <summary>
        /// Wipes the strokes and the saved picture.
        /// </summary>
        public void Clear()
        {
            strokes.Clear();
            ImageSource = null;
        }
    }
}
