namespace Brirevia.Essentials.Xam.Extended.Rigging
{
    /// <summary>
    /// The layout settings a <see cref="Visuals.NorrovioLayout"/> passes on to its sections.
    /// </summary>
    public class NorrovioLayoutConfiguration
    {
    }
}
