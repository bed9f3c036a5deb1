/*
 * Image helpers that take and return base64 strings: stamping text at x and y positions, grey at
 * size 48 by default, and making thumbnails.
 */
namespace Brirevia.Evv.Interfaces
{
    public interface IImageUtils
    {
        string AddTextToBase64StringImage(string base64String, int xPosition, int yPosition, string text, string textColor = "#666666", int textFontSize = 48);
        string GetThumbnailBase64StringFor(string imageBase64String, double width = 100, double height = 100, int quality = 100);
    }
}
