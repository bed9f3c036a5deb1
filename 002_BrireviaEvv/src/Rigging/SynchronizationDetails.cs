using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brirevia.Evv.Rigging
{
	/// <summary>
	/// Details about a synchronization operation...
	/// </summary>
	public class SynchronizationDetails
	{
		/// <summary>
		/// A collection of steps that indicate the success of the synchronization steps.
		/// </summary>
		public List<SynchronizationStepResult> StepResults;

		/// <summary>
		/// The formatted description with everything in it...
		/// </summary>
		public string Description => GenerateDescription();

		/// <summary>
		/// Run duration is the sum of step durations, not elapsed wall time; no steps gives zero.
		/// </summary>
		public DateTimeOffset RunDate { get; set; }
		public TimeSpan RunDuration => new TimeSpan(StepResults?.Sum(s => s.ProcessTimeSpan.Ticks) ?? 0);
		/// <summary>
		/// Null or empty step lists count as successful.
		/// </summary>
		public bool WasSuccessful => StepResults?.All(a => a.WasSuccessful) != false;

		private string GenerateDescription()
		{
			var sb = new StringBuilder();

			// The hh format is a 12-hour clock with no AM/PM marker.
			sb.AppendLine($"Date/Time : {RunDate:MM/dd/yyyy @ hh:mm:ss}");
			sb.AppendLine($"Duration : {RunDuration.TotalMinutes:F1} minutes");
			sb.AppendLine();

			// A null step list prints an empty count.
			sb.AppendLine($"Steps({StepResults?.Count})");
			sb.AppendLine("======================");

			if (StepResults?.Count > 0)
			{
				foreach (var stepResult in StepResults)
				{
					sb.AppendLine(stepResult.Name ?? "");
					sb.AppendLine($"   Duration : {stepResult.ProcessTimeSpan.TotalSeconds:F1} seconds");
					sb.AppendLine($"   Successful? : {stepResult.WasSuccessful}");

					if (!stepResult.WasSuccessful)
					{
						sb.AppendLine("   Error : " + stepResult.ErrorMessage);
					}

					sb.AppendLine();
				}
			}

			return sb.ToString();
		}
	}
}
