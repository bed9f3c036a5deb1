// Stand-in for Syncfusion's SfPicker SelectionChangedEventArgs (Syncfusion.SfPicker.XForms), which the code names
// in a using alias only.
using System;

namespace Syncfusion.SfPicker.XForms
{
    /// <summary>
    /// The arguments of a picker's selection change.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
    }
}
