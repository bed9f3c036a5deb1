/*
 * Contract for storing log entries built from an exception, from an event name and message, or
 * from raw key-value parameters, plus an availability check and a store reset.
 */
using System;
using System.Collections.Generic;

namespace Brirevia.Essentials.Xam.Guardiant.Interfaces
{
	public interface IGuardiantService
	{
		#region Methods
		void DeleteAndRecreateDatabase();

		bool IsAvailable();

		void Log(Exception exception, IDictionary<string, string> properties);

		void Log(string eventName, string message, IDictionary<string, string> properties);

		void Log(IDictionary<string, string> properties);
		#endregion Methods
	}
}
