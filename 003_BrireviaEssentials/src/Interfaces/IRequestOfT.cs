namespace Brirevia.Essentials.Interfaces
{
    /// <summary>
    /// This interface is a standard for making requests.
    /// </summary>
    /// <typeparam name="T">The type of the request parameter.</typeparam>
    public interface IRequest<T>
    {
        /// <summary>
        /// Gets or sets the request parameter.
        /// </summary>
        T Parameter { get; set; }

        /// <summary>
        /// Gets the request settings.
        /// </summary>
        IRequestSettings RequestSettings { get; }
    }
}
