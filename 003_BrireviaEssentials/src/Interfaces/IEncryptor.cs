namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface provides encryption and decryption methods.
    /// </summary>
    public interface IEncryptor
    {
        /// <summary>
        /// Gets the encryption settings used globally whenever they are not passed as a method parameter.
        /// </summary>
        IEncryptorSettings EncryptorSettings { get; }

        /// <summary>
        /// Decrypts a value.
        /// </summary>
        /// <param name="valueToDecrypt">The value to be decrypted.</param>
        /// <param name="encryptorSettings">Object defining the encryption settings used when encrypting/decrypting. Global settings are used when none are passed here.</param>
        /// <returns>Object containing the common attributes of a response.</returns>
        IResponse<string> Decrypt(string valueToDecrypt, IEncryptorSettings encryptorSettings = null);

        /// <summary>
        /// Encrypts a value.
        /// </summary>
        /// <param name="valueToEncrypt">The value to be encrypted.</param>
        /// <param name="encryptorSettings">Object defining the encryption settings used when encrypting/decrypting. Global settings are used when none are passed here.</param>
        /// <returns>Object containing the common attributes of a response.</returns>
        IResponse<string> Encrypt(string valueToEncrypt, IEncryptorSettings encryptorSettings = null);
    }
}
