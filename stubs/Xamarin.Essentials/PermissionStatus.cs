// Stand-in for Xamarin.Essentials' PermissionStatus (the served package only throws on netstandard).
namespace Xamarin.Essentials
{
    /// <summary>
    /// Whether the user allowed a permission.
    /// </summary>
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }
}
