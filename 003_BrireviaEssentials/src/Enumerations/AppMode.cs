namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// Contains the mode of the application.
    /// </summary>
    public enum AppMode : int
    {
        /// <summary>
        /// Denotes that a demo mode.
        /// </summary>
        Demo,

        /// <summary>
        /// Denotes that a live mode.
        /// </summary>
        Live,

        /// <summary>
        /// The same as <see cref="Live"/>: connected to the online services.
        /// </summary>
        Online = Live,

        /// <summary>
        /// The same as <see cref="Live"/>: connected to the remote services.
        /// </summary>
        Remote = Live,
    }
}
