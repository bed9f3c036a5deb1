/*
 * Groups a proxy URL, a scope-validation URL and an Environment value; AppLogger reads Environment
 * for its log parameters.
 */
using Brirevia.Essentials.Enumerations;

namespace Brirevia.Evv.Rigging
{
	public class CareFabricEnvironmentSettings
	{
		public string CareFabricProxyUrl { get; set; }
		public Environment Environment { get; set; }
		public string ScopeValidationUrl { get; set; }
	}
}
