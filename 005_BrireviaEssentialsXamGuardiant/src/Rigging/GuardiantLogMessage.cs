/*
 * One queued log entry as stored locally: the API environment and token to post with, the DCSLog
 * payload, and a send-attempt counter.
 */
using Guardiant.SDK.DCS2.Core.Models;
using System;

namespace Brirevia.Essentials.Xam.Guardiant.Rigging
{
	public class GuardiantLogMessage
	{
		public APIEnvironment ApiEnvironment { get; set; }
		public string ApiToken { get; set; }
		public DCSLog DcsLog { get; set; }
		public Guid MessageID { get; set; }
		public int SendAttempts { get; set; }
		public string Source { get; set; }
	}
}
