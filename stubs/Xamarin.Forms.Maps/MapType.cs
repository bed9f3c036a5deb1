// Stand-in for Xamarin.Forms.Maps' MapType.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// How a map is drawn.
    /// </summary>
    public enum MapType
    {
        Street
    }
}
