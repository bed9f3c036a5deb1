// Stand-in for Syncfusion's expander DynamicSizeMode (Syncfusion.Expander.XForms).
namespace Syncfusion.XForms.Expander
{
    /// <summary>
    /// Which sides of an expander follow the size of its content.
    /// </summary>
    public enum DynamicSizeMode
    {
        Both
    }
}
