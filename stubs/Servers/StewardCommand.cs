// Stands in for the steward data service's record of the commands it was sent (one line of a steward-*.jsonl file in the state folder).
namespace Servers
{
    /// <summary>
    /// One command the steward data service received.
    /// </summary>
    public class StewardCommand
    {
        /// <summary>Gets or sets when it arrived.</summary>
        public DateTimeOffset ReceivedAt { get; set; }

        /// <summary>Gets or sets the signed-in staff member who sent it.</summary>
        public string StaffMemberID { get; set; }

        /// <summary>Gets or sets the message name (StartEvvVisit, UndoEvvVisit, DocumentEvvVisits).</summary>
        public string MessageName { get; set; }

        /// <summary>Gets or sets the payload JSON.</summary>
        public string Payload { get; set; }
    }
}
