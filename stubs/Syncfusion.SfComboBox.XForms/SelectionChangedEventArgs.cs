// Stand-in for Syncfusion's combo box SelectionChangedEventArgs (Syncfusion.SfComboBox.XForms).
using System;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>
    /// The arguments of a combo box's selection change.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
    }
}
