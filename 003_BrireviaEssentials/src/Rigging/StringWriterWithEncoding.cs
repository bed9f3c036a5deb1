using System.IO;

namespace Brirevia.Essentials.Rigging
{
    /// <summary>
    /// This class extends the functionality of a StringWriter to allow us to specify the encoding.
    /// </summary>
    public sealed class StringWriterWithEncoding : StringWriter
    {
        /// <summary>
        /// This constructor creates a new StringWriter that writes to a StringBuilder and has the specified encoding.
        /// </summary>
        /// <param name="encoding">The encoding to report.</param>
        public StringWriterWithEncoding(System.Text.Encoding encoding)
        {
            // Only the reported encoding changes. The text still goes into an in-memory string,
            // and the value mainly shows up in the XML declaration.
            Encoding = encoding;
        }

        /// <summary>
        /// Gets the encoding in which the output is written.
        /// </summary>
        public override System.Text.Encoding Encoding { get; }
    }
}
