/*
 * Supplies the Syncfusion data grid with colors read by key from the running application's
 * resource dictionary, so the grid follows whatever those resources define, with grid lines drawn
 * in both directions and no descending sort icon.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace Brirevia.Evv.Themes
{
    public class AppDataGridStyle : DataGridStyle
    {
        public override Color GetAlternatingRowBackgroundColor()
        {
            // Alternating rows take the Row1 key and ordinary records the Row2 key; each key must
            // exist and hold a Color, or the lookup or cast throws.
            return (Color)Application.Current.Resources["AppDataGridRow1BackgroundColor"];
        }
        public override Color GetRecordBackgroundColor()
        {
            return (Color)Application.Current.Resources["AppDataGridRow2BackgroundColor"];
        }
        public override Color GetHeaderBackgroundColor()
        {
            return (Color)Application.Current.Resources["AppDataGridHeaderBackgroundColor"];
        }
        public override Color GetHeaderForegroundColor()
        {
            return (Color)Application.Current.Resources["AppDataGridHeaderTextColor"];
        }
        public override Color GetRecordForegroundColor()
        {
            // Record text reads only the Row1 text key.
            return (Color)Application.Current.Resources["AppDataGridRow1TextColor"];
        }
        public override GridLinesVisibility GetGridLinesVisibility()
        {
            return GridLinesVisibility.Both;
        }

        public override ImageSource GetHeaderSortIndicatorDown()
        {
            // No carets painted since we use down carats for sorting and are redundant in the column header
            return null;
        }
    }
}
