// Stand-in for Syncfusion's StepShapeType (Syncfusion.SfProgressBar.XForms; here in Syncfusion.Core.XForms).
namespace Syncfusion.XForms.ProgressBar
{
    /// <summary>
    /// A property of a progress-bar step.
    /// </summary>
    public enum StepShapeType
    {
    }
}
