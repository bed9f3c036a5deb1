/*
 * Extends the shared app logger: after the base class has handled an entry, the entry is also sent
 * through the injected IGuardiantService when that service reports it is available. Parameters are
 * filtered by log target, then topped up with mode, session, scope, environment and user values
 * read from the app's settings.
 */
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Interfaces;
using Brirevia.Essentials.Xam.Guardiant.Interfaces;
using System.Collections.Generic;
using System.Linq;
using IAppSettings = Brirevia.Evv.Interfaces.IAppSettings;

namespace Brirevia.Evv.Rigging
{
	/// <summary>
	/// The App specific logger.
	/// </summary>
	public class AppLogger : Essentials.Xam.Extended.Rigging.AppLogger
	{
		private readonly IGuardiantService guardiantService;

		public AppLogger(IAppSettings appSettings, IGuardiantService guardiantService) :
			base(appSettings)
		{
			this.guardiantService = guardiantService;
		}

		protected override void LogToBrirevia(AppLogEntry appLogEntry)
		{
			base.LogToBrirevia(appLogEntry);

			// Let's Guardiant stuff!
			if (appLogEntry != null && guardiantService.IsAvailable())
			{
				// Keeps only parameters whose target and the entry's target both include the
				// Brirevia flag; with no parameters an empty dictionary is used.
				var logParameters = appLogEntry.LogParameters?.Count > 0
					? appLogEntry.LogParameters
						.Where(w => (appLogEntry.Target & w.LogTarget & LogTarget.Brirevia) == LogTarget.Brirevia)
						.ToDictionary(x => x.Key, x => x.Value)
					: new Dictionary<string, string>();

				// These values only fill keys that are missing or blank, so a parameter the caller
				// already set under the same name is kept. The base AppSettings must be this app's
				// IAppSettings, because the as-cast result is dereferenced directly.
				SafeSetValue(logParameters, "AppMode", (AppSettings as IAppSettings).AppMode.ToString());
				SafeSetValue(logParameters, "AppSessionID", (AppSettings as IAppSettings).AppSessionID);
				SafeSetValue(logParameters, "CareFabricScope",
					(AppSettings as IAppSettings).PersistedSettings?.Scope ?? "");
				SafeSetValue(logParameters, "Environment",
					(AppSettings as IAppSettings).CurrentCareFabricEnvironmentSettings?.Environment.ToString() ?? "");
				SafeSetValue(logParameters, "UserID", (AppSettings as IAppSettings).PersistedSettings?.CurrentStaffMemberID ?? "");

				if (appLogEntry.Exception != null)
				{
					guardiantService.Log(appLogEntry.Exception, logParameters);
				}
				else
				{
					guardiantService.Log(appLogEntry.Name, appLogEntry.Message, logParameters);
				}
			}
		}

		/// <summary>
		/// Example: with {"UserID": "7"} the value stays 7. With {"UserID": " "} or no UserID key,
		/// the key ends up holding the new value. A null value leaves the key present but null.
		/// </summary>
		private void SafeSetValue(IDictionary<string, string> logParams, string key, string value, bool shouldOverwrite = false)
		{
			if (!logParams.ContainsKey(key))
			{
				logParams.Add(key, null);
			}

			if (string.IsNullOrWhiteSpace(logParams[key]) | shouldOverwrite)
			{
				logParams[key] = value;
			}
		}
	}
}
