using System.Collections.Generic;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The output of the SelectMobileUpcomingSchedule message.
    /// </summary>
    public class SelectMobileUpcomingScheduleOutputPayload
    {
        /// <summary>
        /// Gets or sets the schedule items.
        /// </summary>
        public List<MobileScheduleItem> ScheduledItems { get; set; }
    }
}
