using Brirevia.Essentials.Enumerations;

namespace Brirevia.Essentials.Xam.Interfaces
{
    /// <summary>
    /// Define the basic properties and methods of the class handling application settings.
    /// </summary>
    public interface IAppSettings
    {
        /// <summary>
        /// Gets or sets the application's current mode.
        /// </summary>
        AppMode AppMode { get; set; }
    }
}
