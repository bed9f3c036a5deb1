using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A visit documented by a staff member.
    /// </summary>
    public class EvvVisit
    {
        /// <summary>
        /// Gets or sets the visit ID.
        /// </summary>
        public CareFabricID EvvVisitID { get; set; }

        /// <summary>
        /// Gets or sets the appointment ID.
        /// </summary>
        public CareFabricID AppointmentID { get; set; }

        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public CareFabricID ClientID { get; set; }

        /// <summary>
        /// Gets or sets the staff member ID.
        /// </summary>
        public CareFabricID StaffMemberID { get; set; }

        /// <summary>
        /// Gets or sets the address of the appointment.
        /// </summary>
        public Address AppointmentAddress { get; set; }

        /// <summary>
        /// Gets or sets the clock-in.
        /// </summary>
        public EvvVisitActionDetails ClockInDetails { get; set; }

        /// <summary>
        /// Gets or sets the clock-out; null until clocked out.
        /// </summary>
        public EvvVisitActionDetails ClockOutDetails { get; set; }

        /// <summary>
        /// Gets or sets the tasks.
        /// </summary>
        public List<EvvVisitTask> Tasks { get; set; }

        /// <summary>
        /// Gets or sets the extended attributes.
        /// </summary>
        public List<IdTypeValuePair> ExtendedAttributes { get; set; }

        /// <summary>
        /// Gets or sets the comments on the visit.
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Gets or sets the client's signature, base64 encoded.
        /// </summary>
        public string ClientSignatureBase64String { get; set; }

        /// <summary>
        /// Gets or sets the reason the visit was late.
        /// </summary>
        public CodedEntry LateVisitReasonCode { get; set; }

        /// <summary>
        /// Gets or sets the action taken for a late visit.
        /// </summary>
        public CodedEntry LateVisitActionCode { get; set; }

        /// <summary>
        /// Gets or sets the reason the visit was missed.
        /// </summary>
        public CodedEntry MissedVisitReasonCode { get; set; }

        /// <summary>
        /// Gets or sets the action taken for a missed visit.
        /// </summary>
        public CodedEntry MissedVisitActionCode { get; set; }

        /// <summary>
        /// Gets or sets the reason the signature was not obtained.
        /// </summary>
        public CodedEntry SignatureNotObtainedExceptionReasonCode { get; set; }

        /// <summary>
        /// Gets or sets the comments on why the signature was not obtained.
        /// </summary>
        public string SignatureNotObtainedExceptionComments { get; set; }

        /// <summary>
        /// Gets or sets whether the visit needs electronic visit verification.
        /// </summary>
        public bool IsEvv { get; set; }

        /// <summary>
        /// Gets or sets whether the visit was submitted.
        /// </summary>
        public bool IsSubmitted { get; set; }
    }
}
