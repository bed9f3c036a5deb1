using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// An appointment of a staff member with a client.
    /// </summary>
    public class MobileAppointment
    {
        /// <summary>
        /// Gets or sets the appointment ID.
        /// </summary>
        public CareFabricID AppointmentID { get; set; }

        /// <summary>
        /// Gets or sets the mobile appointment ID.
        /// </summary>
        public CareFabricID MobileAppointmentID { get; set; }

        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public CareFabricID ClientID { get; set; }

        /// <summary>
        /// Gets or sets the scheduled start (SDK date string).
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// Gets or sets the scheduled end (SDK date string).
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// Gets or sets the address of the visit.
        /// </summary>
        public Address AtAddress { get; set; }

        /// <summary>
        /// Gets or sets the service.
        /// </summary>
        public CodedEntry ServiceCode { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public CodedEntry StatusCode { get; set; }

        /// <summary>
        /// Gets or sets whether the appointment is completed.
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Gets or sets whether the appointment needs electronic visit verification.
        /// </summary>
        public bool IsEvv { get; set; }

        /// <summary>
        /// Gets or sets the tasks of the appointment.
        /// </summary>
        public List<EvvNotedCodedEntry> TaskCodes { get; set; }

        /// <summary>
        /// Gets or sets the reasons a task may be not performed.
        /// </summary>
        public List<ValidationCodedEntry> TaskExceptionReasonCodes { get; set; }

        /// <summary>
        /// Gets or sets the additional details, in groups.
        /// </summary>
        public List<TypeValuePairGroup> AdditionalDetails { get; set; }

        /// <summary>
        /// Gets or sets the configuration values this appointment overrides.
        /// </summary>
        public EvvConfigurationOverrides ConfigurationOverrides { get; set; }
    }
}
