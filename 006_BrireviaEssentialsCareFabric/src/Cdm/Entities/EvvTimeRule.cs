namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The rule on the difference between the device's time and the documented time.
    /// </summary>
    public class EvvTimeRule : EvvExceptionRule
    {
        /// <summary>
        /// Gets or sets the minutes early (FromValue) and late (ToValue) allowed.
        /// </summary>
        public IntegerRange RangeInMinutes { get; set; }
    }
}
