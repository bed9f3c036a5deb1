using System.Collections.Generic;

namespace Brirevia.Evv.Rigging
{
	/// <summary>
	/// A class that represents the json returned from apples app store.
	/// </summary>
	public class AppleAppStoreData
	{
		/// <summary>
		/// Mirrors the store lookup JSON; property names must match its fields for deserialization.
		/// </summary>
		public int ResultCount { get; set; }
		public List<AppleAppStoreDataResult> Results { get; set; }
	}

	/// <summary>
	/// The result class from apple app store.
	/// </summary>
	public class AppleAppStoreDataResult
	{
		public string BundleId { get; set; }
		public string Kind { get; set; }
		public string MinimumOsVersion { get; set; }
		public string SellerName { get; set; }
		public List<string> SupportedDevices { get; set; }
		public string TrackCensoredName { get; set; }
		public int TrackId { get; set; }
		public string TrackName { get; set; }
		public string TrackViewUrl { get; set; }
		/// <summary>
		/// Store version string, compared as text by whatever reads it.
		/// </summary>
		public string Version { get; set; }
	}
}
