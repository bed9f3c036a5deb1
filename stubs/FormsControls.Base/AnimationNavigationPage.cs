// Stand-in for FormsControls.Base's AnimationNavigationPage: a plain NavigationPage.
using Xamarin.Forms;

namespace FormsControls.Base
{
    /// <summary>
    /// A navigation page whose pages may carry animations.
    /// </summary>
    public class AnimationNavigationPage : NavigationPage
    {
        /// <summary>
        /// Creates the navigation page with <paramref name="root"/> as its first page.
        /// </summary>
        public AnimationNavigationPage(Page root) : base(root)
        {
        }
    }
}
