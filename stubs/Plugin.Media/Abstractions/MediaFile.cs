// Stand-in for Plugin.Media's MediaFile: a photo stored by the camera.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// A stored photo.
    /// </summary>
    public class MediaFile : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// Wraps the photo stored at <paramref name="path"/>.
        /// </summary>
        public MediaFile(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Where the photo is stored.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Opens the photo for reading.
        /// </summary>
        public Stream GetStream()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }

            return File.OpenRead(Path);
        }

        /// <summary>
        /// Releases the file; the photo can no longer be opened through it.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }
    }
}
