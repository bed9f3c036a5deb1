// Stand-in for Plugin.Media's IMedia: what the camera offers.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// A camera.
    /// </summary>
    public interface IMedia
    {
        /// <summary>
        /// Whether the device has a camera.
        /// </summary>
        bool IsCameraAvailable { get; }

        /// <summary>
        /// Whether photos can be taken.
        /// </summary>
        bool IsTakePhotoSupported { get; }

        /// <summary>
        /// Gets the camera ready.
        /// </summary>
        Task<bool> Initialize();

        /// <summary>
        /// Lets the user take a photo, stored as <paramref name="options"/> say; null when the user cancels.
        /// </summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}
