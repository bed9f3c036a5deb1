namespace Brirevia.Essentials.Xam.Guardiant.Enumerations
{
	/// <summary>
	/// Logical tags that the tag mappings translate to the caller's parameter keys.
	/// </summary>
	public enum GuardiantTagName
	{
		Category1,
		Category2,
		Category3,
		Category4,
		Category5,
		Environment,
		Message,
		Severity
	}
}
