using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;

namespace Brirevia.Evv.Services
{
    /// <summary>
    /// A service for interacting with remote data
    /// </summary>
    public class RemoteDataService : IRemoteDataService
    {
        /* MEMBERS */
        private readonly IAppSettings appSettings;
        /// <summary>
        /// Both back ends are injected up front and the choice between them is made on every call,
        /// so a change to the app mode applies to the next request without rebuilding this service.
        /// </summary>
        private readonly DemoRemoteDataService demoRemoteDataService;
        private readonly LiveRemoteDataService liveRemoteDataService;


        /* CONSTRUCTORS */

        /// <summary>
        /// Prefab constructor for the remote data service
        /// </summary>
        /// <param name="appSettings"></param>
        /// <param name="demoRemoteDataService"></param>
        /// <param name="liveRemoteDataService"></param>
        public RemoteDataService(IAppSettings appSettings, DemoRemoteDataService demoRemoteDataService, LiveRemoteDataService liveRemoteDataService)
        {
            // Setup the service
            this.appSettings = appSettings;
            // The constructor only stores the references; nothing is checked for null here, so a
            // missing dependency only fails when a call reaches it.
            this.demoRemoteDataService = demoRemoteDataService;
            this.liveRemoteDataService = liveRemoteDataService;
        }


        /* PUBLIC METHODS */

        /// <summary>
        /// A method to get the client image from the service layer
        /// </summary>
        /// <param name="clientID">The client ID to use when calling the service</param>
        /// <returns>The initialized ClientImage instance if found, else null</returns>
        public async Task<IResponse<ClientImage>> GetClientImageAsync(CareFabricID clientID)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.GetClientImageAsync(clientID);
            // Any mode other than Demo is routed to the live back end, so live is the default for
            // every method in this class.
            return await liveRemoteDataService.GetClientImageAsync(clientID);
        }

