using System.Linq;

namespace Brirevia.Essentials.CareFabric.Cdm.Entities
{
    /// <summary>
    /// A phone number.
    /// </summary>
    public class PhoneNumber
    {
        /// <summary>
        /// Gets or sets the number as entered.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets the number for display: ten digits (after a leading 1) as "(555) 123-4567", any other number as entered.
        /// </summary>
        public string FormattedPhoneNumber
        {
            get
            {
                var digits = new string((Number ?? string.Empty).Where(char.IsDigit).ToArray());
                if (digits.Length == 11 && digits[0] == '1')
                {
                    digits = digits.Substring(1);
                }

                return digits.Length == 10 ? $"({digits.Substring(0, 3)}) {digits.Substring(3, 3)}-{digits.Substring(6)}" : Number;
            }
        }
    }
}
