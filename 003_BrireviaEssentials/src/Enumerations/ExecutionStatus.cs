namespace Brirevia.Essentials.Enumerations
{
    /// <summary>
    /// This enumeration defines the allowed statuses for an executing request.
    /// </summary>
    public enum ExecutionStatus : int
    {
        /// <summary>
        /// Denotes a business exception occurred during execution.
        /// </summary>
        BusinessException,

        /// <summary>
        /// Denotes an exception occurred during execution.
        /// </summary>
        Exception,

        /// <summary>
        /// Denotes a gateway exception occurred during execution.
        /// </summary>
        GatewayException,

        /// <summary>
        /// Denotes that the request that was submitted was too big.
        /// </summary>
        LargePayload,

        /// <summary>
        /// Denotes that a request resource was not found and not available.
        /// </summary>
        NotFound,

        /// <summary>
        /// Denotes that a request timed-out because the resource is currently overloaded and not able to respond.
        /// </summary>
        Overloaded,

        /// <summary>
        /// Denotes that a request is queued for future execution.
        /// </summary>
        Pending,

        /// <summary>
        /// Denotes that a request was rejected.
        /// </summary>
        Rejected,

        /// <summary>
        /// Denotes that a request was processed successfully.
        /// </summary>
        Success,

        /// <summary>
        /// Denotes that a request timed out.
        /// </summary>
        Timeout,

        /// <summary>
        /// Denotes that a request is forbidden from accessing a valid resource.
        /// </summary>
        Unauthorized,

        /// <summary>
        /// Denotes that validation occurred for a request and it failed.
        /// </summary>
        ValidationFailed,

        /// <summary>
        /// Denotes that something needs the operator's attention, but not as critical as an exception.
        /// </summary>
        Warning,

        /// <summary>
        /// Denotes that a request failed.
        /// </summary>
        Failed,

        /// <summary>
        /// Denotes that the user cancelled the operation.
        /// </summary>
        Canceled,

        /// <summary>
        /// Denotes that a message was queued by the receiving service for later processing.
        /// </summary>
        MessageQueued,

        /// <summary>
        /// Denotes that a message was rejected by the receiving service.
        /// </summary>
        MessageRejected,

        /// <summary>
        /// The same as <see cref="Success"/>.
        /// </summary>
        Successful = Success,

        /// <summary>
        /// The same as <see cref="Success"/>.
        /// </summary>
        Ok = Success,

        /// <summary>
        /// The same as <see cref="Success"/>.
        /// </summary>
        AcknowledgedOrOkay = Success,

        /// <summary>
        /// The same as <see cref="Success"/>.
        /// </summary>
        Completed = Success,

        /// <summary>
        /// The same as <see cref="Failed"/>.
        /// </summary>
        Unsuccessful = Failed,

        /// <summary>
        /// The same as <see cref="Failed"/>.
        /// </summary>
        Failure = Failed,

        /// <summary>
        /// The same as <see cref="Failed"/>.
        /// </summary>
        GeneralError = Failed,

        /// <summary>
        /// The same as <see cref="Canceled"/>.
        /// </summary>
        Cancelled = Canceled,

        /// <summary>
        /// The same as <see cref="Canceled"/>.
        /// </summary>
        OperationCanceled = Canceled,
    }
}