        /// <summary>
        /// A method to get the EVV configuration so the local app can configure itself based on the resulting settings
        /// </summary>
        /// <param name="staffMemberID">The staff member ID is used to make a request in order to satisfy the requirement
        /// there must be parameters required when making a request and all GET routes must return a StaffMember instance</param>
        /// <returns>The initialized EvvConfiguration instance if found, else null</returns>
        public async Task<IResponse<EvvConfiguration>> GetEvvConfigurationAsync(CareFabricID staffMemberID)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.GetEvvConfigurationAsync(staffMemberID);
            // The staff member ID is sent only because the request must carry parameters, not to
            // filter the configuration.
            return await liveRemoteDataService.GetEvvConfigurationAsync(staffMemberID);
        }

        /// <summary>
        /// A method to get a staff member from the service layer
        /// </summary>
        /// <param name="staffMemberID">The <see cref="StaffMember"/>'s unique identifier</param>
        /// <returns>The response with a result of type <see cref="StaffMember"/></returns>
        public async Task<IResponse<StaffMember>> GetStaffMemberAsync(CareFabricID staffMemberID)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.GetStaffMemberAsync(staffMemberID);
            // Each method checks AppMode at call time rather than caching it, so two calls in a
            // row may hit different back ends if the mode changes between them.
            return await liveRemoteDataService.GetStaffMemberAsync(staffMemberID);
        }

        /// <summary>
        /// A method to determine if the app has an active authorization token
        /// </summary>
        public async Task<IResponse> IsAuthorized()
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return new Response(ExecutionStatus.Success);
            // In demo mode no request is made at all and the app is always reported as authorized;
            // only live mode asks the back end about the token.
            return await liveRemoteDataService.IsAuthorized();
        }

        /// <summary>
        /// A method to get a List of applicable EVV appointment validation criteria
        /// </summary>
        /// <param name="appointmentIDs">The List of appointment IDs to use in the request</param>
        /// <returns>A list of applicable EVV appointment validation criteria</returns>
        public async Task<IResponse<(List<EvvAppointmentDetails> evvAppointmentDetails, List<EvvValidationCriteria> evvValidationCriteria)>> ListEvvValidationCriteriaAsync(List<CareFabricID> appointmentIDs)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.ListEvvValidationCriteriaAsync(appointmentIDs);
            // The result pairs appointment details with validation criteria in one tuple, so both
            // lists come from the same back end call in either mode.
            return await liveRemoteDataService.ListEvvValidationCriteriaAsync(appointmentIDs);
        }

        /// <summary>
        /// A method to make a request to the services layer for the data filtered by staffMemberID and dateRange
        /// </summary>
        /// <param name="staffMemberID">The staffMembers CareFabricID ex:CareFabricID(ID: "36394_332")</param>
        /// <param name="dateRange">The range of dates that the data required for request caller</param>
        /// <returns>returns a list of mobile appointments</returns>
        public async Task<IResponse<List<MobileAppointment>>> ListMobileAppointmentsAsync(CareFabricID staffMemberID, DateRange dateRange)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.ListMobileAppointmentsAsync(staffMemberID, dateRange);
            // The date range is passed on unchanged; this class does not check that the start is
            // before the end or that the range is non-empty.
            return await liveRemoteDataService.ListMobileAppointmentsAsync(staffMemberID, dateRange);
        }

        /// <summary>
        /// A method to make a request to the service layer for the data filtered by ClientIDs
        /// </summary>
        /// <param name="clientIDs">The list of ClientIDs to use when calling the service ex: CareFabricID(ID: "36396_834")</param>
        /// <returns>List of EvvClientTask </returns>
        public async Task<IResponse<List<EvvClientTaskList>>> ListMobileClientTaskAsync(List<CareFabricID> clientIDs)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.ListMobileClientTaskAsync(clientIDs);
            // The client ID list is forwarded as given, so handling of a null, empty or duplicate
            // list is left to the chosen back end.
            return await liveRemoteDataService.ListMobileClientTaskAsync(clientIDs);
        }

        /// <summary>
        /// A method to search for clients by staff member ID
        /// </summary>
        /// <param name="staffMemberID">The staff member ID</param>
        /// <returns>A response of list of client summary</returns>
        public async Task<IResponse<List<ClientSummary>>> SearchClientAsync(CareFabricID staffMemberID)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.SearchClientAsync(staffMemberID);
            // The search key is the staff member, so the result covers the clients tied to that
            // staff member rather than a text search.
            return await liveRemoteDataService.SearchClientAsync(staffMemberID);
        }

        /// <summary>
        /// A method to select up and coming schedules for a specific staff member
        /// </summary>
        /// <param name="staffMemberID">The staff member ID</param>
        /// <param name="dateRange">The range of time to query</param>
        /// <returns>A response of list of mobile schedule items</returns>
        public async Task<IResponse<List<MobileScheduleItem>>> SelectMobileUpcomingScheduleAsync(CareFabricID staffMemberID, DateRange dateRange)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.SelectMobileUpcomingScheduleAsync(staffMemberID, dateRange);
            // Upcoming schedule items use the same staff member and date range pair as
            // appointments but come back as a separate list type.
            return await liveRemoteDataService.SelectMobileUpcomingScheduleAsync(staffMemberID, dateRange);
        }

        /// <summary>
        /// A method to submit a message to the remote API
        /// </summary>
        /// <param name="message">The message to submit</param>
        /// <returns>A response of the proxy response</returns>
        public async Task<IResponse<CareFabricProxyResponse>> SubmitMessageAsync(CareFabricMessage message)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.SubmitMessageAsync(message);
            // In demo mode a submitted message goes only to the demo back end, so nothing sent
            // while in demo reaches the live service.
            return await liveRemoteDataService.SubmitMessageAsync(message);
        }

        /// <summary>
        /// A method to validate the consumers scope and retrieve valid environment settings
        /// </summary>
        /// <param name="scope">The scope of the consumer</param>
        /// <returns>A success outcome on success</returns>
        public async Task<IResponse<List<CareFabricEnvironmentSettings>>> ValidateScopeAsync(string scope)
        {
            // Call either live or test server and return the response
            if(appSettings.AppMode == AppMode.Demo) return await demoRemoteDataService.ValidateScopeAsync(scope);
            // Scope validation is also switched by mode, so in demo mode the environment settings
            // come from the demo back end.
            return await liveRemoteDataService.ValidateScopeAsync(scope);
        }
    }
}
