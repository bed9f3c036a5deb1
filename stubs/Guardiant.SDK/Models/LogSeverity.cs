// Stand-in for the Guardiant SDK's LogSeverity.
namespace Guardiant.SDK.DCS2.Core.Models
{
    /// <summary>
    /// How serious a log entry is.
    /// </summary>
    public enum LogSeverity
    {
        Information,
        Error
    }
}
