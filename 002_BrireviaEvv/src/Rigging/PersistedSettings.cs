using System;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Xam.Enumerations;

namespace Brirevia.Evv.Rigging
{
	/// <summary>
	/// Settings stored locally across sessions, including sign-in tokens and the security PIN.
	/// </summary>
	public class PersistedSettings
	{
		/// <summary>
		/// The last time that the app was put to sleep.
		/// </summary>
		public DateTime AppSleepDateTime { get; set; }

		/// <summary>
		/// The most recent EVV configuration...
		/// </summary>
		public EvvConfiguration CurrentEvvConfiguration { get; set; }

		/// <summary>
		/// The Security PIN, if any...
		/// </summary>
		public string CurrentSecurityPin { get; set; }

		/// <summary>
		/// The staffing member id.
		/// </summary>
		public string CurrentStaffMemberID { get; set; }

		/// <summary>
		/// An optional name...
		/// </summary>
		public string CurrentUserName { get; set; }

		/// <summary>
		/// Is security biometrics (fingerprint) enabled...
		/// </summary>
		public bool IsSecurityBiometricsEnabled { get; set; }

		/// <summary>
		/// Until we have Care Rendering Calendar...
		/// </summary>
		public bool IsUpcomingScheduleSupported { get; set; }

		/// <summary>
		/// Stored OAuth 2.0 refresh token
		/// </summary>
		public string RefreshToken { get; set; }

		/// <summary>
		/// Stored OAuth 2.0 scope
		/// </summary>
		public string Scope { get; set; }

		/// <summary>
		/// Currently selected theme...
		/// </summary>
		public Theme Theme { get; set; }
	}
}
