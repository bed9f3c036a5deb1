/*
 * Hashes and checks values with BCrypt and returns the outcome in a Response instead of throwing.
 * Settings passed to a call win over those given to the constructor. A non-blank Salt picks the
 * salted path, otherwise a WorkFactor picks the cost-based path, and with neither the call reports
 * BusinessException.
 */
using System;

namespace Brirevia.Essentials.Rigging
{
	public class Hasher : Interfaces.IHasher
	{
		private readonly Interfaces.IHasherSettings hasherSettings;

		public Hasher(Interfaces.IHasherSettings hasherSettings)
		{
			this.hasherSettings = hasherSettings;
		}

		public Interfaces.IResponse<string> Hash(string value, Interfaces.IHasherSettings settings = null)
		{
			Interfaces.IResponse<string> response = new Response<string>();

			// The fallback applies only when the caller passed nothing. A passed settings object
			// with a blank Salt and no WorkFactor gives BusinessException rather than falling back
			// to the constructor settings.
			if (settings == null && hasherSettings != null)
			{
				settings = hasherSettings;
			}

			try
			{
				// Salt is checked first, so settings holding both a salt and a work factor hash
				// with the salt and ignore the work factor.
				if (settings != null && !string.IsNullOrWhiteSpace(settings.Salt))
				{
					response.Value = BCrypt.Net.BCrypt.HashPassword(value, settings.Salt, settings.EnhancedEntropy, BCrypt.Net.HashType.SHA384);
					response.Status = Enumerations.ExecutionStatus.Success;
				}
				else if (settings != null && settings.WorkFactor.HasValue)
				{
					response.Value = BCrypt.Net.BCrypt.HashPassword(value, settings.WorkFactor.Value, settings.EnhancedEntropy);
					response.Status = Enumerations.ExecutionStatus.Success;
				}
				else
				{
					// Value keeps its default, which is null here and false in Verify, so callers
					// must check Status.
					response.Message = "Missing required hasher settings.";
					response.Status = Enumerations.ExecutionStatus.BusinessException;
				}
			}
			catch (Exception ex)
			{
				response.Message = ex.ToFormattedString();
				response.Status = Enumerations.ExecutionStatus.Exception;
			}

			return response;
		}

		public Interfaces.IResponse<bool> Verify(string unhashedValue, string hashedValue, Interfaces.IHasherSettings settings = null)
		{
			Interfaces.IResponse<bool> response = new Response<bool>();

			if (settings == null && hasherSettings != null)
			{
				settings = hasherSettings;
			}

			try
			{
				// Both branches make the same call, so settings only decide whether checking is
				// attempted; a bcrypt hash string carries its own salt and cost.
				if (settings != null && !string.IsNullOrWhiteSpace(settings.Salt))
				{
					response.Value = BCrypt.Net.BCrypt.Verify(unhashedValue, hashedValue, settings.EnhancedEntropy, BCrypt.Net.HashType.SHA384);
					response.Status = Enumerations.ExecutionStatus.Success;
				}
				else if (settings != null && settings.WorkFactor.HasValue)
				{
					response.Value = BCrypt.Net.BCrypt.Verify(unhashedValue, hashedValue, settings.EnhancedEntropy, BCrypt.Net.HashType.SHA384);
					response.Status = Enumerations.ExecutionStatus.Success;
				}
				else
				{
					response.Message = "Missing required hasher settings.";
					response.Status = Enumerations.ExecutionStatus.BusinessException;
				}
			}
			catch (Exception ex)
			{
				response.Message = ex.ToFormattedString();
				response.Status = Enumerations.ExecutionStatus.Exception;
			}

			return response;
		}
	}
}
