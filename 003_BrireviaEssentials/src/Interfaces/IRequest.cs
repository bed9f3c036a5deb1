namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface is a standard for making requests.
    /// </summary>
    public interface IRequest
    {
        /// <summary>
        /// Gets the request settings.
        /// </summary>
        IRequestSettings RequestSettings { get; }
    }
}
