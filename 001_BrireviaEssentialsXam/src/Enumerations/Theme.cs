namespace Brirevia.Essentials.Xam.Enumerations
{
    /// <summary>
    /// An application theme.
    /// </summary>
    public enum Theme
    {
        /// <summary>
        /// A dark theme.
        /// </summary>
        Dark,
        /// <summary>
        /// A light theme.
        /// </summary>
        Light,
        /// <summary>
        /// A theme based on device settings.
        /// </summary>
        OS
    }
}
