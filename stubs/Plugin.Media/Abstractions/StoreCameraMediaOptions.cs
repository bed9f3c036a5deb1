// Stand-in for Plugin.Media's StoreCameraMediaOptions: where and how a taken photo is stored.
namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// Where and how a taken photo is stored.
    /// </summary>
    public class StoreCameraMediaOptions
    {
        /// <summary>
        /// The folder, under the app's storage, the photo is saved in.
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// The photo's file name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// How the camera screen is shown.
        /// </summary>
        public MediaPickerModalPresentationStyle ModalPresentationStyle { get; set; }

        /// <summary>
        /// The photo's size.
        /// </summary>
        public PhotoSize PhotoSize { get; set; }

        /// <summary>
        /// The JPEG quality, 0 to 100.
        /// </summary>
        public int CompressionQuality { get; set; }
    }
}
