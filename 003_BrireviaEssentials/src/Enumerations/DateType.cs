namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration contains the allowed date types.
    /// </summary>
    public enum DateType : int
    {
        /// <summary>
        /// Denotes a date and time.
        /// </summary>
        DateAndTime,

        /// <summary>
        /// Denotes a date only.
        /// </summary>
        DateOnly,

        /// <summary>
        /// Denotes a time only.
        /// </summary>
        TimeOnly,
    }
}
