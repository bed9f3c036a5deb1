using System.Text;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface defines global encryptor settings.
    /// </summary>
    public interface IEncryptorSettings
    {
        /// <summary>
        /// Gets or sets the character encoding used to convert characters to and from bytes.
        /// </summary>
        Encoding Encoding { get; set; }

        /// <summary>
        /// Gets or sets a block of random data used to encrypt the input into the output.
        /// </summary>
        string InitializationVector { get; set; }

        /// <summary>
        /// Gets or sets a block of random data used to seed the algorithm that is used to derive a key.
        /// </summary>
        string Salt { get; set; }

        /// <summary>
        /// Gets or sets a symmetric key that is shared between two or more parties and used for encryption and decryption.
        /// </summary>
        string SymmetricKey { get; set; }
    }
}
