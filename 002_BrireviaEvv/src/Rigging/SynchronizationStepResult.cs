using System;

namespace Brirevia.Evv.Rigging
{
	/// <summary>
	/// The result of a synchronization step.
	/// </summary>
	public class SynchronizationStepResult
	{
		public SynchronizationStepResult()
		{
		}

		/// <summary>
		/// The error message may be left out for a step that has none; the empty constructor exists for deserialization.
		/// </summary>
		public SynchronizationStepResult(string name, TimeSpan processTimeSpan, bool wasSuccessful, string errorMessage = null)
		{
			Name = name;
			ProcessTimeSpan = processTimeSpan;
			ErrorMessage = errorMessage;
			WasSuccessful = wasSuccessful;
		}

		public string ErrorMessage { get; set; }
		public string Name { get; set; }
		public TimeSpan ProcessTimeSpan { get; set; }

		/// <summary>
		/// Determines if this step was successful...
		/// </summary>
		public bool WasSuccessful { get; set; }
	}
}
