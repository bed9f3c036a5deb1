namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration defines the values of a comparator.
    /// </summary>
    public enum Comparator : int
    {
        /// <summary>
        /// Denotes that the items are equal in value.
        /// </summary>
        Equals,

        /// <summary>
        /// Denotes that the first item is greater than the second item.
        /// </summary>
        GreaterThan,

        /// <summary>
        /// Denotes that the first item is greater than or equal to the second item.
        /// </summary>
        GreaterThanOrEquals,

        /// <summary>
        /// Denotes that the first item is less than the second item.
        /// </summary>
        LessThan,

        /// <summary>
        /// Denotes that the first item is less than or equal to the second item.
        /// </summary>
        LessThanOrEquals,

        /// <summary>
        /// Denotes that the items are not equal in value.
        /// </summary>
        NotEquals,
    }
}
