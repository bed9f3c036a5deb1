/*
 * Gathers the app's static configuration in one place: a per-platform App Center secret string, a
 * logging configuration for IGuardiantService, the SimpleInjector container, local database names
 * and other keys, and a method that fills OAuth settings for an environment. The container is
 * created once, when the class is first used, and is shared by everything that reads
 * AppInfrastructure.Container; no registrations are made here. SetOAuthConfiguration writes into
 * an object the caller supplies rather than returning a new one, so it must be given a non-null
 * instance.
 */
using Guardiant.SDK.DCS2.Core.Models;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Brirevia.Essentials;
using Brirevia.Essentials.CouchbaseLite;
using Brirevia.Essentials.CouchbaseLite.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Xam;
using Brirevia.Essentials.Xam.Guardiant;
using Brirevia.Essentials.Xam.Guardiant.Enumerations;
using Brirevia.Essentials.Xam.Guardiant.Interfaces;
using Brirevia.Essentials.Xam.Guardiant.Rigging;
using Brirevia.Essentials.Xam.Interfaces;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Essentials.Xam.Rigging;
using Brirevia.Evv.Interfaces;
using SimpleInjector;
using System.Collections.Generic;
using Environment = Brirevia.Essentials.Enumerations.Environment;

namespace Brirevia.Evv.Rigging
{
	/// <summary>
	/// This class if for all logging configuration and infrastructure.
	/// </summary>
	public static class AppInfrastructure
	{
		/// <summary>
		/// Both platform secrets sit in one semicolon-separated string, each prefixed by its
		/// platform name, so the same value can be passed on either platform.
		/// </summary>
		public static string AppCenterTokens => "android=<android-app-secret>;ios=<ios-app-secret>";

		/// <summary>
		/// Expression-bodied, so every read builds a new configuration with new dictionaries, and
		/// changing a returned instance has no effect on later reads. The field mappings give the
		/// value type for the listed log parameter keys. Three of the tag mapping keys,
		/// AppSessionID, CareFabricScope and Environment, match parameters that AppLogger adds to
		/// every entry it forwards.
		/// </summary>
		public static IGuardiantConfiguration GuardiantConfiguration => new GuardiantConfiguration
		{
			ApiEnvironment = APIEnvironment.Production,
			ApiToken = "<guardiant-api-token>",
			DatabaseName = "evvGuardiantDb",
			DataStoreCollectionName = "DcsLogMessages",
			GuardiantFieldTypeMappings = new Dictionary<string, GuardiantValueType>
			{
				{"IsOnline", GuardiantValueType.Boolean},
				{"Quantity", GuardiantValueType.Integer},
				{"DurationInMinutes", GuardiantValueType.Number},
				{"DurationInSeconds", GuardiantValueType.Number},
			},
			GuardiantSource = "ncpmobile",
			GuardiantSubSource = "Caregiver",
			GuardiantTagMappings = new Dictionary<GuardiantTagName, string>
			{
				{GuardiantTagName.AppVersion, "AppVersion"},
				{GuardiantTagName.CareFabricScope, "CareFabricScope"},
				{GuardiantTagName.AppSessionID, "AppSessionID"},
				{GuardiantTagName.LogEventName, "LogEventName"},
				{GuardiantTagName.ExceptionCategory, "ExceptionCategory"},
				{GuardiantTagName.Environment, "Environment"},
				{GuardiantTagName.Message, "Message"},
				{GuardiantTagName.ExecutionStatus, "ExecutionStatus"},
			},
			SendLogEventName = "BrireviaLoggerSendLogs",
			SendLogsCadenceInSeconds = 60,
			SendLogsRetryAttempts = 10
		};

		/// <summary>
		/// The container for Dependency Injection.
		/// </summary>
		public static Container Container { get; } = new Container();

		/// <summary>
		/// These names are public static fields rather than constants or readonly fields, so any
		/// code can reassign them, and later readers see the new value.
		/// </summary>
		public static string DbNameForApp = "evvAppDb";
		public static string DbNameForMessages = "evvQueuedDb";
		public static string DbNameForSystem = "evvSystemDb";
		public static string SdkInstanceAppName = "Caregiver";
		public static string SecureStorageKeyForLocalDataSourceEncryptionKey = "EVV_DB_ENCRYPTION_KEY";

		public static string SyncFusionLicenseKey => "<syncfusion-license-key>";

		/// <summary>
		/// Returns the OAuth configurations based upon the passed environment.
		/// </summary>
		/// <param name="environment">The <see cref="Environment"/> for the OAuth configuration.</param>
		/// <param name="oAuthConfiguration">The <see cref="IOAuthConfiguration"/> to set with data based upon the environment.</param>
		public static void SetOAuthConfiguration(Environment environment, IOAuthConfiguration oAuthConfiguration)
		{
			// Development and Test share the same test endpoints and differ only in client ID,
			// while Production uses its own endpoints. Every branch sets the same eight
			// properties, and the token name, scope, redirect URI and user type are equal in all
			// three.
			switch (environment)
			{
				case Environment.Development:
					oAuthConfiguration.AccessTokenName = "token";
					oAuthConfiguration.AuthorizeScope = "READ";
					oAuthConfiguration.AuthorizeUri = new System.Uri("https://oauthtest.identity.example/authorize");
					oAuthConfiguration.ClientID = "<development-client-id>";
					oAuthConfiguration.PublicCertUri = new System.Uri("https://oauthtest.identity.example/certificate/pkcs12");
					oAuthConfiguration.RedirectUri = new System.Uri("https://www.vendor.example");
					oAuthConfiguration.RefreshUri = new System.Uri("https://oauthtest.identity.example/token");
					oAuthConfiguration.UserType = "PROVIDER";
					break;

				case Environment.Production:
					oAuthConfiguration.AccessTokenName = "token";
					oAuthConfiguration.AuthorizeScope = "READ";
					oAuthConfiguration.AuthorizeUri = new System.Uri("https://oauth.identity.example/authorize");
					oAuthConfiguration.ClientID = "<production-client-id>";
					oAuthConfiguration.PublicCertUri = new System.Uri("https://oauth.identity.example/certificate/pkcs12");
					oAuthConfiguration.RedirectUri = new System.Uri("https://www.vendor.example");
					oAuthConfiguration.RefreshUri = new System.Uri("https://oauth.identity.example/token");
					oAuthConfiguration.UserType = "PROVIDER";
					break;

				// Test and any value not named above land here, so an unrecognised environment
				// gets the test client ID and endpoints.
				case Environment.Test:
				default:
					oAuthConfiguration.AccessTokenName = "token";
					oAuthConfiguration.AuthorizeScope = "READ";
					oAuthConfiguration.AuthorizeUri = new System.Uri("https://oauthtest.identity.example/authorize");
					oAuthConfiguration.ClientID = "<test-client-id>";
					oAuthConfiguration.PublicCertUri = new System.Uri("https://oauthtest.identity.example/certificate/pkcs12");
					oAuthConfiguration.RedirectUri = new System.Uri("https://www.vendor.example");
					oAuthConfiguration.RefreshUri = new System.Uri("https://oauthtest.identity.example/token");
					oAuthConfiguration.UserType = "PROVIDER";
					break;
			}
		}
	}
}
