// Stands in for the steward data service behind Postman (LiveRemoteDataService's proxy URLs
// https://stewardservice.careplatform.example/cf, https://stewardservice-qa.careplatform-dev.example/cf and
// https://stewardservice-dev.careplatform-dev.example/cf): queries are answered from the data folder, the commands
// StartEvvVisit, UndoEvvVisit and DocumentEvvVisits are kept in the state folder and change later answers.
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Rigging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>
    /// Answers steward messages ({"messageName", "payload", ...}) with a CareFabricProxyResponse.
    /// </summary>
    public class StewardService
    {
        private readonly DataFiles data;
        private readonly Func<ServerSettings> settings;
        private readonly IdentityService identity;
        private readonly string stateDirectory;
        private readonly string commandFile;
        private readonly Serializer serializer = new Serializer();
        private readonly object commands = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="StewardService"/> class; this run's commands go to a new
        /// steward-{start time}.jsonl file in the state folder.
        /// </summary>
        /// <param name="data">The data files.</param>
        /// <param name="settings">Reads the settings.</param>
        /// <param name="identity">Checks the bearer tokens.</param>
        /// <param name="stateDirectory">The state folder.</param>
        public StewardService(DataFiles data, Func<ServerSettings> settings, IdentityService identity, string stateDirectory)
        {
            this.data = data;
            this.settings = settings;
            this.identity = identity;
            this.stateDirectory = stateDirectory;
            commandFile = Path.Combine(stateDirectory, $"steward-{DateTime.Now:yyyyMMdd-HHmmss-fff}.jsonl");
        }

        /// <summary>
        /// Gets the ID of the first staff member of staff.json.
        /// </summary>
        /// <returns>The ID, or null.</returns>
        public string FirstStaffMemberID() => data.Read<List<StaffMember>>("staff.json").FirstOrDefault()?.StaffMemberID?.ID;

        /// <summary>
        /// Answers a steward message.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The answer: 401 without a valid bearer token issued by the sign-in service, else 200.</returns>
        public HttpResponseData Handle(HttpRequestData request)
        {
            if (request.Method != "POST" || request.Path != "/cf")
            {
                return HttpResponseData.Text(404, "text/plain", "Not found");
            }

            var staffMemberID = identity.ValidateAccessToken(request.BearerToken);
            if (staffMemberID == null)
            {
                return HttpResponseData.Json(401, "{\"error\":\"The bearer token is missing, unknown or expired.\"}");
            }

            string messageName;
            string payload;
            try
            {
                var envelope = JObject.Parse(request.BodyText);
                messageName = (string)envelope["messageName"];
                payload = (string)envelope["payload"];
            }
            catch (JsonException exception)
            {
                return HttpResponseData.Json(400, new JObject { ["error"] = exception.Message }.ToString(Formatting.None));
            }

            try
            {
                return Answer(messageName, payload, staffMemberID);
            }
            catch (JsonException exception)
            {
                return Reply(messageName, "R", "The payload could not be read: " + exception.Message, null);
            }
        }

        private HttpResponseData Answer(string messageName, string payload, string staffMemberID)
        {
            switch (messageName)
            {
                case "GetStaffMember":
                    var requestedStaffMemberID = Read<GetStaffMemberInputPayload>(payload)?.RequestedStaffMemberID?.ID;
                    return Done(messageName, new GetStaffMemberOutputPayload { SelectedStaffMember = data.Read<List<StaffMember>>("staff.json").FirstOrDefault(s => s.StaffMemberID?.ID == requestedStaffMemberID) });

                case "GetEvvConfiguration":
                    return Done(messageName, new GetEvvConfigurationOutputPayload { SelectedEvvConfiguration = data.Read<EvvConfiguration>("configuration.json") });

                case "SearchClient":
                    var clientIDs = Appointments(Read<SearchClientInputPayload>(payload)?.StaffMemberID?.ID).Select(a => a.Appointment.ClientID?.ID).ToList();
                    return Done(messageName, new SearchClientOutputPayload { SearchResults = data.Read<List<ClientSummary>>("clients.json").Where(c => clientIDs.Contains(c.ClientID?.ID)).ToList() });

                case "ListMobileAppointment":
                    var appointmentQuery = Read<ListMobileAppointmentInputPayload>(payload);
                    return Done(messageName, new ListMobileAppointmentOutputPayload
                    {
                        SelectedMobileAppointments = Appointments(appointmentQuery?.StaffMemberID?.ID)
                            .Select(a => a.Appointment)
                            .Where(a => Overlaps(a.StartDate, a.EndDate, appointmentQuery?.AppointmentDateRange))
                            .ToList(),
                    });

                case "ListEvvValidationCriteria":
                    var appointmentIDs = Read<ListEvvValidationCriteriaInputPayload>(payload)?.AppointmentIDs?.Select(i => i?.ID).ToList() ?? new List<string>();
                    var details = Appointments(null)
                        .Where(a => appointmentIDs.Contains(a.Appointment.AppointmentID.ID))
                        .Select(a => new EvvAppointmentDetails { AppointmentID = a.Appointment.AppointmentID, EvvValidationCriteriaID = new CareFabricID(a.Listing.EvvValidationCriteriaID) })
                        .ToList();
                    return Done(messageName, new ListEvvValidationCriteriaOutputPayload
                    {
                        EvvAppointmentDetails = details,
                        EvvValidationCriterias = data.Read<List<EvvValidationCriteria>>("validation-criteria.json").Where(c => details.Any(d => d.EvvValidationCriteriaID.ID == c.EvvValidationCriteriaID?.ID)).ToList(),
                    });

                case "ListMobileClientTask":
                    var taskClientIDs = Read<ListMobileClientTaskInputPayload>(payload)?.ClientIDs?.Select(i => i?.ID).ToList() ?? new List<string>();
                    return Done(messageName, new ListMobileClientTaskOutputPayload { EvvClientTasks = data.Read<List<EvvClientTaskList>>("client-tasks.json").Where(t => taskClientIDs.Contains(t.ClientID?.ID)).ToList() });

                case "GetClientImage":
                    var imageClientID = Read<GetClientImageInputPayload>(payload)?.RequestedClientID?.ID;
                    return Done(messageName, new GetClientImageOutputPayload { SelectedClientImage = data.Read<List<ClientImage>>("client-images.json").FirstOrDefault(i => i.ClientID?.ID == imageClientID) });

                case "SelectMobileUpcomingSchedule":
                    var scheduleQuery = Read<SelectMobileUpcomingScheduleInputPayload>(payload);
                    return Done(messageName, new SelectMobileUpcomingScheduleOutputPayload
                    {
                        ScheduledItems = data.Read<List<ScheduleListing>>("schedule.json")
                            .Where(s => s.StaffMemberID == scheduleQuery?.StaffMemberID?.ID)
                            .Select(s =>
                            {
                                var start = DateTime.Today.AddDays(s.DayOffset).Add(TimeSpan.Parse(s.StartTime));
                                return new MobileScheduleItem { Title = s.Title, Details = s.Details, StartDate = start.ToSdkUtcString(false), EndDate = start.AddMinutes(s.DurationInMinutes).ToSdkUtcString(false) };
                            })
                            .Where(s => Overlaps(s.StartDate, s.EndDate, scheduleQuery?.ScheduleDateRange))
                            .ToList(),
                    });

                case "StartEvvVisit":
                case "UndoEvvVisit":
                case "DocumentEvvVisits":
                    var visitAppointmentIDs = VisitAppointmentIDs(messageName, payload);
                    var known = Appointments(staffMemberID).Select(a => a.Appointment.AppointmentID.ID).ToList();
                    if (visitAppointmentIDs.Count == 0 || visitAppointmentIDs.Any(id => !known.Contains(id)))
                    {
                        return Reply(messageName, "R", "The visit names no appointment of the signed-in staff member.", null);
                    }

                    lock (commands)
                    {
                        File.AppendAllText(commandFile, serializer.ToJsonString(new StewardCommand { ReceivedAt = DateTimeOffset.Now, StaffMemberID = staffMemberID, MessageName = messageName, Payload = payload }) + Environment.NewLine);
                    }

                    return Reply(messageName, "S", "Recorded.", null);

                default:
                    return Reply(messageName, "R", $"Unknown message '{messageName}'.", null);
            }
        }

        /// <summary>
        /// Places the appointments of data/appointments.json (of one staff member, or all for null) relative to today
        /// and applies the kept commands: a documented visit's appointment is completed with the configuration's
        /// VisitDocumentedStatusCode, a started one not undone gets settings.json's InProgressStatusCode.
        /// </summary>
        private List<(AppointmentListing Listing, MobileAppointment Appointment)> Appointments(string staffMemberID)
        {
            var started = new HashSet<string>();
            var documented = new HashSet<string>();
            lock (commands)
            {
                foreach (var line in Directory.GetFiles(stateDirectory, "steward-*.jsonl").OrderBy(f => f).SelectMany(File.ReadAllLines).Where(l => l.Length > 0))
                {
                    var command = serializer.ToObjectFromJson<StewardCommand>(line);
                    foreach (var id in VisitAppointmentIDs(command.MessageName, command.Payload))
                    {
                        if (command.MessageName == "StartEvvVisit")
                        {
                            started.Add(id);
                        }
                        else if (command.MessageName == "UndoEvvVisit")
                        {
                            started.Remove(id);
                        }
                        else
                        {
                            documented.Add(id);
                        }
                    }
                }
            }

            var configuration = data.Read<EvvConfiguration>("configuration.json");
            var inProgressStatusCode = settings().InProgressStatusCode;
            return data.Read<List<AppointmentListing>>("appointments.json")
                .Where(l => staffMemberID == null || l.StaffMemberID == staffMemberID)
                .Select(listing =>
                {
                    // The date in the IDs keeps a visit documented on one day from completing another day's appointment.
                    var start = DateTime.Today.AddDays(listing.DayOffset).Add(TimeSpan.Parse(listing.StartTime));
                    var appointment = listing.Appointment;
                    appointment.AppointmentID.ID += start.ToString("-yyyyMMdd");
                    if (appointment.MobileAppointmentID != null)
                    {
                        appointment.MobileAppointmentID.ID += start.ToString("-yyyyMMdd");
                    }

                    appointment.StartDate = start.ToSdkUtcString(false);
                    appointment.EndDate = start.AddMinutes(listing.DurationInMinutes).ToSdkUtcString(false);
                    if (documented.Contains(appointment.AppointmentID.ID))
                    {
                        appointment.IsCompleted = true;
                        appointment.StatusCode = configuration.VisitDocumentedStatusCode;
                    }
                    else if (started.Contains(appointment.AppointmentID.ID))
                    {
                        appointment.StatusCode = inProgressStatusCode;
                    }

                    return (listing, appointment);
                })
                .ToList();
        }

        private List<string> VisitAppointmentIDs(string messageName, string payload) => messageName switch
        {
            "StartEvvVisit" => new List<string> { Read<StartEvvVisitInputPayload>(payload)?.EvvVisit?.AppointmentID?.ID }.Where(id => id != null).ToList(),
            "UndoEvvVisit" => new List<string> { Read<UndoEvvVisitInputPayload>(payload)?.EvvVisit?.AppointmentID?.ID }.Where(id => id != null).ToList(),
            _ => Read<DocumentEvvVisitsInputPayload>(payload)?.IncomingEvvVisits?.Select(v => v?.AppointmentID?.ID).ToList() ?? new List<string>(),
        };

        private static bool Overlaps(string startDate, string endDate, DateRange range) =>
            (range?.FromDate.ToDateTimeOffsetFromSdkString() is not { } from || endDate.ToDateTimeOffsetFromSdkString() >= from)
            && (range?.ToDate.ToDateTimeOffsetFromSdkString() is not { } to || startDate.ToDateTimeOffsetFromSdkString() <= to);

        private T Read<T>(string payload) => serializer.ToObjectFromJson<T>(payload);

        private HttpResponseData Done(string messageName, object payload) => Reply(messageName, "S", null, payload);

        private HttpResponseData Reply(string messageName, string status, string message, object payload)
        {
            var answer = new CareFabricProxyResponse { Status = status, Message = message, Payload = payload == null ? null : serializer.ToJsonString(payload) };
            var response = HttpResponseData.Json(200, serializer.ToJsonString(answer));
            response.Note = messageName + " " + status;
            return response;
        }
    }
}
