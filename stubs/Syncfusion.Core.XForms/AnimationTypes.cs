// Stand-in for Syncfusion's busy indicator AnimationTypes (Syncfusion.SfBusyIndicator.XForms).
namespace Syncfusion.SfBusyIndicator.XForms
{
    /// <summary>
    /// A busy animation.
    /// </summary>
    public enum AnimationTypes
    {
        Ball
    }
}
