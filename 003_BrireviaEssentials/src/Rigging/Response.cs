/*
 * Result containers that carry a status and a message, plus a value for Response<T>. Each also
 * holds a list of attempts that can only be assigned through a constructor.
 */
using System.Collections.Generic;

namespace Brirevia.Essentials.Rigging
{
	public class Response<T> : Interfaces.IResponse<T>
	{
		public Response()
		{
			Attempts = new List<Interfaces.IRequestAttempt>();
		}

		public Response(Enumerations.ExecutionStatus status, T value, string message = null, List<Interfaces.IRequestAttempt> attempts = null)
		{
			// Unlike the parameterless constructor, this one stores attempts as given, so Attempts
			// is null when the argument is omitted.
			Attempts = attempts;
			Message = message;
			Status = status;
			Value = value;
		}

		public List<Interfaces.IRequestAttempt> Attempts { get; }

		public string Message { get; set; }

		public Enumerations.ExecutionStatus Status { get; set; }

		public T Value { get; set; }
	}

	public class Response : Interfaces.IResponse
	{
		public Response()
		{
			Attempts = new List<Interfaces.IRequestAttempt>();
		}

		public Response(Enumerations.ExecutionStatus status, string message = null, List<Interfaces.IRequestAttempt> attempts = null)
		{
			// As in Response<T>, Attempts stays null unless a list is passed.
			Attempts = attempts;
			Message = message;
			Status = status;
		}

		public List<Interfaces.IRequestAttempt> Attempts { get; }

		public string Message { get; set; }

		public Enumerations.ExecutionStatus Status { get; set; }
	}
}
