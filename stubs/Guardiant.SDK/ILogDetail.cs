// Stand-in for the Guardiant SDK's ILogDetail: the details a log entry carries (the code uses them only as names).
namespace Guardiant.SDK.DCS2.Core
{
    /// <summary>
    /// The details of a log entry.
    /// </summary>
    public interface ILogDetail
    {
        /// <summary>
        /// How long the logged work took.
        /// </summary>
        string DurationInSeconds { get; }

        /// <summary>
        /// How the logged work ended.
        /// </summary>
        string Status { get; }

        /// <summary>
        /// The entry's text.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// The user the entry is about.
        /// </summary>
        string UserID { get; }

        /// <summary>
        /// The method that logged.
        /// </summary>
        string Method { get; }
    }
}
