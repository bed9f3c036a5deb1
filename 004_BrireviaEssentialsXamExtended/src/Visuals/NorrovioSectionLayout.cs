using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Extended.Visuals
{
    /// <summary>
    /// The layout that stacks the controls of a <see cref="NorrovioSection"/>.
    /// </summary>
    public class NorrovioSectionLayout : StackLayout
    {
    }
}
