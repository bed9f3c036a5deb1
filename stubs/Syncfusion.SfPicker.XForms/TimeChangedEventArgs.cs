// Stand-in for Syncfusion's picker TimeChangedEventArgs (Syncfusion.SfPicker.XForms).
using System;

namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// The time a picker selected.
    /// </summary>
    public class TimeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the selected <paramref name="newValue"/>.
        /// </summary>
        public TimeChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        /// <summary>
        /// The selected value, a TimeSpan.
        /// </summary>
        public object NewValue { get; }
    }
}
