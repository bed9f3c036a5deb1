// Stand-in for Syncfusion's GridLinesVisibility (Syncfusion.SfDataGrid.XForms).
namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// Which grid lines a data grid draws.
    /// </summary>
    public enum GridLinesVisibility
    {
        Both
    }
}
