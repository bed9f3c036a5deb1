namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration defines the types of executions.
    /// </summary>
    public enum ExecutionType : int
    {
        /// <summary>
        /// Denotes an asynchronous execution.
        /// </summary>
        Asynchronous,

        /// <summary>
        /// Denotes a synchronous execution.
        /// </summary>
        Synchronous,
    }
}
