// Stand-in for Plugin.Media's MediaPickerModalPresentationStyle.
namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// How the camera screen is shown.
    /// </summary>
    public enum MediaPickerModalPresentationStyle
    {
        OverFullScreen
    }
}
