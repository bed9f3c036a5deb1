// Stand-in for Couchbase.Lite's EncryptionKey (Enterprise Edition): the password a database is opened with.

namespace Couchbase.Lite
{
    /// <summary>
    /// The key an encrypted database is made and opened with.
    /// </summary>
    public sealed class EncryptionKey
    {
        /// <summary>
        /// Creates a key from a password.
        /// </summary>
        /// <param name="password">The password.</param>
        public EncryptionKey(string password)
        {
            Password = password;
        }

        internal string Password { get; }
    }
}
