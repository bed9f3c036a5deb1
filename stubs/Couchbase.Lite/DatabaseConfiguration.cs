// Stand-in for Couchbase.Lite's DatabaseConfiguration: where databases live and the key they are opened with.
using System;
using System.IO;

namespace Couchbase.Lite
{
    /// <summary>
    /// The settings a database is opened with.
    /// </summary>
    public sealed class DatabaseConfiguration
    {
        /// <summary>
        /// Gets or sets the folder that holds the databases (by default CouchbaseLite under the local application data folder).
        /// </summary>
        public string Directory { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CouchbaseLite");

        /// <summary>
        /// Gets or sets the key of an encrypted database; null for a plain one.
        /// </summary>
        public EncryptionKey EncryptionKey { get; set; }
    }
}
