/*
 * Wraps the app's remote calls: typed queries to a care-data steward service, token refresh, and
 * scope validation against a fixed list of environments. Each query method builds an input payload
 * and passes it to SendToStewardServiceAsync, which stamps the shared Postman settings with the
 * current token, scope, staff member and environment URL before sending. On a usable reply, the
 * caller deserializes the JSON payload into an output type and copies Message and Status into a
 * typed response. Otherwise it returns an empty response carrying the proxy's message and status.
 * ValidateScopeAsync bypasses Postman and posts directly over HttpClient to each environment in
 * turn.
 */
namespace Brirevia.Evv.Services
{
    using System;
    using System.Collections.Generic;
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
    using Brirevia.Essentials.Xam.OAuth.Interfaces;
    using Brirevia.Evv.Rigging;
    using static Brirevia.Evv.Rigging.AppInfrastructure;
    using Brirevia.StewardSender.Rigging;
    using Xamarin.Essentials;

    /// <summary>
    /// Service to communicate with remote database.
    /// </summary>
    public class LiveRemoteDataService
    {
        /// <summary>
        /// Used only by SendToStewardServiceAsync, to record exceptions thrown while sending a
        /// message.
        /// </summary>
        private readonly IAppLogger appLogger;
        private readonly Interfaces.IAppSettings appSettings;
        /// <summary>
        /// Source of the access token sent with every message and of the refresh logic used by
        /// IsAuthorized and RefreshAccessTokenIfExpired.
        /// </summary>
        private readonly IOAuthService oAuthService;
        private readonly ISerializer serializer;
        /// <summary>
        /// One Postman instance serves all calls; its settings are rewritten before each send, so
        /// whatever SendToStewardServiceAsync last wrote is what the next message uses.
        /// </summary>
        private readonly Postman postman;

