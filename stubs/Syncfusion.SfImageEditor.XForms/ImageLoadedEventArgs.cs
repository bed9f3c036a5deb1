// Stand-in for Syncfusion's ImageLoadedEventArgs (Syncfusion.SfImageEditor.XForms).
using System;

namespace Syncfusion.SfImageEditor.XForms
{
    /// <summary>
    /// The arguments of an image editor's ImageLoaded event.
    /// </summary>
    public class ImageLoadedEventArgs : EventArgs
    {
    }
}
