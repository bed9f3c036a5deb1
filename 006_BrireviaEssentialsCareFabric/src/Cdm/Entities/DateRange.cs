namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A range of dates, as SDK date strings.
    /// </summary>
    public class DateRange
    {
        /// <summary>
        /// Gets or sets the start date (SDK date string).
        /// </summary>
        public string FromDate { get; set; }

        /// <summary>
        /// Gets or sets the end date (SDK date string).
        /// </summary>
        public string ToDate { get; set; }
    }
}
