// Stand-in for Syncfusion's picker DateChangedEventArgs (Syncfusion.SfPicker.XForms).
using System;

namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// The date a picker selected.
    /// </summary>
    public class DateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the selected <paramref name="newValue"/>.
        /// </summary>
        public DateChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        /// <summary>
        /// The selected value, a DateTime.
        /// </summary>
        public object NewValue { get; }
    }
}
