namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface provides hashing and hash verification methods.
    /// </summary>
    public interface IHasher
    {
        /// <summary>
        /// Hashes the specified value.
        /// </summary>
        /// <param name="value">The string to be hashed.</param>
        /// <param name="hasherSettings">Object defining the hasher settings used when hashing/verifying. Global settings are used when none are passed here.</param>
        /// <returns>Object containing the common attributes of a response.</returns>
        IResponse<string> Hash(string value, IHasherSettings hasherSettings = null);

        /// <summary>
        /// This method determines whether or not a hashed value was hashed with the specified unhashed value.
        /// </summary>
        /// <param name="unhashedValue">The unhashed value.</param>
        /// <param name="hashedValue">The hashed value to compare.</param>
        /// <param name="hasherSettings">Object defining the hasher settings used when hashing/verifying. Global settings are used when none are passed here.</param>
        /// <returns>true if the password and hashed password match, otherwise false.</returns>
        IResponse<bool> Verify(string unhashedValue, string hashedValue, IHasherSettings hasherSettings = null);
    }
}
