// Stand-in for Xamarin.Essentials' NavigationMode (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// How the maps app routes to a place.
    /// </summary>
    public enum NavigationMode
    {
        None = 0,
        Default = 1,
        Bicycling = 2,
        Driving = 3,
        Transit = 4,
        Walking = 5
    }
}
