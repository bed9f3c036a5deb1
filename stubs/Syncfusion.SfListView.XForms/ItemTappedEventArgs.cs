// Stand-in for Syncfusion's list view ItemTappedEventArgs (Syncfusion.SfListView.XForms).
using System;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// The item of a tapped row.
    /// </summary>
    public class ItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for a tap on the row of <paramref name="itemData"/>.
        /// </summary>
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// The tapped row's item.
        /// </summary>
        public object ItemData { get; }
    }
}
