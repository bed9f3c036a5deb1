namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// The name of a person.
    /// </summary>
    public class PersonName
    {
        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        public string First { get; set; }

        /// <summary>
        /// Gets or sets the middle name.
        /// </summary>
        public string Middle { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string Last { get; set; }

        /// <summary>
        /// Gets or sets the suffix, e.g. "Jr.".
        /// </summary>
        public string Suffix { get; set; }

        /// <summary>
        /// Gets the name as "Last, First Middle", leaving out the parts that are missing.
        /// </summary>
        public string LastFirstMiddle
        {
            get
            {
                var firstMiddle = $"{First} {Middle}".Trim();
                return string.IsNullOrWhiteSpace(Last) ? firstMiddle : string.IsNullOrEmpty(firstMiddle) ? Last : $"{Last}, {firstMiddle}";
            }
        }
    }
}
