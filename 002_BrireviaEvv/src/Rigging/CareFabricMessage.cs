/*
 * Plain record of one message: its JSON payload, identifiers, type and user, plus the time, status
 * and text of its latest transmission. The nullable LastTransmittedDateTime can stay unset for a
 * message with no recorded transmission.
 */
using Brirevia.Essentials.CareFabric.Sdk.Enumerations;
using Brirevia.Essentials.Enumerations;
using System;

namespace Brirevia.Evv.Rigging
{
	public class CareFabricMessage
	{
		public DateTimeOffset CreatedDateTime { get; set; }
		public string Description { get; set; }
		public string Json { get; set; }
		public DateTimeOffset? LastTransmittedDateTime { get; set; }
		public ExecutionStatus LastTransmittedStatus { get; set; }
		public string LastTransmittedStatusMessage { get; set; }
		public Guid MessageID { get; set; }
		public string MessageName { get; set; }
		public MessageType MessageType { get; set; }
		public string UserID { get; set; }
	}
}
