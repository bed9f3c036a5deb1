namespace Brirevia.Evv.Visuals
{

    /// <summary>
    /// Custom editor class.
    /// </summary>
    public class NorrovioEditor : Xamarin.Forms.Editor
    {
        /// <summary>
        /// Adds no behaviour; an instance acts exactly like the base Xamarin.Forms Editor.
        /// </summary>
        public NorrovioEditor()
        {
        }
    }
}
