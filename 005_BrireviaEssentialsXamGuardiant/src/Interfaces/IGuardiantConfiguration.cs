/*
 * Settings the log service reads: the API environment and token, the local database and
 * collection, the tag-to-key and key-to-type mappings, the send event name, the send cadence in
 * seconds and the retry limit.
 */
using Guardiant.SDK.DCS2.Core.Models;
using System.Collections.Generic;

namespace Brirevia.Essentials.Xam.Guardiant.Interfaces
{
	using Enumerations;

	public interface IGuardiantConfiguration
	{
		APIEnvironment ApiEnvironment { get; set; }
		string ApiToken { get; set; }
		string DatabaseName { get; set; }
		string DataStoreCollectionName { get; set; }
		Dictionary<string, GuardiantValueType> GuardiantFieldTypeMappings { get; set; }
		string GuardiantSource { get; set; }
		string GuardiantSubSource { get; set; }
		Dictionary<GuardiantTagName, string> GuardiantTagMappings { get; set; }
		string SendLogEventName { get; set; }
		int SendLogsCadenceInSeconds { get; set; }
		int SendLogsRetryAttempts { get; set; }
	}
}
