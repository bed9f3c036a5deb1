/*
 * Queues log entries in a local Couchbase Lite collection and later posts them through the
 * Guardiant SDK client. Log builds a GuardiantLogMessage by pulling mapped keys out of the
 * caller's parameter dictionary into the DCSLog tag fields. The keys that are left go into Fields
 * with type suffixes, and the message is upserted under a new GUID. Sending is driven by a
 * MessagingCenter event: OnSendLogs throttles by the configured cadence, and
 * SendGuardiantLogMessagesAsync posts every stored message in parallel, deleting each one on
 * success or after the retry limit. The isSendingLogs flag and lastSentDateTime are the state
 * shared between these two send steps.
 */
using Couchbase.Lite;
using Guardiant.SDK.DCS2.Core;
using Guardiant.SDK.DCS2.Core.Models;
using Brirevia.Essentials.CouchbaseLite.Rigging;
using Brirevia.Essentials.Xam.Guardiant.Interfaces;
using Brirevia.Essentials.Xam.Rigging;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Guardiant.Rigging
{
	using Enumerations;
	public class GuardiantService : IGuardiantService
	{
		#region Member Variables
		/// <summary>
		/// Default-constructed settings; DeleteAndRecreateDatabase reuses its Directory to find the
		/// files to delete.
		/// </summary>
		private readonly DatabaseConfiguration databaseConfiguration;
		private readonly IGuardiantConfiguration guardiantConfiguration;
		private readonly ISerializer serializer;
		private Couchbase.Lite.Database database;
		private CouchbaseDataService dataService;
		/// <summary>
		/// Set while SendGuardiantLogMessagesAsync runs, so a second trigger skips sending instead
		/// of fetching and posting the same stored messages again.
		/// </summary>
		private bool isSendingLogs;
		/// <summary>
		/// Starts at DateTime.MinValue, so the first send event always passes the cadence check. It
		/// is set only after a send pass finishes without an outer exception.
		/// </summary>
		private DateTime lastSentDateTime;
		#endregion Member Variables

		#region Constructor
		/// <summary>
		/// Opens the database named by DatabaseName, so the configuration must be filled in before
		/// construction.
		/// </summary>
		public GuardiantService(IGuardiantConfiguration guardiantConfiguration, ISerializer serializer)
		{
			this.guardiantConfiguration = guardiantConfiguration;
			this.serializer = serializer;

			this.databaseConfiguration = new DatabaseConfiguration();
			this.database = new Database(this.guardiantConfiguration.DatabaseName, this.databaseConfiguration);
			this.dataService = new CouchbaseDataService(this.database, this.serializer);
			// Only MessagingCenter messages sent with sender type object under SendLogEventName
			// reach OnSendLogs.
			MessagingCenter.Subscribe<object>(this, this.guardiantConfiguration.SendLogEventName, this.OnSendLogs);
		}
		#endregion Constructor

		#region Methods

		/// <summary>
		/// Discards every queued, unsent message: the store is closed and deleted from disk, then
		/// an empty database and a fresh data service are created under the same name.
		/// </summary>
		public void DeleteAndRecreateDatabase()
		{
			this.database.Close();
			Database.Delete(this.guardiantConfiguration.DatabaseName, this.databaseConfiguration.Directory);
			this.dataService = null;

			this.database = new Database(this.guardiantConfiguration.DatabaseName, this.databaseConfiguration);
			this.dataService = new CouchbaseDataService(this.database, this.serializer);
		}

		/// <summary>
		/// Gates only sending. Log still stores messages while this returns false, and they wait
		/// until source and token are both non-blank.
		/// </summary>
		public bool IsAvailable()
		{
			return !string.IsNullOrWhiteSpace(this.guardiantConfiguration?.GuardiantSource) &&
				   !string.IsNullOrWhiteSpace(this.guardiantConfiguration?.ApiToken);
		}

		/// <summary>
		/// Fills the mapped Message key with the exception text only when that key is blank. It
		/// always overwrites the mapped Severity key with ERROR, which Log turns into
		/// LogSeverity.Error because it is not Success. Each step is skipped when its tag has no
		/// mapping, and the call returns before the message is stored.
		/// </summary>
		public void Log(Exception exception, IDictionary<string, string> logParams)
		{
			logParams = logParams ?? new ConcurrentDictionary<string, string>();
			this.SafeSetValue(logParams, this.guardiantConfiguration.GuardiantTagMappings, GuardiantTagName.Message, exception?.Message, false);
			this.SafeSetValue(logParams, this.guardiantConfiguration.GuardiantTagMappings, GuardiantTagName.Severity, "ERROR", true);
			this.Log(logParams);
		}

		/// <summary>
		/// async void: callers cannot await the store, and errors never reach them; they are only
		/// written to the console. The caller's dictionary is changed: ID is added and every mapped
		/// tag key is removed.
		/// </summary>
		public async void Log(IDictionary<string, string> logParams)
		{
			try
			{
				logParams = logParams ?? new ConcurrentDictionary<string, string>();
				var messageID = Guid.NewGuid();
				// Sets ID only when the caller left it blank; a caller-supplied ID stays in Fields
				// while the document key and MessageID still use the new GUID.
				this.SafeSetValue(logParams, "ID", messageID.ToString());

				// Each SafeGetValue call removes its mapped key from logParams, so this
				// initializer must run before Fields is built. Example: with Category1 mapped to
				// AppVersion and logParams {AppVersion: 2.1, Screen: Home, ID: guid}, Category_1
				// gets 2.1 and Fields keeps only Screen and ID. Severity is Information only for a
				// case-insensitive Success, including the default used when the key is absent or
				// unmapped; any other value, such as ERROR, becomes Error.
				var guardiantLogMessage = new GuardiantLogMessage()
				{
					ApiEnvironment = this.guardiantConfiguration.ApiEnvironment,
					ApiToken = this.guardiantConfiguration.ApiToken,
					DcsLog = new DCSLog()
					{
						Category_1 =SafeGetValue(logParams,
											   this.guardiantConfiguration.GuardiantTagMappings,
											   this.guardiantConfiguration.GuardiantFieldTypeMappings,
											   GuardiantTagName.Category1, removeIfMapped: true),
						Category_2 = SafeGetValue(logParams,
											 this.guardiantConfiguration.GuardiantTagMappings,
											 this.guardiantConfiguration.GuardiantFieldTypeMappings,
											 GuardiantTagName.Category2, removeIfMapped: true),
						Category_3 = SafeGetValue(logParams,
											 this.guardiantConfiguration.GuardiantTagMappings,
											 this.guardiantConfiguration.GuardiantFieldTypeMappings,
											 GuardiantTagName.Category3, removeIfMapped: true),
						Category_4 = SafeGetValue(logParams,
											 this.guardiantConfiguration.GuardiantTagMappings,
											 this.guardiantConfiguration.GuardiantFieldTypeMappings,
											 GuardiantTagName.Category4, removeIfMapped: true),
						Category_5 = SafeGetValue(logParams,
											 this.guardiantConfiguration.GuardiantTagMappings,
											 this.guardiantConfiguration.GuardiantFieldTypeMappings,
											 GuardiantTagName.Category5, removeIfMapped: true),
						Environment = SafeGetValue(logParams,
											  this.guardiantConfiguration.GuardiantTagMappings,
											  this.guardiantConfiguration.GuardiantFieldTypeMappings,
											  GuardiantTagName.Environment, removeIfMapped: true),

						Message = SafeGetValue(logParams,
											  this.guardiantConfiguration.GuardiantTagMappings,
											  this.guardiantConfiguration.GuardiantFieldTypeMappings,
											  GuardiantTagName.Message, removeIfMapped: true),

						Severity = SafeGetValue(logParams,
											  this.guardiantConfiguration.GuardiantTagMappings,
											  this.guardiantConfiguration.GuardiantFieldTypeMappings,
											   GuardiantTagName.Severity, "Success", true).Equals("Success", System.StringComparison.OrdinalIgnoreCase) ?
														  LogSeverity.Information :
														  LogSeverity.Error,

						Subsource = this.guardiantConfiguration.GuardiantSubSource,
						Timestamp = DateTime.UtcNow
					},
					MessageID = messageID,
					Source = this.guardiantConfiguration.GuardiantSource
				};

				// A null or empty Message is replaced by a single dot.
				if (string.IsNullOrEmpty(guardiantLogMessage.DcsLog.Message))
				{
					guardiantLogMessage.DcsLog.Message = ".";
				}

				// The keys that survived tag extraction, always including ID, become Fields, with
				// type suffixes added.
				guardiantLogMessage.DcsLog.Fields = this.UpdateSpecialFields(logParams, this.guardiantConfiguration.GuardiantFieldTypeMappings);

				this.serializer.ToJsonString(guardiantLogMessage, new SerializerSettings() { Indented = true });

				// Stored with the GUID string as its document ID, the same key
				// SendGuardiantLogMessagesAsync uses to delete or re-upsert it.
				await this.dataService.UpsertAsync<GuardiantLogMessage>(this.guardiantConfiguration.DataStoreCollectionName, guardiantLogMessage, messageID.ToString());
			}
			catch (Exception ex)
			{
				System.Console.WriteLine($"LogEntry: [{ex.Message}] {ex.Message}");
			}
		}

		/// <summary>
		/// Sets the literal keys LogEventName and Message only if they are blank. They fill a
		/// DCSLog tag only when a tag mapping uses exactly that key name; otherwise they end up in
		/// Fields.
		/// </summary>
		public void Log(string eventName, string message, IDictionary<string, string> logParams)
		{
			logParams = logParams ?? new ConcurrentDictionary<string, string>();
			this.SafeSetValue(logParams, "LogEventName", eventName);
			this.SafeSetValue(logParams, "Message", message);
			this.Log(logParams);
		}

		/// <summary>
		/// Returns the default without touching logParams when the tag is unmapped. Otherwise it
		/// reads the mapped key through the key overload, which may add a type suffix, then removes
		/// that key so it is left out of Fields.
		/// </summary>
		protected string SafeGetValue(IDictionary<string, string> logParams, Dictionary<GuardiantTagName, string> tagMappings, Dictionary<string, GuardiantValueType> fieldTypeMappings, GuardiantTagName tagName, string defaultValue = null, bool removeIfMapped = true)
		{
			if (tagMappings?.Count > 0 && tagMappings.ContainsKey(tagName))
			{
				var returnValue = this.SafeGetValue(logParams, tagMappings[tagName], fieldTypeMappings, defaultValue);
				if (logParams.ContainsKey(tagMappings[tagName]))
				{
					logParams.Remove(tagMappings[tagName]);
				}
				return returnValue;
			}
			return defaultValue;
		}
		/// <summary>
		/// Falls back to defaultValue when the key is absent. It appends b, d or i to non-blank
		/// values whose key is typed Boolean, Decimal (also Number) or Integer, so {Count: 5} with
		/// Count typed Integer gives 5i; String values and blanks are returned unchanged.
		/// </summary>
		protected string SafeGetValue(IDictionary<string, string> logParams, string key, Dictionary<string, GuardiantValueType> fieldTypeMappings, string defaultValue = null)
		{
			string returnValue = logParams?.Count > 0 && logParams.ContainsKey(key) ? logParams[key] : defaultValue;
			if (!string.IsNullOrWhiteSpace(returnValue) && fieldTypeMappings?.Count > 0 && fieldTypeMappings.ContainsKey(key))
			{
				switch (fieldTypeMappings[key])
				{
					case GuardiantValueType.Boolean:
						returnValue += "b";
						break;
					case GuardiantValueType.Decimal:
						returnValue += "d";
						break;
					case GuardiantValueType.Integer:
						returnValue += "i";
						break;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Writes value under the key mapped for tagName, adding the key first if needed. An
		/// existing non-blank value is kept unless shouldOverWrite is true, and nothing happens
		/// when the tag is unmapped.
		/// </summary>
		protected void SafeSetValue(IDictionary<string, string> logParams, IDictionary<GuardiantTagName, string> tagMappings, GuardiantTagName tagName, string value = null, bool shouldOverWrite = false)
		{
			if (tagMappings != null && tagMappings.Count > 0 && tagMappings.ContainsKey(tagName))
			{
				var tagValue = tagMappings[tagName];

				if (logParams == null)
				{
					logParams = new ConcurrentDictionary<string, string>();
				}
				if (!logParams.ContainsKey(tagValue))
				{
					logParams.Add(tagValue, null);
				}
				if (string.IsNullOrWhiteSpace(logParams[tagValue]) || shouldOverWrite)
				{
					logParams[tagValue] = value;
				}
			}
		}
		/// <summary>
		/// Copies every remaining parameter into a new dictionary and appends the type suffix as
		/// SafeGetValue does, but Boolean values are also lower-cased: True becomes trueb, and 2.5
		/// typed Decimal becomes 2.5d. Returns null for null or empty input.
		/// </summary>
		protected Dictionary<string, string> UpdateSpecialFields(IDictionary<string, string> logParams, Dictionary<string, GuardiantValueType> fieldTypeMappings)
		{
			if (logParams == null || logParams.Count == 0)
			{
				return null;
			}
			var dictionary = new Dictionary<string, string>();
			foreach (var logParam in logParams)
			{
				string newValue = logParam.Value;
				if (!string.IsNullOrWhiteSpace(newValue) && fieldTypeMappings?.Count > 0 && fieldTypeMappings.ContainsKey(logParam.Key))
				{
					switch (fieldTypeMappings[logParam.Key])
					{
						case GuardiantValueType.Boolean:
							newValue = newValue.ToLower() + "b";
							break;
						case GuardiantValueType.Decimal:
							newValue = newValue + "d";
							break;
						case GuardiantValueType.Integer:
							newValue = newValue + "i";
							break;
						default:
							break;
					}
				}

				dictionary.Add(logParam.Key, newValue);
			}
			return dictionary;
		}
		/// <summary>
		/// With the default 60-second cadence, events that arrive within 60 seconds of the last
		/// completed pass are dropped, not deferred.
		/// </summary>
		private async void OnSendLogs(object sender)
		{
			if (!this.isSendingLogs && (DateTime.Now - this.lastSentDateTime).TotalSeconds >= (guardiantConfiguration?.SendLogsCadenceInSeconds ?? 60))
			{
				await this.SendGuardiantLogMessagesAsync();
			}
		}

		/// <summary>
		/// Raw-key variant used by Log. It adds the key with a null value when missing, then writes
		/// only if the current value is blank or shouldOverwrite is set; logParams must not be
		/// null.
		/// </summary>
		private void SafeSetValue(IDictionary<string, string> logParams, string key, string value, bool shouldOverwrite = false)
		{
			if (!logParams.ContainsKey(key))
			{
				logParams.Add(key, null);
			}

			if (string.IsNullOrWhiteSpace(logParams[key]) || shouldOverwrite)
			{
				logParams[key] = value;
			}
		}

		/// <summary>
		/// Does nothing while a pass is running, when IsAvailable is false, or when the device is
		/// offline. In those cases lastSentDateTime is left unchanged, so the next event tries
		/// again without waiting for the cadence.
		/// </summary>
		private async Task SendGuardiantLogMessagesAsync()
		{
			if (!this.isSendingLogs && this.IsAvailable() && XamarinUtils.IsOnline())
			{
				try
				{
					this.isSendingLogs = true;
					var guardiantLogMessagesResponse = await this.dataService.GetAllAsync<GuardiantLogMessage>(this.guardiantConfiguration.DataStoreCollectionName);

					if (guardiantLogMessagesResponse.WasSuccessful() && guardiantLogMessagesResponse.Value?.Count > 0)
					{
						var tasks = new List<Task>();

						foreach (var guardiantLogMessage in guardiantLogMessagesResponse.Value)
						{
							// One Task.Run per message, all running concurrently; each sets the
							// SDK client's environment and token from its own message before
							// posting.
							tasks.Add(Task.Run(async () =>
							{
								// If the device went offline after the pass started, the message
								// is skipped and stays queued with SendAttempts unchanged.
								if (XamarinUtils.IsOnline())
								{
									try
									{
										// Counted before posting, so this counts attempts, not
										// failures. It is stored only on the failure path, because
										// a successful post deletes the message.
										guardiantLogMessage.SendAttempts++;

										GuardiantSDKClient.SetEnvironment(guardiantLogMessage.ApiEnvironment);

										GuardiantSDKClient.SetAuthentication(guardiantLogMessage.ApiToken);

										GuardiantSDKClient.PostLogData(guardiantLogMessage.DcsLog, guardiantLogMessage.Source);

										System.Console.WriteLine($"GuardiantService.SendGuardiantLogMessagesAsync: PostLogData for DcsLog invoked in GuardiantSDKClient.  Sent GuardiantLogMessage {guardiantLogMessage.DcsLog.Category_4} for DcsLog: {this.serializer.ToJsonString(guardiantLogMessage.DcsLog)}{System.Environment.NewLine} - Send Attempts: {guardiantLogMessage.SendAttempts} of {this.guardiantConfiguration.SendLogsRetryAttempts}");

										await this.dataService.DeleteAsync(this.guardiantConfiguration.DataStoreCollectionName, guardiantLogMessage.MessageID.ToString());
									}

									catch (System.Exception ex)
									{
										System.Console.WriteLine($"GuardiantService.SendGuardiantLogMessagesAsync Exception: {ex.Message}{System.Environment.NewLine} - DcsLog: {this.serializer.ToJsonString(guardiantLogMessage.DcsLog)}{System.Environment.NewLine} - Send Attempts: {guardiantLogMessage.SendAttempts} of {this.guardiantConfiguration.SendLogsRetryAttempts}");
										var loggableConfiguration = new
										{
											this.guardiantConfiguration.ApiEnvironment,
											this.guardiantConfiguration.DatabaseName,
											this.guardiantConfiguration.DataStoreCollectionName,
											this.guardiantConfiguration.GuardiantSource,
											this.guardiantConfiguration.GuardiantSubSource,
											this.guardiantConfiguration.SendLogEventName,
											this.guardiantConfiguration.SendLogsCadenceInSeconds,
											this.guardiantConfiguration.SendLogsRetryAttempts
										};
										System.Console.WriteLine($"GuardiantService.SendGuardiantLogMessagesAsync GuardiantConfiguration: {this.serializer.ToJsonString(loggableConfiguration)}{System.Environment.NewLine}");

										// With the default limit of 10, the tenth failed attempt
										// raises SendAttempts to 10 and deletes the message, so
										// each message is posted at most 10 times.
										if (guardiantLogMessage.SendAttempts >= this.guardiantConfiguration.SendLogsRetryAttempts)
										{
											await this.dataService.DeleteAsync(this.guardiantConfiguration.DataStoreCollectionName, guardiantLogMessage.MessageID.ToString());

											System.Console.WriteLine($"GuardiantService.SendGuardiantLogMessagesAsync NOTE: Due to too many failed send attempts, removed GuardiantLogMessage with MessageID {guardiantLogMessage.MessageID}{System.Environment.NewLine} - DcsLog: {this.serializer.ToJsonString(guardiantLogMessage.DcsLog)}{System.Environment.NewLine} - Send Attempts: {guardiantLogMessage.SendAttempts}");
										}
										else
										{
											// Re-stores the message so the incremented
											// SendAttempts survives until the next pass.
											await this.dataService.UpsertAsync(this.guardiantConfiguration.DataStoreCollectionName, guardiantLogMessage, guardiantLogMessage.MessageID.ToString());
										}
									}
								}
							}));
						}

						// Waits until every per-message task has finished before the pass is
						// timestamped and the flag cleared.
						await Task.WhenAll(tasks);
					}
					else
					{
						System.Console.WriteLine($"GuardiantService.SendGuardiantLogMessagesAsync: No Guardiant log messages found to send.");
					}

					// Also reached when nothing was found to send, so an empty store still starts
					// a new cadence interval.
					this.lastSentDateTime = DateTime.Now;
				}
				catch (System.Exception ex)
				{
					System.Console.WriteLine($"LogEntry: [{ex.Message}] {ex.Message}");
				}
				finally
				{
					// Cleared in finally so that a failed pass does not block later ones.
					this.isSendingLogs = false;
				}
			}
		}

		#endregion Methods
	}
}
