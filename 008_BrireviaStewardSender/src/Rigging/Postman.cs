using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Enumerations;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;

namespace Brirevia.StewardSender.Rigging
{
    /// <summary>
    /// Posts messages to the steward service. Transport failures and refusals come back as failed
    /// responses, never as exceptions.
    /// </summary>
    public class Postman
    {
        /// <summary>
        /// One client for every send; it takes the proxy from the environment (HTTPS_PROXY).
        /// </summary>
        private static readonly HttpClient HttpClient = new HttpClient();
        private readonly ISerializer serializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="Postman"/> class.
        /// </summary>
        /// <param name="postmanSettings">The shared settings each message is sent with</param>
        /// <param name="serializer">The serializer for the message and the answer</param>
        public Postman(PostmanSettings postmanSettings, ISerializer serializer)
        {
            PostmanSettings = postmanSettings;
            this.serializer = serializer;
        }

        /// <summary>
        /// Gets the settings each message is sent with.
        /// </summary>
        public PostmanSettings PostmanSettings { get; }

        /// <summary>
        /// Posts one message to <see cref="Rigging.PostmanSettings.StewardServiceUrl"/> and returns the service's answer.
        /// </summary>
        /// <param name="messageName">The name of the message</param>
        /// <param name="messageType">The type of the message</param>
        /// <param name="payload">The payload: an object is serialized to JSON, a string is taken as JSON already</param>
        /// <returns>The service's answer; Unauthorized when the token is refused, Failed for any other failure</returns>
        public async Task<IResponse<CareFabricProxyResponse>> SendMessageAsync(string messageName, MessageType messageType, object payload)
        {
            // The request is built before any wait, so it carries the settings as they are now.
            var body = serializer.ToJsonString(new
            {
                MessageName = messageName,
                MessageType = messageType,
                Payload = payload as string ?? serializer.ToJsonString(payload),
                PostmanSettings.InstanceID,
                PostmanSettings.ScopeID,
                PostmanSettings.UserID,
                PostmanSettings.ApplicationName,
                PostmanSettings.ApplicationVersion,
            });
            var request = new HttpRequestMessage(HttpMethod.Post, PostmanSettings.StewardServiceUrl) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", PostmanSettings.AccessToken);

            var throttle = PostmanSettings.Throttle;
            await throttle.WaitAsync().ConfigureAwait(false);
            try
            {
                using (var response = await HttpClient.SendAsync(request).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        var status = response.StatusCode == HttpStatusCode.Unauthorized ? ExecutionStatus.Unauthorized : ExecutionStatus.Failed;
                        return new Response<CareFabricProxyResponse>(status, null, response.ReasonPhrase);
                    }

                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return new Response<CareFabricProxyResponse>(ExecutionStatus.Success, serializer.ToObjectFromJson<CareFabricProxyResponse>(json));
                }
            }
            catch (Exception ex)
            {
                return new Response<CareFabricProxyResponse>(ExecutionStatus.Failed, null, ex.Message);
            }
            finally
            {
                request.Dispose();
                throttle.Release();
            }
        }
    }
}
