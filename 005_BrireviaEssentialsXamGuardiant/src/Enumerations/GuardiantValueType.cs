/*
 * Value types that can be assigned to parameter keys; Number is another name for Decimal.
 */
namespace Brirevia.Essentials.Xam.Guardiant.Enumerations
{
	public enum GuardiantValueType
	{
		Boolean,
		Decimal,
		Integer,
		String,
		Number = Decimal
	}
}
