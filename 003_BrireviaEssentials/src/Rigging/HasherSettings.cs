/*
 * Holds the options Hasher reads. Each constructor fills either WorkFactor or Salt and leaves the
 * other unset, which decides Hasher's branch.
 */
namespace Brirevia.Essentials.Rigging
{
	public class HasherSettings : Interfaces.IHasherSettings
	{
		public HasherSettings(bool enhancedEntropy, int workFactor)
		{
			EnhancedEntropy = enhancedEntropy;
			WorkFactor = workFactor;
		}

		public HasherSettings(bool enhancedEntropy, string salt)
		{
			EnhancedEntropy = enhancedEntropy;
			Salt = salt;
		}

		public bool EnhancedEntropy { get; set; }

		public string Salt { get; set; }

		public int? WorkFactor { get; set; }
	}
}
