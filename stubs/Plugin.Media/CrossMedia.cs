// Stand-in for Plugin.Media's CrossMedia: the device's camera. What the camera does is state the phone stand-in
// sets: whether there is a camera, and the picture file the user takes next (none = the user cancels). A taken
// picture is copied into the app's storage, where the real camera would save it.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// The device's camera.
    /// </summary>
    public static class CrossMedia
    {
        /// <summary>
        /// The camera.
        /// </summary>
        public static IMedia Current { get; } = new Camera();

        /// <summary>
        /// Whether the device has a camera that can take photos (set by the phone).
        /// </summary>
        public static bool CameraAvailable { get; set; } = true;

        /// <summary>
        /// The picture file the user takes next; null when the user cancels (set by the phone).
        /// </summary>
        public static string PhotoPath { get; set; }

        private sealed class Camera : IMedia
        {
            public bool IsCameraAvailable => CameraAvailable;

            public bool IsTakePhotoSupported => CameraAvailable;

            public Task<bool> Initialize()
            {
                return Task.FromResult(true);
            }

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                if (PhotoPath == null)
                {
                    return Task.FromResult<MediaFile>(null);
                }

                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                                          options.Directory ?? string.Empty);
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, options.Name ?? Path.GetFileName(PhotoPath));
                File.Copy(PhotoPath, path, true);
                return Task.FromResult(new MediaFile(path));
            }
        }
    }
}
