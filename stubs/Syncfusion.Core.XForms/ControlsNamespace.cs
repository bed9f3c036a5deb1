// Stand-in for the Syncfusion.XForms.Controls namespace, which the code imports (SyncPage) but takes nothing from.
namespace Syncfusion.XForms.Controls
{
    internal static class ControlsNamespace
    {
    }
}
