/*
 * Carries the error and error_description fields of an OAuth2 error body; OAuth2Service
 * deserializes non-200 token responses into it to build its failure message.
 */
using Newtonsoft.Json;

namespace Brirevia.Essentials.Xam.Rigging
{
    public class OAuth2Error
    {
        #region Constructor

        public OAuth2Error()
        {
        }

        public OAuth2Error(string error, string errorDescription)
        {
            Error = error;
            ErrorDescription = errorDescription;
        }

        #endregion

        #region Public Properties

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }

        #endregion
    }
}
