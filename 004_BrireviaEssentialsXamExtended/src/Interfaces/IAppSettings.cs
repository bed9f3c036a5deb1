using Brirevia.Essentials.Xam.Interfaces;

namespace Brirevia.Essentials.Xam.Extended.Interfaces
{
    /// <summary>
    /// Settings specific to BrireVia.Essentials.Xam.Extended
    /// </summary>
    public interface IAppSettings : Brirevia.Essentials.Xam.Interfaces.IAppSettings
    {
        /// <summary>
        /// Indicates whether to use the AppCenterLogger
        /// </summary>
        bool UseAppCenterLogger { get; set; }

        /// <summary>
        /// Indicates whether to use the ConsoleLogger
        /// </summary>
        bool UseConsoleLogger { get; set; }

        /// <summary>
        /// Indicates whether to use the BrireviaLogger
        /// </summary>
        bool UseBrireviaLogger { get; set; }
    }
}
