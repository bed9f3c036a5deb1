using System.Collections.Generic;
using Brirevia.Essentials.Enumerations;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    ///     This interface defines the structure of a response.
    /// </summary>
    /// <typeparam name="T">The type of the value returned by the response.</typeparam>
    public interface IResponse<T>
    {
        /// <summary>
        ///     Gets the attempts made to get the response.
        /// </summary>
        List<IRequestAttempt> Attempts { get; }
        
        /// <summary>
        ///     Gets or sets a message providing additional information about the result of a request.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        ///     Gets or sets the execution status of the request.
        /// </summary>
        ExecutionStatus Status { get; set; }

        /// <summary>
        ///     Gets or sets the response object.
        /// </summary>
        T Value { get; set; }
    }
}
