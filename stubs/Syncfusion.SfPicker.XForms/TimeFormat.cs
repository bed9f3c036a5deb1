// Stand-in for Syncfusion's TimeFormat (Syncfusion.SfPicker.XForms).
namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// How a time picker writes the time.
    /// </summary>
    public enum TimeFormat
    {
        HH_mm,
        h_mm_tt
    }
}
