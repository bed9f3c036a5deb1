/*
 * Builds one exception reason row: a single-line label bound to the item's DisplayName, returned
 * inside a stack layout as the template root.
 */
using Xamarin.Forms;

namespace Brirevia.Evv.Pages
{
	public partial class VisitTaskExceptionReasonPage : FormsControls.Base.AnimationPage
	{
        private sealed class ReasonItemTemplate
        {
            internal object LoadDataTemplate()
            {
                Label reasonLabel = new Label();
                StackLayout stackLayout = new StackLayout();
                reasonLabel.Padding = new Thickness(7, 6, 0, 6);
                reasonLabel.SetDynamicResource(Label.FontFamilyProperty, "AppMediumFontFamily");
                reasonLabel.FontSize = 16;
                // Long reason names are cut at the end with an ellipsis instead of wrapping.
                reasonLabel.LineBreakMode = LineBreakMode.TailTruncation;
                reasonLabel.SetBinding(Label.TextProperty, "DisplayName");
                // Dynamic resources make the font and colour follow later changes to the app's
                // resources.
                reasonLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
                stackLayout.Children.Add(reasonLabel);
                return stackLayout;
            }
        }
    }
}
