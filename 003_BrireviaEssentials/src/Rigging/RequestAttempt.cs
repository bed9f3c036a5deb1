/*
 * Records one try of a request: its category, attempt number, status, message, and start and end
 * times, with RunDuration worked out from the two times.
 */
using System;

namespace Brirevia.Essentials.Rigging
{
	public class RequestAttempt : Interfaces.IRequestAttempt
	{
		public RequestAttempt()
		{
			// Both times start equal, so RunDuration is zero until they are set; setting only
			// StartTime makes it negative.
			StartTime = DateTimeOffset.MinValue;
			EndTime = DateTimeOffset.MinValue;
		}

		public RequestAttempt(string category, int attempt, DateTimeOffset startTime, DateTimeOffset endTime, Enumerations.ExecutionStatus executionStatus, string message)
		{
			Attempt = attempt;
			Category = category;
			EndTime = endTime;
			Message = message;
			StartTime = startTime;
			Status = executionStatus;
		}

		public int Attempt { get; set; }

		public string Category { get; set; }

		public DateTimeOffset EndTime { get; set; }

		public string Message { get; set; }

		public TimeSpan RunDuration
		{
			get
			{
				// Computed on each read, for example a start of 12:00:00 and an end of 12:00:02.5
				// gives 2.5 seconds.
				return (EndTime - StartTime);
			}
		}

		public DateTimeOffset StartTime { get; set; }

		public Enumerations.ExecutionStatus Status { get; set; }
	}
}
