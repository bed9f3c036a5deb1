using System;
using Brirevia.Evv.Interfaces;
using SkiaSharp;

namespace Brirevia.Evv.Start
{
    /// <summary>
    /// The platform's image helpers, which the phone's platform part registers for the app.
    /// </summary>
    public class ImageUtils : IImageUtils
    {
        /// <summary>
        /// Draws the text onto the image, its baseline one font size below the given position, and returns the PNG.
        /// </summary>
        public string AddTextToBase64StringImage(string base64String, int xPosition, int yPosition, string text, string textColor = "#666666", int textFontSize = 48)
        {
            using (var bitmap = SKBitmap.Decode(Convert.FromBase64String(base64String)))
            using (var canvas = new SKCanvas(bitmap))
            using (var font = new SKFont(SKTypeface.Default, textFontSize))
            using (var paint = new SKPaint { Color = SKColor.Parse(textColor), IsAntialias = true })
            {
                canvas.DrawText(text, xPosition, yPosition + textFontSize, SKTextAlign.Left, font, paint);
                return Encode(bitmap, SKEncodedImageFormat.Png, 100);
            }
        }

        /// <summary>
        /// Returns the image scaled to fit the given size, as a JPEG of the given quality.
        /// </summary>
        public string GetThumbnailBase64StringFor(string imageBase64String, double width = 100, double height = 100, int quality = 100)
        {
            using (var bitmap = SKBitmap.Decode(Convert.FromBase64String(imageBase64String)))
            {
                var scale = Math.Min(width / bitmap.Width, height / bitmap.Height);
                var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                using (var thumbnail = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear)))
                {
                    return Encode(thumbnail, SKEncodedImageFormat.Jpeg, quality);
                }
            }
        }

        private static string Encode(SKBitmap bitmap, SKEncodedImageFormat format, int quality)
        {
            using (var data = bitmap.Encode(format, quality))
            {
                return Convert.ToBase64String(data.ToArray());
            }
        }
    }
}
