// Stand-in for Couchbase.Lite's Database: one folder per database under the configured directory, one file per
// document (a string kept under its id). A database made with a key is refused when opened with another key or
// none; only a salted hash of the key is stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Couchbase.Lite
{
    /// <summary>
    /// A document database kept in files.
    /// </summary>
    public sealed class Database
    {
        private const string KeyCheckFileName = "key.check";
        private const string DocumentExtension = ".json";
        private string path;

        /// <summary>
        /// Opens the named database, creating it when it does not exist yet.
        /// </summary>
        /// <param name="name">The database name.</param>
        /// <param name="configuration">The directory and key to open it with.</param>
        /// <exception cref="InvalidOperationException">The database was made with another key.</exception>
        public Database(string name, DatabaseConfiguration configuration)
        {
            Name = name;
            Config = configuration;
            var folder = PathOf(name, configuration.Directory);
            var keyCheckFile = Path.Combine(folder, KeyCheckFileName);
            var password = configuration.EncryptionKey?.Password;
            if (File.Exists(keyCheckFile))
            {
                var stored = File.ReadAllText(keyCheckFile);
                if (stored != KeyCheck(password, Convert.FromBase64String(stored.Split(':')[0])))
                {
                    throw new InvalidOperationException($"The database {name} cannot be opened with this encryption key.");
                }
            }
            else
            {
                System.IO.Directory.CreateDirectory(folder);
                var salt = new byte[16];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }
                File.WriteAllText(keyCheckFile, KeyCheck(password, salt));
            }
            path = folder;
        }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the configuration the database was opened with.
        /// </summary>
        public DatabaseConfiguration Config { get; }

        private string Folder => path ?? throw new InvalidOperationException($"The database {Name} is closed.");

        /// <summary>
        /// Whether the named database exists in the directory.
        /// </summary>
        public static bool Exists(string name, string directory) => System.IO.Directory.Exists(PathOf(name, directory));

        /// <summary>
        /// Deletes the named database and all its documents from the directory.
        /// </summary>
        public static void Delete(string name, string directory) => System.IO.Directory.Delete(PathOf(name, directory), true);

        /// <summary>
        /// Closes the database; later document calls on this object throw.
        /// </summary>
        public void Close() => path = null;

        /// <summary>
        /// Saves a document, replacing any with the same id.
        /// </summary>
        public void SaveDocument(string id, string content) => File.WriteAllText(DocumentPath(id), content);

        /// <summary>
        /// Gets a document's content, or null when there is none with that id.
        /// </summary>
        public string GetDocument(string id) => File.Exists(DocumentPath(id)) ? File.ReadAllText(DocumentPath(id)) : null;

        /// <summary>
        /// Deletes a document when it exists.
        /// </summary>
        public void DeleteDocument(string id) => File.Delete(DocumentPath(id));

        /// <summary>
        /// Gets the ids of all documents.
        /// </summary>
        public List<string> GetDocumentIds() => System.IO.Directory.GetFiles(Folder, "*" + DocumentExtension)
            .Select(file => Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(file))).ToList();

        private static string PathOf(string name, string directory) => Path.Combine(directory, name + ".cblite2");

        private string DocumentPath(string id) => Path.Combine(Folder, Uri.EscapeDataString(id) + DocumentExtension);

        private static string KeyCheck(string password, byte[] salt)
        {
            var hash = password == null ? "" : Convert.ToBase64String(new Rfc2898DeriveBytes(password, salt, 10000).GetBytes(32));
            return Convert.ToBase64String(salt) + ":" + hash;
        }
    }
}
