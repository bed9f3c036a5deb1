// Stands in for the remote hosts' own databases: the JSON files of the data folder, read on every use so edits apply at once.
using Brirevia.Essentials.Rigging;

namespace Servers
{
    /// <summary>
    /// Reads the JSON data files with the product's serializer.
    /// </summary>
    public class DataFiles
    {
        private readonly string dataDirectory;
        private readonly Serializer serializer = new Serializer();

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFiles"/> class.
        /// </summary>
        /// <param name="dataDirectory">The data folder.</param>
        public DataFiles(string dataDirectory)
        {
            this.dataDirectory = dataDirectory;
        }

        /// <summary>
        /// Reads one data file.
        /// </summary>
        /// <typeparam name="T">The type the file holds.</typeparam>
        /// <param name="fileName">The file name inside the data folder.</param>
        /// <returns>The file's content.</returns>
        public T Read<T>(string fileName) => serializer.ToObjectFromJson<T>(File.ReadAllText(Path.Combine(dataDirectory, fileName)));
    }
}
