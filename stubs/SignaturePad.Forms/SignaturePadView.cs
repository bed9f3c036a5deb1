// Stand-in for SignaturePad.Forms' SignaturePadView: a view that keeps the strokes drawn on it and renders them to
// an image with SkiaSharp. With no touch screen here, the phone stand-in draws a stroke through DrawStroke.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    /// <summary>
    /// A pad to sign on.
    /// </summary>
    public class SignaturePadView : View
    {
        /// <summary>
        /// Backs <see cref="StrokeColor"/>.
        /// </summary>
        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SignaturePadView), Color.Black);

        private readonly List<Point[]> strokes = new List<Point[]>();

        /// <summary>
        /// Raised when a stroke has been drawn.
        /// </summary>
        public event EventHandler StrokeCompleted;

        /// <summary>
        /// The colour strokes are drawn in.
        /// </summary>
        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        /// <summary>
        /// The width strokes are drawn with.
        /// </summary>
        public float StrokeWidth { get; set; } = 2f;

        /// <summary>
        /// The caption of the pad's own clear link.
        /// </summary>
        public string ClearText { get; set; }

        /// <summary>
        /// The strokes drawn so far, each a list of points in the pad's coordinates.
        /// </summary>
        public IEnumerable<IEnumerable<Point>> Strokes => strokes;

        /// <summary>
        /// Draws one stroke through <paramref name="points"/> (as a finger would) and raises
        /// <see cref="StrokeCompleted"/>.
        /// </summary>
        public void DrawStroke(IEnumerable<Point> points)
        {
            strokes.Add(points.ToArray());
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes every stroke.
        /// </summary>
        public void Clear()
        {
            strokes.Clear();
        }

        /// <summary>
        /// Draws the strokes into an image; null when nothing has been drawn.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, ImageConstructionSettings settings)
        {
            var points = strokes.SelectMany(s => s).ToList();
            if (points.Count == 0)
            {
                return Task.FromResult<Stream>(null);
            }

            var scale = settings?.DesiredSizeOrScale ?? 1f;
            var margin = StrokeWidth / 2;
            double left = 0, top = 0, right, bottom;
            if (settings?.ShouldCrop == true)
            {
                left = points.Min(p => p.X) - margin;
                top = points.Min(p => p.Y) - margin;
                right = points.Max(p => p.X) + margin;
                bottom = points.Max(p => p.Y) + margin;
            }
            else
            {
                // A pad that was never laid out has no size; the image then reaches to the strokes.
                right = Width > 0 ? Width : points.Max(p => p.X) + margin;
                bottom = Height > 0 ? Height : points.Max(p => p.Y) + margin;
            }

            var info = new SKImageInfo(Math.Max(1, (int)Math.Ceiling((right - left) * scale)),
                                       Math.Max(1, (int)Math.Ceiling((bottom - top) * scale)));
            using (var surface = SKSurface.Create(info))
            using (var paint = new SKPaint
                   {
                       Color = ToSKColor(settings?.StrokeColor ?? StrokeColor),
                       IsAntialias = true,
                       Style = SKPaintStyle.Stroke,
                       StrokeWidth = StrokeWidth,
                       StrokeCap = SKStrokeCap.Round,
                       StrokeJoin = SKStrokeJoin.Round,
                   })
            {
                var canvas = surface.Canvas;
                canvas.Clear(ToSKColor(settings?.BackgroundColor ?? BackgroundColor));
                canvas.Scale(scale);
                canvas.Translate(-(float)left, -(float)top);
                foreach (var stroke in strokes.Where(s => s.Length > 0))
                {
                    using (var builder = new SKPathBuilder())
                    {
                        builder.MoveTo((float)stroke[0].X, (float)stroke[0].Y);
                        // A single point becomes a dot: a line of no length with round caps.
                        foreach (var point in stroke.Length == 1 ? stroke : stroke.Skip(1))
                        {
                            builder.LineTo((float)point.X, (float)point.Y);
                        }

                        using (var path = builder.Detach())
                        {
                            canvas.DrawPath(path, paint);
                        }
                    }
                }

                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
                }
            }
        }

        private static SKColor ToSKColor(Color color)
        {
            return color.IsDefault
                ? SKColors.Transparent
                : new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }
    }
}
