/*
 * Wraps one mobile schedule item for a list grouped by date, turning its SDK date strings into
 * date offsets and building date, time and header text from them. The caller supplies DisplayDate
 * and IsFirstItemForDate, which pick the header label and hide the separator line on a date's
 * first row. Item-backed properties use null-conditional access, so a null item gives null values
 * instead of throwing.
 */
using System;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;

namespace Brirevia.Evv.Bindables
{
    public class ScheduleItemBindable : BindableBase
    {
        private readonly MobileScheduleItem scheduleItem;

        public ScheduleItemBindable(DateTime displayDate, MobileScheduleItem scheduleItem, bool isFirstItemForDate)
        {
            DisplayDate = displayDate;
            this.scheduleItem = scheduleItem;
            IsFirstItemForDate = isFirstItemForDate;
        }

        /// <summary>
        /// Text appears only when start and end fall on different calendar days, e.g. Mar 3 to Mar
        /// 4 gives "Mar 3 - Mar 4   |   "; a same-day item gives null.
        /// </summary>
        public string DateRange =>
            EndDate?.Date != StartDate?.Date
                ? $"{StartDate:MMM d} - {EndDate:MMM d}   |   "
                : default;

        public string Details => scheduleItem?.Details;

        public DateTime DisplayDate { get; set; }

        public DateTimeOffset? EndDate => scheduleItem?.EndDate?.ToDateTimeOffsetFromSdkString();

        public string HeaderDate => DisplayDate.ToString("M/d/yyyy");

        public string HeaderDayOfWeek => GetDayOfWeek();

        public bool IsFirstItemForDate { get; set; }

        public bool IsItemSeparatorLineVisible => !IsFirstItemForDate;

        public DateTimeOffset? StartDate => scheduleItem?.StartDate?.ToDateTimeOffsetFromSdkString();

        public string TimeRange => $"{StartDate?.ToString("h:mm tt")} - {EndDate?.ToString("h:mm tt")}";

        public string Title => scheduleItem?.Title;

        private string GetDayOfWeek()
        {
            // Compares against DateTime.Today when read, so the label changes with the device's
            // current local date.
            if (DisplayDate.Date == DateTime.Today) return "Today";
            if (DisplayDate.Date == DateTime.Today.AddDays(1)) return "Tomorrow";
            if (DisplayDate.Date == DateTime.Today.AddDays(-1)) return "Yesterday";

            return DisplayDate.Date.ToString("dddd");
        }

    }
}
