// Stand-in for Syncfusion's SfCheckBox (Syncfusion.Buttons.XForms): a toggle button with a caption.
namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// A check box; see <see cref="ToggleButton"/>.
    /// </summary>
    public class SfCheckBox : ToggleButton
    {
    }
}
