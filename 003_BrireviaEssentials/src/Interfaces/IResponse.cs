using System.Collections.Generic;
using Brirevia.Essentials.Enumerations;

namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    ///     This interface defines the structure of a response.
    /// </summary>
    public interface IResponse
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
    }
}
