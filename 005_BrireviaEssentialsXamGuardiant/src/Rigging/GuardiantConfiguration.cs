/*
 * Plain settable implementation of IGuardiantConfiguration. The constructor leaves both mapping
 * dictionaries empty, so until they are filled no parameter becomes a DCSLog tag and every key
 * goes to Fields untyped. It defaults the send cadence to 60 seconds and the retry limit to 10
 * attempts.
 */
using Guardiant.SDK.DCS2.Core.Models;
using System.Collections.Generic;

namespace Brirevia.Essentials.Xam.Guardiant.Rigging
{
	using Enumerations;
	using Interfaces;

	public class GuardiantConfiguration : IGuardiantConfiguration
	{
		public GuardiantConfiguration()
		{
			this.GuardiantTagMappings = new Dictionary<GuardiantTagName, string>();
			this.GuardiantFieldTypeMappings = new Dictionary<string, GuardiantValueType>();
			this.SendLogsCadenceInSeconds = 60;
			this.SendLogsRetryAttempts = 10;
		}

		public APIEnvironment ApiEnvironment { get; set; }
		public string ApiToken { get; set; }
		public string DatabaseName { get; set; }
		public string DataStoreCollectionName { get; set; }
		public Dictionary<string, GuardiantValueType> GuardiantFieldTypeMappings { get; set; }
		public string GuardiantSource { get; set; }
		public string GuardiantSubSource { get; set; }
		public Dictionary<GuardiantTagName, string> GuardiantTagMappings { get; set; }
		public string SendLogEventName { get; set; }
		public int SendLogsCadenceInSeconds { get; set; }
		public int SendLogsRetryAttempts { get; set; }
	}
}
