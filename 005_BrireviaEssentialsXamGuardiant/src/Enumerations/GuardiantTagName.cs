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
		Severity,

		// The parameter keys the apps map to the tags above.
		AppVersion = Category1,
		CareFabricScope = Category2,
		AppSessionID = Category3,
		LogEventName = Category4,
		ExceptionCategory = Category5,
		ExecutionStatus = Severity
	}
}
