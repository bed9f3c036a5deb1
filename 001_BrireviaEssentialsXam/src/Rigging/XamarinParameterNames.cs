/*
 * Two string constants that name a page parameter and a theme parameter.
 */
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Rigging
{
    public class XamarinParameterNames
    {
        #region Public Fields

        public const string Page = "XamarinPage";
        public const string Theme = "XamarinTheme";

        #endregion
    }
}
