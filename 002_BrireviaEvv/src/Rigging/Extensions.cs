using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brirevia.Evv.Rigging
{
	public static class Extensions
	{
		/// <summary>
		/// Takes a collection of <see cref="VisitSubmissionDetails"/> and searches for a visit within the supplied date.
		/// </summary>
		/// <param name="self">FluentIModel instance.</param>
		/// <param name="date">The date to look for.</param>
		/// <returns>True if the date is wihtin.</returns>
		public static bool CheckIfDateIsWithin(this List<VisitSubmissionDetails> self, DateTime date)
		{
			// Both bounds are inclusive and compared on the clock time, ignoring offsets; visits
			// missing either date never match.
			return (self?.Count > 0) && self.Any(w =>
			{
				if (w.VisitStartDate != null && w.VisitEndDate != null)
				{
					if (date >= w.VisitStartDate.Value.DateTime && date <= w.VisitEndDate.Value.DateTime)
					{
						return true;
					}
				}

				return false;
			});
		}

		/// <summary>
		/// Takes a collection of <see cref="VisitSubmissionDetails"/> and searches for a visit within the supplied dates.
		/// </summary>
		/// <param name="self">FluentIModel instance.</param>
		/// <param name="fromDate">The from date.</param>
		/// <param name="toDate">The thru date.</param>
		/// <returns>True if the date is wihtin.</returns>
		public static bool CheckIfDatesSurround(this List<VisitSubmissionDetails> self, DateTime fromDate, DateTime toDate)
		{
			return (self?.Count > 0) && self.Any(w =>
			{
				if (w.VisitStartDate != null && w.VisitEndDate != null)
				{
					// True when some visit lies fully inside the range; the comparison converts
					// the DateTime to an offset.
					if (w.VisitStartDate.Value >= fromDate && w.VisitEndDate.Value <= toDate)
					{
						return true;
					}
				}

				return false;
			});
		}

		public static string GetFullMessage(this IResponse<CareFabricProxyResponse> self)
		{
			// Return null if successful...
			if (WasSuccessfulToCareFabric(self))
			{
				return null;
			}

			// Transport failures give the response message; otherwise the proxy status code and
			// message, e.g. "(R) rejected".
			return !self.WasSuccessful() ? self.Message : "(" + self.Value?.Status + ") " + self.Value?.Message;
		}

		public static ExecutionStatus GetFullStatus(this IResponse<CareFabricProxyResponse> self)
		{
			if (!self.WasSuccessful())
			{
				return self.Status;
			}

			// Proxy status codes are matched case-insensitively here: s succeeded, o queued, r
			// rejected, anything else failed.
			if (self.Value?.Status?.ToLower() == "s")
			{
				return ExecutionStatus.Successful;
			}

			switch (self.Value?.Status?.ToLower())
			{
				case "o":
					return ExecutionStatus.MessageQueued;

				case "r":
					return ExecutionStatus.MessageRejected;
			}

			return ExecutionStatus.Failed;
		}

		/// <summary>
		/// Takes a datetime and removes the seconds and milliseconds.
		/// </summary>
		/// <param name="self">FluentIModel instance.</param>
		/// <returns>The updated datetime.</returns>
		public static DateTime RemoveSeconds(this DateTime self)
		{
			// Rebuilds the value from date, hour and minute, dropping seconds and smaller parts.
			var timestamp = self.Date;
			timestamp = timestamp.AddHours(self.Hour);
			return timestamp.AddMinutes(self.Minute);
		}

		/// <summary>
		/// Takes a datetime offset and removes the seconds and milliseconds.
		/// </summary>
		/// <param name="self">FluentIModel instance.</param>
		/// <returns>The updated datetime offset.</returns>
		public static DateTimeOffset RemoveSeconds(this DateTimeOffset self)
		{
			// Builds the value from its own clock fields and gives it back its own offset.
			var timestamp = self.Date;
			timestamp = timestamp.AddHours(self.Hour);
			return new DateTimeOffset(timestamp.AddMinutes(self.Minute), self.Offset);
		}

		/// <summary>
		/// Determines whether is was successful to CareFabric.
		/// </summary>
		/// <param name="self">FluentIModel instance.</param>
		/// <returns><c>true</c> if was successful to CareFabric; otherwise, <c>false</c>.</returns>
		public static bool WasSuccessfulToCareFabric(this IResponse<CareFabricProxyResponse> self)
		{
			// Two things...
			if (self.Status == ExecutionStatus.Successful)
			{
				// Requires both a successful call and an uppercase "S" from the proxy; lowercase
				// "s" is not accepted here.
				return self.Value?.Status == "S";
			}

			return false;
		}
	}
}
