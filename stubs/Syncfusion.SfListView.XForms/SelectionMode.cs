// Stand-in for Syncfusion's list view SelectionMode (Syncfusion.SfListView.XForms).
namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// How many rows of a list view may be selected.
    /// </summary>
    public enum SelectionMode
    {
        Multiple
    }
}
