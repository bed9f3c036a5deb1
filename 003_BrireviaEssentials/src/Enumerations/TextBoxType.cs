namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration contains the allowed types of text boxes.
    /// </summary>
    public enum TextBoxType : int
    {
        /// <summary>
        /// Denotes an age control.
        /// </summary>
        Age,

        /// <summary>
        /// Denotes a currency control.
        /// </summary>
        Currency,

        /// <summary>
        /// Denotes a default control.
        /// </summary>
        Default,

        /// <summary>
        /// Denotes an email control.
        /// </summary>
        Email,

        /// <summary>
        /// Denotes a numeric control.
        /// </summary>
        Numeric,

        /// <summary>
        /// Denotes a percentage control.
        /// </summary>
        Percentage,

        /// <summary>
        /// Denotes a social security number control.
        /// </summary>
        Ssn,

        /// <summary>
        /// Denotes a telephone control.
        /// </summary>
        Telephone,

        /// <summary>
        /// Denotes a time duration control.
        /// </summary>
        TimeDuration,

        /// <summary>
        /// Denotes a zip code control.
        /// </summary>
        ZipCode
    }
}
