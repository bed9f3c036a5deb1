/*
 * Records one visit submission: its identifiers, message ID, and optional start, end, submission
 * and transmission times. The date-checking extension methods skip any entry whose start or end is
 * null.
 */
using System;

namespace Brirevia.Evv.Rigging
{
	public class VisitSubmissionDetails
	{
		public string AppointmentID { get; set; }
		public string EvvVisitID { get; set; }
		public Guid MessageID { get; set; }
		public string MobileAppointmentID { get; set; }
		public DateTimeOffset? VisitEndDate { get; set; }
		public DateTimeOffset? VisitStartDate { get; set; }

		public DateTimeOffset? SubmittedDate { get; set; }

		public DateTimeOffset? TransmittedDate { get; set; }
	}
}
