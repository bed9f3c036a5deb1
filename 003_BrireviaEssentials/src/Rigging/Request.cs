/*
 * Two request shapes: the generic one adds a settable Parameter of type T. In both,
 * RequestSettings can only be set through the constructor and stays null with the parameterless
 * one.
 */
namespace Brirevia.Essentials.Rigging
{
	public class Request<T> : Interfaces.IRequest<T>
	{
		public Request()
		{
		}

		public Request(Interfaces.IRequestSettings requestSettings)
		{
			RequestSettings = requestSettings;
		}

		public T Parameter { get; set; }

		public Interfaces.IRequestSettings RequestSettings { get; }
	}

	public class Request : Interfaces.IRequest
	{
		public Request()
		{
		}

		public Request(Interfaces.IRequestSettings requestSettings)
		{
			RequestSettings = requestSettings;
		}

		public Interfaces.IRequestSettings RequestSettings { get; }
	}
}
