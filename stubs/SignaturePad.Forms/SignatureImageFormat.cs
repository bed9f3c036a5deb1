// Stand-in for SignaturePad.Forms' SignatureImageFormat.
namespace SignaturePad.Forms
{
    /// <summary>
    /// The file format a signature image is written in.
    /// </summary>
    public enum SignatureImageFormat
    {
        Png
    }
}
