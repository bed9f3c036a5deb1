// Stand-in for Syncfusion's list view AutoFitMode (Syncfusion.SfListView.XForms).
namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// How a list view sizes its rows.
    /// </summary>
    public enum AutoFitMode
    {
        Height
    }
}