        /// <summary>
        /// Re-entry guard for RefreshAccessTokenIfExpired: while a refresh is in progress, further
        /// calls return immediately without doing anything.
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// ValidateScopeAsync probes these environments in list order: Production, then QA, then
        /// Development. An earlier match changes how errors from later entries are treated, so
        /// reordering changes results.
        /// </summary>
        private readonly List<CareFabricEnvironmentSettings> careFabricEnvironmentSettings = new List<CareFabricEnvironmentSettings>
        {
            new CareFabricEnvironmentSettings()
            {
                CareFabricProxyUrl = "https://stewardservice.careplatform.example/cf",
                Environment = Essentials.Enumerations.Environment.Production,
                ScopeValidationUrl = "https://events.eventsplatform.example/security/scopeValidation",
            },
            new CareFabricEnvironmentSettings()
            {
                CareFabricProxyUrl = "https://stewardservice-qa.careplatform-dev.example/cf",
                Environment = Essentials.Enumerations.Environment.QA,
                ScopeValidationUrl = "https://eventsqa.eventsplatform.example/security/scopeValidation",
            },
            new CareFabricEnvironmentSettings()
            {
                CareFabricProxyUrl = "https://stewardservice-dev.careplatform-dev.example/cf",
                Environment = Essentials.Enumerations.Environment.Development,
                ScopeValidationUrl = "https://eventsdev.careplatform.example/security/scopeValidation",
            },
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveRemoteDataService"/> class.
        /// </summary>
        /// <param name="appLogger">Logger.</param>
        /// <param name="appSettings">Application settings.</param>
        /// <param name="oAuthService">OAuth Service.</param>
        /// <param name="serializer">Serializer.</param>.
        /// <param name="postman">Stewardsender Postman.</param>.
        public LiveRemoteDataService(IAppLogger appLogger, Interfaces.IAppSettings appSettings, IOAuthService oAuthService, ISerializer serializer, Postman postman)
        {
            this.serializer = serializer;
            this.appLogger = appLogger;
            this.appSettings = appSettings;
            this.oAuthService = oAuthService;
            this.postman = postman;

            // The application name and version are set once here. The per-call values (token,
            // scope, user, URL) are set in SendToStewardServiceAsync instead.
            postman.PostmanSettings.ApplicationName = GuardiantConfiguration.GuardiantSubSource;
            postman.PostmanSettings.ApplicationVersion = VersionTracking.CurrentVersion;
        }

        /// <summary>
        /// Checks Authorization.
        /// </summary>
        /// <returns>Response.</returns>
        public async Task<IResponse> IsAuthorized()
        {
            // Only calls the token service when the token has expired, returning the refresh
            // result as is. A valid token yields a plain Successful response with no network call.
            return oAuthService.HasAccessTokenExpired()
                ? await oAuthService.RefreshAccessTokenAsync()
                : new Response(ExecutionStatus.Successful);
        }

        /// <summary>
        /// Get Client Image.
        /// </summary>
        /// <param name="clientID">client ID.</param>
        /// <returns>Client image.</returns>
        public async Task<IResponse<ClientImage>> GetClientImageAsync(CareFabricID clientID)
        {
            // The reply wraps a JSON string in Value.Payload, which is deserialized below into the
            // method's own output type.
            var response = await SendToStewardServiceAsync("GetClientImage", MessageType.Query, new GetClientImageInputPayload { RequestedClientID = clientID });

            // Unlike most queries in this class, this one checks WasSuccessful rather than
            // WasSuccessfulToCareFabric. A success with a blank payload also falls through to the
            // failure branch.
            if (response.WasSuccessful() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                // If deserialization yields null, the result still carries the proxy's success
                // status but has a null Value, so callers must check Value as well as Status.
                var payload = serializer.ToObjectFromJson<GetClientImageOutputPayload>(response.Value.Payload);
                return new Response<ClientImage>
                {
                    Message = response.Message, Status = response.Status, Value = payload?.SelectedClientImage,
                };
            }

            // Value stays null here; the message and status come from GetFullMessage and
            // GetFullStatus on the proxy response.
            return new Response<ClientImage> { Message = response.GetFullMessage(), Status = response.GetFullStatus() };
        }

        /// <summary>
        /// Get EvvSystemConfiguration.
        /// </summary>
        /// <returns>EvvConfiguration.</returns>.
        public async Task<IResponse<EvvConfiguration>> GetEvvConfigurationAsync(CareFabricID staffMemberID)
        {
            // The staff member ID goes in the payload, while the user ID on the envelope is set
            // separately from persisted settings in SendToStewardServiceAsync.
            var response = await SendToStewardServiceAsync("GetEvvConfiguration", MessageType.Query, new GetEvvConfigurationInputPayload { StaffMemberID = staffMemberID });

            // Requires WasSuccessfulToCareFabric and a non-blank payload. A blank payload is
            // reported through the failure branch even if the status was successful.
            if (response.WasSuccessfulToCareFabric() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                var payload = serializer.ToObjectFromJson<GetEvvConfigurationOutputPayload>(response.Value.Payload);
                return new Response<EvvConfiguration>
                {
                    Message = response.Message, Status = response.Status, Value = payload?.SelectedEvvConfiguration,
                };
            }

            return new Response<EvvConfiguration> { Message = response.GetFullMessage(), Status = response.GetFullStatus() };
        }

        /// <summary>
        /// Gets StaffMember's details.
        /// </summary>
        /// <param name="staffMemberID">staffMember ID.</param>
        /// <returns>Staff member.</returns>.
        public async Task<IResponse<StaffMember>> GetStaffMemberAsync(CareFabricID staffMemberID)
        {
            // Same request and unwrap pattern as the other queries; only the message name and
            // payload types differ.
            var response = await SendToStewardServiceAsync("GetStaffMember", MessageType.Query, new GetStaffMemberInputPayload { RequestedStaffMemberID = staffMemberID });

            if (response.WasSuccessfulToCareFabric() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                var payload = serializer.ToObjectFromJson<GetStaffMemberOutputPayload>(response.Value.Payload);
                return new Response<StaffMember>
                {
                    Message = response.Message, Status = response.Status, Value = payload?.SelectedStaffMember,
                };
            }

            return new Response<StaffMember> { Message = response.GetFullMessage(), Status = response.GetFullStatus() };
        }

        /// <summary>
        /// Lists Appointment ValidationCriteria.
        /// </summary>
        /// <param name="appointmentIDs">appointment ids.</param>
        /// <returns>List of EvvAppointmentDetails, and List of EvvValidationCriteria.</returns>.
        public async Task<IResponse<(List<EvvAppointmentDetails> EvvAppointmentDetails, List<EvvValidationCriteria> EvvValidationCriterias)>> ListEvvValidationCriteriaAsync(List<CareFabricID> appointmentIDs)
        {
            // The whole ID list is sent in one message; nothing here splits or checks it, so an
            // empty or null list is passed through unchanged.
            var response = await SendToStewardServiceAsync("ListEvvValidationCriteria", MessageType.Query, new ListEvvValidationCriteriaInputPayload { AppointmentIDs = appointmentIDs });

            if (response.WasSuccessfulToCareFabric() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                var payload = serializer.ToObjectFromJson<ListEvvValidationCriteriaOutputPayload>(response.Value.Payload);

                return new Response<(List<EvvAppointmentDetails> EvvAppointmentDetails, List<EvvValidationCriteria> EvvValidationCriterias)>
                {
                    // Each tuple element can be null on its own, either because the payload failed
                    // to deserialize or because that list was absent from the JSON.
                    Message = response.Message, Status = response.Status, Value = (payload?.EvvAppointmentDetails, payload?.EvvValidationCriterias),
                };
            }

            // On failure both tuple elements stay null, since the tuple's default is a pair of
            // null lists.
            return new Response<(List<EvvAppointmentDetails> EvvAppointmentDetails, List<EvvValidationCriteria> EvvValidationCriterias)>
            {
                Message = response.GetFullMessage(),
                Status = response.GetFullStatus(),
            };
        }

        /// <summary>
        /// Selects Mobile Appointment.
        /// </summary>
        /// <param name="staffMemberID">staff member id.</param>
        /// <param name="dateRange">date range.</param>
        /// <returns>List of MobileAppointment.</returns>.
        public async Task<IResponse<List<MobileAppointment>>> ListMobileAppointmentsAsync(CareFabricID staffMemberID, DateRange dateRange)
        {
            // The message name is singular although the method name is plural; the service is
            // addressed by this string, not by the method name.
            var response = await SendToStewardServiceAsync("ListMobileAppointment", MessageType.Query, new ListMobileAppointmentInputPayload() { AppointmentDateRange = dateRange, StaffMemberID = staffMemberID });

            if (response.WasSuccessfulToCareFabric() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                var payload = serializer.ToObjectFromJson<ListMobileAppointmentOutputPayload>(response.Value.Payload);
                return new Response<List<MobileAppointment>>
                {
                    Message = response.Message, Status = response.Status, Value = payload?.SelectedMobileAppointments,
                };
            }

            return new Response<List<MobileAppointment>> { Message = response.GetFullMessage(), Status = response.GetFullStatus() };
        }

        /// <summary>
        /// Lists Client Tasks.
        /// </summary>
        /// <param name="clientIDs">client ids.</param>
        /// <returns>List of EvvClientTaskList.</returns>.
        public async Task<IResponse<List<EvvClientTaskList>>> ListMobileClientTaskAsync(List<CareFabricID> clientIDs)
        {
            // Sends all client IDs at once and returns one EvvClientTaskList per entry the service
            // returns, not necessarily one per ID.
            var response = await SendToStewardServiceAsync("ListMobileClientTask", MessageType.Query, new ListMobileClientTaskInputPayload() { ClientIDs = clientIDs });

            if (response.WasSuccessfulToCareFabric() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                var payload = serializer.ToObjectFromJson<ListMobileClientTaskOutputPayload>(response.Value.Payload);
                return new Response<List<EvvClientTaskList>>
                {
                    Message = response.Message, Status = response.Status, Value = payload?.EvvClientTasks,
                };
            }

            return new Response<List<EvvClientTaskList>> { Message = response.GetFullMessage(), Status = response.GetFullStatus() };
        }

        /// <summary>
        /// Refreshes AccessToken if it has expired.
        /// </summary>
        public async void RefreshAccessTokenIfExpired()
        {
            // If AppMode.Remote, connected to internet, and OAuth token is expired, attempt to refresh AccessToken
            if (!isBusy)
            {
                // The flag is set before the first await, so a second call arriving during the
                // refresh sees it and skips.
                isBusy = true;
                // The finally block clears the flag even if the refresh throws, so later calls are
                // not locked out.
                try
                {
                    // All four conditions must hold: remote mode, internet access, an expired
                    // access token, and a non-blank refresh token. Any false condition makes the
                    // call a no-op.
                    if (appSettings.AppMode.Equals(AppMode.Remote) && Connectivity.NetworkAccess.Equals(NetworkAccess.Internet) && oAuthService.HasAccessTokenExpired() && !string.IsNullOrWhiteSpace(oAuthService.RefreshToken))
                    {
                        // As an async void method, callers cannot await or observe completion; the
                        // method returns to them at this await.
                        await oAuthService.RefreshAccessTokenAsync();
                        // Persists whatever refresh token the service now holds. A null token is
                        // stored as an empty string, which makes the blank check above skip future
                        // refreshes.
                        appSettings.PersistedSettings.RefreshToken = oAuthService.RefreshToken ?? string.Empty;
                    }
                }
                finally
                {
                    isBusy = false;
                }
            }
        }

        /// <summary>
        /// Searches Clients.
        /// </summary>
        /// <param name="staffMemberID">staff member id.</param>
        /// <returns>List of client search results.</returns>
        public async Task<IResponse<List<ClientSummary>>> SearchClientAsync(CareFabricID staffMemberID)
        {
            // Searches clients for the given staff member; the result list comes from
            // SearchResults in the output payload.
            var response = await SendToStewardServiceAsync("SearchClient", MessageType.Query, new SearchClientInputPayload() { StaffMemberID = staffMemberID });

            if (response.WasSuccessfulToCareFabric() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                var payload = serializer.ToObjectFromJson<SearchClientOutputPayload>(response.Value.Payload);
                return new Response<List<ClientSummary>>
                {
                    Message = response.Message, Status = response.Status, Value = payload?.SearchResults,
                };
            }

            return new Response<List<ClientSummary>> { Message = response.GetFullMessage(), Status = response.GetFullStatus() };
        }

        /// <summary>
        /// Selects Upcoming Schedule.
        /// </summary>
        /// <param name="staffMemberID">staff member id.</param>
        /// <param name="dateRange">date range.</param>
        /// <returns>List of MobileScheduleItem.</returns>.
        public async Task<IResponse<List<MobileScheduleItem>>> SelectMobileUpcomingScheduleAsync(CareFabricID staffMemberID, DateRange dateRange)
        {
            // After this call, IsUpcomingScheduleSupported is set from the reply before any
            // success check. The flag is false only when Value.Status equals "R". A null response
            // or Value sets it to true, including after a caught exception.
            var response = await SendToStewardServiceAsync(
                "SelectMobileUpcomingSchedule",
                MessageType.Query,
                new SelectMobileUpcomingScheduleInputPayload() { ScheduleDateRange = dateRange, StaffMemberID = staffMemberID });

            // Set IsUpcomingScheduleSupported based on response status code from care fabric.
            appSettings.PersistedSettings.IsUpcomingScheduleSupported = response?.Value?.Status != "R";

            // Like GetClientImageAsync, this uses WasSuccessful rather than
            // WasSuccessfulToCareFabric.
            if (response.WasSuccessful() && !string.IsNullOrWhiteSpace(response.Value?.Payload))
            {
                var payload = serializer.ToObjectFromJson<SelectMobileUpcomingScheduleOutputPayload>(response.Value.Payload);
                return new Response<List<MobileScheduleItem>>
                {
                    Message = response.Message, Status = response.Status, Value = payload?.ScheduledItems,
                };
            }

            // Unlike the other queries, the failure branch keeps response.Status instead of
            // calling GetFullStatus; only the message uses the full form.
            return new Response<List<MobileScheduleItem>> { Message = response.GetFullMessage(), Status = response.Status };
        }

        /// <summary>
        /// Submits Care Fabric Message.
        /// </summary>
        /// <param name="message">dynamic message.</param>
        /// <returns>Care Fabric proxy response.</returns>.
        public async Task<IResponse<CareFabricProxyResponse>> SubmitMessageAsync(CareFabricMessage message) =>
            await SendToStewardServiceAsync(message.MessageName, message.MessageType, message.Json);

        /// <summary>
        /// Validates scope.
        /// </summary>
        /// <param name="scope">scope.</param>
        /// <returns>List of Care Fabric Environment Settings.</returns>
        public async Task<IResponse<List<CareFabricEnvironmentSettings>>> ValidateScopeAsync(string scope)
        {
            // The same scope payload is posted to every environment.
            var payload = new ValidateSdkScopeInputPayload() { Scope = scope };
            // Collects the environments that accepted the scope; it is returned even when empty.
            var environments = new List<CareFabricEnvironmentSettings>();

            // Serialized once and reused, since each request gets its own StringContent built from
            // this string.
            var httpContent = serializer.ToJsonString(payload);
            // One handler and client are created per call and disposed when validation ends.
            using (var httpClientHandler = new HttpClientHandler())
            {
                using (var client = new HttpClient(httpClientHandler))
                {
                    // Probes the environments sequentially, so the total time is the sum of the
                    // individual calls.
                    foreach (var careFabricEnvironmentSetting in careFabricEnvironmentSettings)
                    {
                        // Per-environment try: exceptions from one environment do not stop the
                        // loop once an earlier environment has matched.
                        try
                        {
                            var req = new HttpRequestMessage
                            {
                                Method = HttpMethod.Post, RequestUri =
                                    new Uri(careFabricEnvironmentSetting.ScopeValidationUrl),
                                Content = new StringContent(httpContent, Encoding.UTF8, "application/json"),
                            };
                            // The Accept header goes on the client's default headers, which all
                            // requests in this loop share.
                            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            var response = await client.SendAsync(req);
                            // Only a 200 with a non-empty body counts as a match. A 200 with an
                            // empty body is skipped silently, like a 404.
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                var res = await response.Content.ReadAsStringAsync();
                                if (response.IsSuccessStatusCode && !string.IsNullOrEmpty(res))
                                {
                                    // Example: Production returns 200 with a body and is added; QA
                                    // then returns 500, which is ignored because the count is
                                    // already 1; Development returns 404. The result is Success
                                    // with Production only.
                                    environments.Add(careFabricEnvironmentSetting);
                                }
                            }
                            else if (response.StatusCode == HttpStatusCode.NotFound)
                            {
                                // A 404 means the environment does not know the scope, with or
                                // without a body, so it is left out without failing the call.
                            }
                            else if (response.StatusCode != HttpStatusCode.Unauthorized && environments.Count == 0)
                            {
                                // Reached only for statuses other than 200, 404 and 401, and only
                                // before any match. Example: Production returns 500, so the call
                                // fails at once and QA and Development are never tried. A 401 is
                                // skipped without failing.
                                return new Response<List<CareFabricEnvironmentSettings>>()
                                {
                                    Message = $"Error Validating Scope: {response.ReasonPhrase}. HttpStatusCode: {response.StatusCode}",
                                    Status = ExecutionStatus.Failure,
                                };
                            }
                        }
                        catch (Exception exception)
                        {
                            // An exception fails the whole call only if nothing has matched yet;
                            // after a match it is ignored and the loop continues.
                            if (environments.Count == 0)
                            {
                                // The message names the environment that threw, taken from the
                                // settings entry being probed.
                                return new Response<List<CareFabricEnvironmentSettings>>()
                                {
                                    Message = $"Error calling security/scopeValidation in {careFabricEnvironmentSetting.Environment}: {exception.Message}",
                                    Status = ExecutionStatus.Failure,
                                };
                            }
                        }
                    }

                    // Returns Successful even with an empty list, for example when every
                    // environment answers 404 or 401. Callers must check the count.
                    return new Response<List<CareFabricEnvironmentSettings>>() { Status = ExecutionStatus.Successful, Value = environments };
                }
            }
        }

