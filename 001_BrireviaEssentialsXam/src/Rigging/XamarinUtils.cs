using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Rigging
{
    /// <summary>
    /// Helpers for resources, images and connectivity in Xamarin apps.
    /// </summary>
    public static class XamarinUtils
    {
        /// <summary>
        /// Returns an image source that draws the base64 encoded image, or null for blank text.
        /// </summary>
        public static ImageSource ConvertToImageSource(string base64String)
        {
            if (string.IsNullOrWhiteSpace(base64String))
            {
                return null;
            }

            var bytes = Convert.FromBase64String(base64String);
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        /// <summary>
        /// Returns the text of an embedded resource, or null when the assembly has no such resource.
        /// </summary>
        public static string GetEmbeddedResourceFileText(Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Returns whether the device can reach the internet.
        /// </summary>
        public static bool IsOnline()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Returns the rest of the stream as base64 text.
        /// </summary>
        public static string ToBase64String(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Returns the image of a stream or file image source as base64 text, or null for other sources.
        /// </summary>
        public static string ToBase64String(ImageSource imageSource)
        {
            switch (imageSource)
            {
                case StreamImageSource streamImageSource:
                    using (var stream = streamImageSource.Stream(CancellationToken.None).Result)
                    {
                        return stream == null ? null : ToBase64String(stream);
                    }

                case FileImageSource fileImageSource:
                    return Convert.ToBase64String(File.ReadAllBytes(fileImageSource.File));

                default:
                    return null;
            }
        }
    }
}
