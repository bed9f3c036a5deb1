// Stand-in for Syncfusion's popup AutoSizeMode (Syncfusion.SfPopupLayout.XForms).
namespace Syncfusion.XForms.PopupLayout
{
    /// <summary>
    /// Which sides of a popup follow the size of its content.
    /// </summary>
    public enum AutoSizeMode
    {
        Both,
        Height
    }
}
