// Stand-in for Xamarin.Essentials' NetworkAccess (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// How far the device's network reaches.
    /// </summary>
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }
}
