/*
 * Holds the app's in-memory session state and logger switches. Of all its values, only
 * PersistedSettings is written to local storage, through SavePersistedSettingsAsync. A new
 * instance starts in Online mode, with every other property at its default.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using System;
using System.Threading.Tasks;
using IAppSettings = Brirevia.Evv.Interfaces.IAppSettings;

namespace Brirevia.Evv.Rigging
{
	public class AppSettings : IAppSettings
	{
		public AppSettings(ILocalDataService localDataService, ISerializer serializer)
		{
			AppMode = AppMode.Online;
			this.localDataService = localDataService;
			this.serializer = serializer;
		}

		public DateTimeOffset AppInUseStarted { get; set; }
		public AppMode AppMode { get; set; }
		public string AppSessionID { get; set; }
		public CareFabricEnvironmentSettings CurrentCareFabricEnvironmentSettings { get; set; }
		public bool IsLoggedIn { get; set; }
		public bool IsLoggedInWhileDisconnected { get; set; }
		public bool IsRedirectingOutsideApp { get; set; }
		public PersistedSettings PersistedSettings { get; set; }
		public bool UseAppCenterLogger { get; set; }
		public bool UseConsoleLogger { get; set; }
		public bool UseBrireviaLogger { get; set; }
		public DateTimeOffset? UserLoggedInStarted { get; set; }

		/// <summary>
		/// With no PersistedSettings, nothing is written and a Failed response is returned.
		/// Otherwise the object is upserted under the key "PersistedSettings" in the System data
		/// source. Successful is returned once the awaited call completes; its result is not read,
		/// and any exception it throws reaches the caller.
		/// </summary>
		public async Task<IResponse> SavePersistedSettingsAsync()
		{
			if (PersistedSettings != null)
			{
				await localDataService.UpsertAsync<PersistedSettings>(DataSourceType.System, "PersistedSettings",
					PersistedSettings,
					"PersSett");
				return new Essentials.Rigging.Response(ExecutionStatus.Successful);
			}

			return new Essentials.Rigging.Response(ExecutionStatus.Failed, "PersistedSettings are null.");
		}

		private readonly ILocalDataService localDataService;
		private readonly ISerializer serializer;
	}
}
