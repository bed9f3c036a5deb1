namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface defines global hasher settings.
    /// </summary>
    public interface IHasherSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether or not safeguards are used that protect against timing attacks and collision attacks.
        /// </summary>
        bool EnhancedEntropy { get; set; }

        /// <summary>
        /// Gets or sets the salt to use when hashing or null to generate one automatically.
        /// </summary>
        string Salt { get; set; }

        /// <summary>
        /// Gets or sets a value that specifies the amount of computing power required to hash the specified value. This property represents the log-2 of the number of iterations used for the key expansion greater than 31 different algorithms.
        /// </summary>
        int? WorkFactor { get; set; }
    }
}
