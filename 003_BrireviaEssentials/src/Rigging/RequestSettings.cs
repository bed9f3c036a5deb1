/*
 * Retry options for a request: a retry count and whether to retry when unsuccessful. The empty
 * constructor leaves them at zero and false.
 */
namespace Brirevia.Essentials.Rigging
{
	public class RequestSettings : Interfaces.IRequestSettings
	{
		public RequestSettings()
		{
		}

		public RequestSettings(int numberOfRetries, bool retryIfUnsuccessful)
		{
			NumberOfRetries = numberOfRetries;
			RetryIfUnsuccessful = retryIfUnsuccessful;
		}

		public int NumberOfRetries { get; set; }

		public bool RetryIfUnsuccessful { get; set; }
	}
}
