/*
 * A key and value pair for logging, tagged with a LogTarget that defaults to All and is fixed at
 * construction.
 */
namespace Brirevia.Essentials.Rigging
{
	public class LogParameter
	{
		public LogParameter(string key, string value, Enumerations.LogTarget logTarget = Enumerations.LogTarget.All)
		{
			Key = key;
			LogTarget = logTarget;
			Value = value;
		}

		public string Key { get; set; }

		public Enumerations.LogTarget LogTarget { get; }

		public string Value { get; set; }
	}
}
