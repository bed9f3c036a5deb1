namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration contains allowed types of list select modes.
    /// </summary>
    public enum SelectionMode : int
    {
        /// <summary>
        /// Denotes a list box where multiple items can be selected.
        /// </summary>
        Multiple,

        /// <summary>
        /// Denotes a list box where only one item can be selected.
        /// </summary>
        Single,
    }
}
