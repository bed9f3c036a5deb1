// Stand-in for Xamarin.Essentials' Permissions (the served package only throws on netstandard). The permission
// the app holds and what the user answers when asked are set by the phone stand-in.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's device permissions (only location is asked for).
    /// </summary>
    public static class Permissions
    {
        /// <summary>
        /// Whether the app holds location access (Unknown until the user was asked; set by the phone, as in the
        /// device settings).
        /// </summary>
        public static PermissionStatus Status { get; set; } = PermissionStatus.Unknown;

        /// <summary>
        /// What the user answers when the app asks (set by the phone).
        /// </summary>
        public static PermissionStatus Answer { get; set; } = PermissionStatus.Granted;

        /// <summary>
        /// Returns whether the app holds the permission.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            Task.FromResult(Status);

        /// <summary>
        /// Asks the user for the permission unless the app holds it, and returns the outcome.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            if (Status != PermissionStatus.Granted)
                Status = Answer;
            return Task.FromResult(Status);
        }

        /// <summary>
        /// A permission.
        /// </summary>
        public abstract class BasePermission
        {
        }

        /// <summary>
        /// Location, also while the app is in the background.
        /// </summary>
        public class LocationAlways : BasePermission
        {
        }

        /// <summary>
        /// Location while the app is in use.
        /// </summary>
        public class LocationWhenInUse : BasePermission
        {
        }
    }
}
