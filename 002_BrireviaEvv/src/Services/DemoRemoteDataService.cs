/*
 * Stands in for a remote data service by serving canned demo data. Each method loads an embedded
 * JSON resource, deserializes it with the injected serializer, and wraps the result in a Response.
 * That Response carries Successful, Failed or Exception status, so failures come back as values
 * instead of being thrown. Client images are parsed once in the constructor and then looked up by
 * ID, while every other payload is re-read on each call. Appointment dates are shifted relative to
 * today, task notes are filled with random Lorem text, and the upcoming schedule is built from the
 * appointment list.
 */
using Bogus;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Rigging;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Brirevia.Evv.Services
{
    public class DemoRemoteDataService
    {
        private readonly IAppLogger appLogger;
        private readonly IAppSettings appSettings;
        /// <summary>
        /// Pairs whose Type holds a client ID and whose Value holds the encoded image. They are
        /// parsed once at construction and shared by every later GetClientImageAsync call.
        /// </summary>
        private readonly TypeValuePairGroup clientImages;
        private readonly ISerializer serializer;

        public  DemoRemoteDataService(IAppLogger appLogger, IAppSettings appSettings, ISerializer serializer)
        {
            this.appLogger = appLogger;
            this.appSettings = appSettings;
            this.serializer = serializer;
            // No try block guards this load or the parse below, so a read or deserialization error
            // surfaces from the constructor rather than as a Failed response.
            var json = XamarinUtils.GetEmbeddedResourceFileText(GetType().Assembly, "Brirevia.Evv.Services.DemoData.ClientImages.json");

            clientImages = this.serializer.ToObjectFromJson<TypeValuePairGroup>(json);
        }

        public async Task<IResponse<ClientImage>> GetClientImageAsync(CareFabricID clientID)
        {
            var returnValue = new Response<ClientImage>();
            // Task.Delay(0) returns an already completed task, so this await gives the method its
            // async shape without actually yielding.
            await Task.Delay(0);

            try
            {
                // Takes the first pair whose Type equals the client's ID, so a duplicate entry
                // later in the JSON is never reached. A null Type or null clientID raises an
                // exception here, which the catch reports with Exception status.
                var image = clientImages.TypeValuePairs
                    .FirstOrDefault(w => w.Type.Equals(clientID.ID));

                if (image != null)
                {
                    returnValue.Status = ExecutionStatus.Successful;
                    returnValue.Value = new ClientImage()
                    {
                        ClientID = clientID,
                        EncodedImage = image.Value
                    };

                    return returnValue;
                }

                // An unknown client ID is an ordinary Failed result, not an exception.
                returnValue.Status = ExecutionStatus.Failed;
                returnValue.Message = "Missing client image json data.";
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.Status = ExecutionStatus.Exception;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }

        public async Task<IResponse<EvvConfiguration>> GetEvvConfigurationAsync(CareFabricID staffMemberID)
        {
            var returnValue = new Response<EvvConfiguration>();
            await Task.Delay(0);

            try
            {
                // The resource is read and parsed on every call, so each caller gets a freshly
                // built object.
                var json = XamarinUtils.GetEmbeddedResourceFileText(GetType().Assembly, "Brirevia.Evv.Services.DemoData.GetEvvConfigurationOutputPayload.json");
                var payload = serializer.ToObjectFromJson<GetEvvConfigurationOutputPayload>(json);

                // Only a null payload fails here. If SelectedEvvConfiguration is itself null, the
                // response is still Successful, with a null Value.
                if (payload != null)
                {
                    returnValue.Status = ExecutionStatus.Successful;
                    returnValue.Value = payload.SelectedEvvConfiguration;
                    return returnValue;
                }

                returnValue.Status = ExecutionStatus.Failed;
                returnValue.Message = "Missing json data.";
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.Status = ExecutionStatus.Exception;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }

        public async Task<IResponse<StaffMember>> GetStaffMemberAsync(CareFabricID staffMemberID)
        {
            // Always Successful with no lookup: it echoes the given ID and attaches a fixed
            // placeholder name.
            var returnValue = new Response<StaffMember>()
            {
                Status = ExecutionStatus.Successful,
                Value = new StaffMember()
                {
                    StaffMemberID = staffMemberID,
                    Name = new PersonName()
                    {
                        First = "Test",
                        Last = "User"
                    }
                }
            };

            await Task.Delay(0);
            return returnValue;
        }

        public async Task<IResponse<(List<EvvAppointmentDetails> evvAppointments, List<EvvValidationCriteria> evvCriteria)>> ListEvvValidationCriteriaAsync(List<CareFabricID> appointmentIDs)
        {
            var returnValue = new Response<(List<EvvAppointmentDetails>, List<EvvValidationCriteria>)>();
            await Task.Delay(0);

            try
            {
                var json = XamarinUtils.GetEmbeddedResourceFileText(GetType().Assembly, "Brirevia.Evv.Services.DemoData.ListEvvValidationCriteriaOutputPayload.json");
                var payload = serializer.ToObjectFromJson<ListEvvValidationCriteriaOutputPayload>(json);

                // A null list makes the lifted comparison false, the same as an empty list.
                // Success therefore needs both lists present and non-empty; otherwise control
                // falls through to Failed.
                if (payload?.EvvAppointmentDetails?.Count > 0)
                {
                    if (payload.EvvValidationCriterias?.Count > 0)
                    {
                        returnValue.Status = ExecutionStatus.Successful;
                        returnValue.Value = (payload.EvvAppointmentDetails, payload.EvvValidationCriterias);
                        return returnValue;
                    }
                }

                returnValue.Status = ExecutionStatus.Failed;
                returnValue.Message = "Missing json data.";
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.Status = ExecutionStatus.Exception;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }

        public async Task<IResponse<List<MobileAppointment>>> ListMobileAppointmentsAsync(CareFabricID staffMemberID, DateRange dateRange)
        {
            var returnValue = new Response<List<MobileAppointment>>();
            await Task.Delay(0);

            try
            {
                // Shared by all appointments in this call to generate the random task notes below.
                var faker = new Faker();

                var json = XamarinUtils.GetEmbeddedResourceFileText(GetType().Assembly, "Brirevia.Evv.Services.DemoData.ListMobileAppointmentOutputPayload.json");
                var payload = serializer.ToObjectFromJson<ListMobileAppointmentOutputPayload>(json);

                if (payload?.SelectedMobileAppointments?.Count > 0)
                {
                    // Whole days from 2000-01-01 to today's local date, minus five; Math.Round
                    // absorbs fractional days from the offset conversion. For example, if today
                    // were 2000-01-11, days would be 10 - 5 = 5, and an appointment stored on
                    // 2000-01-01 would move to 2000-01-06.
                    var days = (int)Math.Round((DateTimeOffset.Now.LocalDateTime.Date - new DateTimeOffset(2000, 1, 1, 0, 0, 0, DateTimeOffset.Now.Offset)).TotalDays) - 5;
                    foreach (var appointment in payload.SelectedMobileAppointments)
                    {
                        // The parsed dates are nullable. If either string fails to parse, the
                        // .Value access below throws, and the whole call returns Exception status.
                        var date = appointment.StartDate.ToDateTimeFromSdkString();
                        var endDate = appointment.EndDate.ToDateTimeFromSdkString();

                        date = date.Value.AddDays(days);
                        endDate = endDate.Value.AddDays(days);

                        // These writes change the freshly parsed payload objects. Because the
                        // payload is rebuilt on each call, the shift is applied only once and does
                        // not pile up across calls.
                        appointment.StartDate = date.ToSdkUtcString();
                        appointment.EndDate = endDate.ToSdkUtcString();

                        if (appointment.TaskCodes?.Count > 0)
                        {
                            foreach (var taskCode in appointment.TaskCodes)
                            {
                                var taskNumber = 0;
                                // A code such as "Task3" parses to 3, which produces a Lorem
                                // sentence with 9 as the word count. Codes that are not numeric
                                // after "Task" is removed keep their existing note, and a null
                                // Code throws into the catch.
                                if (int.TryParse(taskCode.Code.Replace("Task", string.Empty), out taskNumber))
                                {
                                    taskCode.Note = faker.Lorem.Sentence(taskNumber * 3);
                                }
                            }
                        }
                    }

                    returnValue.Status = ExecutionStatus.Successful;
                    returnValue.Value = payload.SelectedMobileAppointments;
                    return returnValue;
                }

                returnValue.Status = ExecutionStatus.Failed;
                returnValue.Message = "Missing json data.";
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.Status = ExecutionStatus.Exception;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }

        public async Task<IResponse<List<EvvClientTaskList>>> ListMobileClientTaskAsync(List<CareFabricID> clientIDs)
        {
            var returnValue = new Response<List<EvvClientTaskList>>();
            await Task.Delay(0);

            try
            {
                var faker = new Faker();

                var json = XamarinUtils.GetEmbeddedResourceFileText(GetType().Assembly, "Brirevia.Evv.Services.DemoData.ListMobileClientTaskOutputPayload.json");
                var payload = serializer.ToObjectFromJson<ListMobileClientTaskOutputPayload>(json);
                // Only a null payload fails. A null or empty EvvClientTasks list still returns
                // Successful, with that list as the Value.
                if (payload != null)
                {
                    if (payload.EvvClientTasks?.Count > 0)
                    {
                        foreach (var clientTask in payload.EvvClientTasks)
                        {
                            if (clientTask.TaskCodes?.Count > 0)
                            {
                                foreach (var taskCode in clientTask.TaskCodes)
                                {
                                    var taskNumber = 0;
                                    // Same note rule as for appointments: "Task2" gives a Lorem
                                    // sentence with 6 as the word count, and other codes are left
                                    // as they are.
                                    if (int.TryParse(taskCode.Code.Replace("Task", string.Empty), out taskNumber))
                                    {
                                        taskCode.Note = faker.Lorem.Sentence(taskNumber * 3);
                                    }
                                }
                            }
                        }
                    }

                    returnValue.Status = ExecutionStatus.Successful;
                    returnValue.Value = payload.EvvClientTasks;
                    return returnValue;
                }

                returnValue.Status = ExecutionStatus.Failed;
                returnValue.Message = "Missing json data.";
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.Status = ExecutionStatus.Exception;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }

        public async Task<IResponse<List<ClientSummary>>> SearchClientAsync(CareFabricID staffMemberID)
        {
            var returnValue = new Response<List<ClientSummary>>();
            await Task.Delay(0);

            try
            {
                var json = XamarinUtils.GetEmbeddedResourceFileText(GetType().Assembly, "Brirevia.Evv.Services.DemoData.SearchClientOutputPayload.json");
                var payload = serializer.ToObjectFromJson<SearchClientOutputPayload>(json);
                // Unlike the list checks elsewhere, an empty SearchResults list counts as
                // Successful; only a missing list fails.
                if (payload?.SearchResults != null)
                {
                    returnValue.Status = ExecutionStatus.Successful;
                    returnValue.Value = payload.SearchResults;
                    return returnValue;
                }

                returnValue.Status = ExecutionStatus.Failed;
                returnValue.Message = "Missing json data.";
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.Status = ExecutionStatus.Exception;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }

        public async Task<IResponse<List<MobileScheduleItem>>> SelectMobileUpcomingScheduleAsync(CareFabricID staffMemberID, DateRange dateRange)
        {
            // Reuses the appointment demo data, so the date shifting and note filling above also
            // apply to these schedule items.
            var appointments = await ListMobileAppointmentsAsync(staffMemberID, dateRange);

            if (appointments.WasSuccessful())
            {
                // A successful call with an empty list skips this block and reaches the final
                // return with Successful status but no Value.
                if (appointments.Value?.Count > 0)
                {
                    var faker = new Faker();

                    // Each appointment maps to one schedule item that keeps its dates and service
                    // code display name; the Title comes from Bogus person data.
                    return new Response<List<MobileScheduleItem>>()
                    {
                        Message = appointments.Message,
                        Status = appointments.Status,
                        Value = appointments.Value.Select(s => new MobileScheduleItem
                        {
                            Details = s.ServiceCode?.DisplayName,
                            EndDate = s.EndDate,
                            StartDate = s.StartDate,
                            Title = faker.Person.FullName
                        }).ToList()
                    };
                }
            }

            // Copies the inner status and message, so a Failed or Exception result from the
            // appointment load passes through unchanged, with Value left at its default.
            return new Response<List<MobileScheduleItem>>
            {
                Message = appointments.Message,
                Status = appointments.Status
            };
        }

        public async Task<IResponse<CareFabricProxyResponse>> SubmitMessageAsync(CareFabricMessage message)
        {
            // Always Successful with no Value; the message is accepted but nothing is done with
            // it.
            var returnValue = new Response<CareFabricProxyResponse>()
            {
                Status = ExecutionStatus.Successful
            };

            await Task.Delay(0);

            return returnValue;
        }

        public async Task<IResponse<List<CareFabricEnvironmentSettings>>> ValidateScopeAsync(string scope)
        {
            var returnValue = new Response<List<CareFabricEnvironmentSettings>>();
            await Task.Delay(0);

            try
            {
                // A null, empty or whitespace-only scope is rejected before any comparison.
                if (string.IsNullOrWhiteSpace(scope))
                {
                    returnValue.Status = ExecutionStatus.Failed;
                    returnValue.Message = "Missing scope value.";
                    return returnValue;
                }

                // string.Equals here is an exact, case-sensitive ordinal match, so any other
                // casing or spacing falls through to Failed.
                if (scope.Equals("Brirevia:DEMO"))
                {
                    returnValue.Status = ExecutionStatus.Successful;
                    // A matching scope yields a single settings entry that selects the Demo
                    // environment.
                    returnValue.Value = new List<CareFabricEnvironmentSettings>
                {
                    new CareFabricEnvironmentSettings()
                    {
                        Environment = Essentials.Enumerations.Environment.Demo
                    }
                };

                    return returnValue;
                }

                returnValue.Status = ExecutionStatus.Failed;
                returnValue.Message = "Scope is not a demo scope.";
                return returnValue;
            }
            catch (Exception ex)
            {
                // Any unexpected error is reported through the Response with the exception message
                // instead of being rethrown.
                returnValue.Status = ExecutionStatus.Exception;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }
    }
}