        /// <summary>
        /// Sends a message to the steward service and returns the response.
        /// </summary>
        /// <returns>Response with the response message.</returns>.
        /// <param name="messageName">Message name.</param>.
        /// <param name="messageType">Message type.</param>.
        /// <param name="payload">Message payload.</param>.
        private async Task<IResponse<CareFabricProxyResponse>> SendToStewardServiceAsync(string messageName, MessageType messageType, object payload)
        {
            // The try covers both filling the settings and sending, so any exception from either
            // becomes a Failure response instead of propagating.
            try
            {
                // The token is read fresh on every send, so a refresh done elsewhere takes effect
                // on the next message.
                postman.PostmanSettings.AccessToken = oAuthService.AccessToken;
                // Composed as scope, slash, SDK instance app name, colon, staff member ID. For
                // example, scope "abc" and staff "42" give "abc/<SdkInstanceAppName>:42".
                postman.PostmanSettings.InstanceID = $"{appSettings.PersistedSettings.Scope}/{AppInfrastructure.SdkInstanceAppName}:{appSettings.PersistedSettings.CurrentStaffMemberID}";
                postman.PostmanSettings.ScopeID = appSettings.PersistedSettings.Scope;
                // The target URL comes from the environment currently chosen in app settings, not
                // from this class's own list.
                postman.PostmanSettings.StewardServiceUrl = appSettings.CurrentCareFabricEnvironmentSettings.CareFabricProxyUrl;
                postman.PostmanSettings.UserID = appSettings.PersistedSettings.CurrentStaffMemberID;

                // The proxy response is returned as is; callers decide success and unwrap
                // Value.Payload themselves.
                return await postman.SendMessageAsync(messageName, messageType, payload);
            }
            catch (Exception ex)
            {
                // All parameters go to the data-store target, tagged with the message name so the
                // failing call can be identified.
                appLogger.Log(
                    ex,
                    logParameters: new[]
                    {
                        new LogParameter(ParameterNames.ExceptionCategory, "CareFabric", LogTarget.DataStore),
                        new LogParameter(ParameterNames.LogEventName, "SendToStewardServiceAsync", LogTarget.DataStore),
                        new LogParameter(ParameterNames.Method, $"RemoteDataService.{nameof(SendToStewardServiceAsync)}", LogTarget.DataStore),
                        new LogParameter(ParameterNames.Message, messageName, LogTarget.DataStore),
                    },
                    logTarget: LogTarget.DataStore,
                    appAndDeviceInfoLogTarget: LogTarget.DataStore);

                // Only the exception message is kept; Value stays null, so each caller's payload
                // check sends it to the failure branch.
                return new Response<CareFabricProxyResponse> { Message = ex.Message, Status = ExecutionStatus.Failure };
            }
        }
    }
}
