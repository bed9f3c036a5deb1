using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the ListMobileAppointment message.
    /// </summary>
    public class ListMobileAppointmentOutputPayload
    {
        /// <summary>
        /// Gets or sets the appointments.
        /// </summary>
        public List<MobileAppointment> SelectedMobileAppointments { get; set; }
    }
}
