// Stand-in for Plugin.Media's PhotoSize.
namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// The size a photo is stored at.
    /// </summary>
    public enum PhotoSize
    {
        Large
    }
}
