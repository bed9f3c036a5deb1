// Stand-in for Syncfusion's StepContentType (Syncfusion.SfProgressBar.XForms; here in Syncfusion.Core.XForms).
namespace Syncfusion.XForms.ProgressBar
{
    /// <summary>
    /// A property of a progress-bar step.
    /// </summary>
    public enum StepContentType
    {
    }
}
