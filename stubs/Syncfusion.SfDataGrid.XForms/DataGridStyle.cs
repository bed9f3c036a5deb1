// Stand-in for Syncfusion's DataGridStyle (Syncfusion.SfDataGrid.XForms): the colours of a data grid, which an app
// overrides.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// The look of a data grid; each method gives one part's look.
    /// </summary>
    public class DataGridStyle
    {
        /// <summary>
        /// The background of every other row.
        /// </summary>
        public virtual Color GetAlternatingRowBackgroundColor() => Color.Default;

        /// <summary>
        /// The background of a row.
        /// </summary>
        public virtual Color GetRecordBackgroundColor() => Color.Default;

        /// <summary>
        /// The background of the header.
        /// </summary>
        public virtual Color GetHeaderBackgroundColor() => Color.Default;

        /// <summary>
        /// The text colour of the header.
        /// </summary>
        public virtual Color GetHeaderForegroundColor() => Color.Default;

        /// <summary>
        /// The text colour of a row.
        /// </summary>
        public virtual Color GetRecordForegroundColor() => Color.Default;

        /// <summary>
        /// Which grid lines are drawn.
        /// </summary>
        public virtual GridLinesVisibility GetGridLinesVisibility() => GridLinesVisibility.Both;

        /// <summary>
        /// The picture marking a column sorted downwards; null for none.
        /// </summary>
        public virtual ImageSource GetHeaderSortIndicatorDown() => null;
    }
}
