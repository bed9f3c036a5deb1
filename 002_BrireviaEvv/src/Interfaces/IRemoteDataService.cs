/*
 * Remote CareFabric calls keyed by CareFabricID for staff, client, appointment, schedule and
 * configuration data, plus message submission and scope validation. Each result is wrapped in an
 * IResponse.
 */
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Interfaces;
using Brirevia.Evv.Rigging;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brirevia.Evv.Interfaces
{
    public interface IRemoteDataService
    {
        Task<IResponse<ClientImage>> GetClientImageAsync(CareFabricID clientID);
        Task<IResponse<EvvConfiguration>> GetEvvConfigurationAsync(CareFabricID staffMemberID);
        Task<IResponse<StaffMember>> GetStaffMemberAsync(CareFabricID staffMemberID);
        /// <summary>
        /// Returns a bare IResponse with no payload, so the outcome is carried only by the response
        /// itself.
        /// </summary>
        Task<IResponse> IsAuthorized();
        /// <summary>
        /// One call yields both appointment details and validation criteria for the given
        /// appointment IDs, as a named tuple.
        /// </summary>
        Task<IResponse<(List<EvvAppointmentDetails> evvAppointmentDetails, List<EvvValidationCriteria> evvValidationCriteria)>> ListEvvValidationCriteriaAsync(List<CareFabricID> appointmentIDs);
        Task<IResponse<List<MobileAppointment>>> ListMobileAppointmentsAsync(CareFabricID staffMemberID, DateRange dateRange);
        Task<IResponse<List<EvvClientTaskList>>> ListMobileClientTaskAsync(List<CareFabricID> clientIDs);
        Task<IResponse<List<ClientSummary>>> SearchClientAsync(CareFabricID staffMemberID);
        Task<IResponse<List<MobileScheduleItem>>> SelectMobileUpcomingScheduleAsync(CareFabricID staffMemberID, DateRange dateRange);
        Task<IResponse<CareFabricProxyResponse>> SubmitMessageAsync(CareFabricMessage message);
        /// <summary>
        /// Takes the scope as plain text and returns environment settings of the same type
        /// IAppSettings holds as its current environment.
        /// </summary>
        Task<IResponse<List<CareFabricEnvironmentSettings>>> ValidateScopeAsync(string scope);
    }
}
