namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration contains the defined value types.
    /// </summary>
    public enum ValueType : int
    {
        /// <summary>
        /// Denotes a control value.
        /// </summary>
        Control,

        /// <summary>
        /// Denotes a function value.
        /// </summary>
        Function,

        /// <summary>
        /// Denotes a static value.
        /// </summary>
        Static,

        /// <summary>
        /// Denotes a value.
        /// </summary>
        Value,

        /// <summary>
        /// Denotes a variable value.
        /// </summary>
        Variable
    }
}
