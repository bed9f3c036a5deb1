// Stand-in for FormsControls.Base's AnimationPage: a plain ContentPage that keeps the animation it was given.
// Pages are not animated here.
using Xamarin.Forms;

namespace FormsControls.Base
{
    /// <summary>
    /// A content page that carries the animation to show it with.
    /// </summary>
    public class AnimationPage : ContentPage
    {
        /// <summary>
        /// The animation the page is shown with.
        /// </summary>
        public IPageAnimation PageAnimation { get; set; }
    }
}
