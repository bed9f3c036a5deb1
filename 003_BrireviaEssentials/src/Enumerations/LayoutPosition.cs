namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration contains the allowed options the positioning of controls.
    /// </summary>
    public enum LayoutPosition : int
    {
        /// <summary>
        /// Denotes the bottom of a control.
        /// </summary>
        Bottom,

        /// <summary>
        /// Denotes the left side of a control.
        /// </summary>
        Left,

        /// <summary>
        /// Denotes the right side of a control.
        /// </summary>
        Right,

        /// <summary>
        /// Denotes the top of a control.
        /// </summary>
        Top,
    }
}
