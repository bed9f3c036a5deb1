// Stand-in for Syncfusion's PickerMode (Syncfusion.SfPicker.XForms).
namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// Whether a picker is shown inline or as a dialog.
    /// </summary>
    public enum PickerMode
    {
        Default,
        Dialog
    }
}
