// Stand-in for Syncfusion's StateChangedEventArgs (Syncfusion.Buttons.XForms).
using System;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// The new state of a toggle button.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the new state <paramref name="isChecked"/>.
        /// </summary>
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        /// <summary>
        /// The new state.
        /// </summary>
        public bool? IsChecked { get; }
    }
}
