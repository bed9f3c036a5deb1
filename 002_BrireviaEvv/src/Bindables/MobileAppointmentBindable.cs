using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Syncfusion.XForms.AvatarView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brirevia.Evv.Bindables
{
    /// <summary>
    /// The mobile appointment bindable.
    /// </summary>
    /// <seealso cref="Brirevia.Essentials.Rigging.BindableBase" />
    public class MobileAppointmentBindable : BindableBase
    {
        #region - Class Fields -

        /// <summary>
        /// The application logger
        /// </summary>
        private readonly IAppLogger appLogger;

        /// <summary>
        /// The application settings
        /// </summary>
        private readonly IAppSettings appSettings;

        /// <summary>
        /// The client summary
        /// </summary>
        private ClientSummary clientSummary;

        /// <summary>
        /// The has client image
        /// </summary>
        private bool hasClientImage;

        /// <summary>
        /// The is busy
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// The local data service
        /// </summary>
        private readonly ILocalDataService localDataService;

        /// <summary>
        /// The mobile appointment
        /// </summary>
        private MobileAppointment mobileAppointment;

        /// <summary>
        /// The visit submission details
        /// </summary>
        private VisitSubmissionDetails visitSubmissionDetails;

        #endregion - Class Fields -

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileAppointmentBindable" /> class.
        /// </summary>
        /// <param name="mobileAppointment">The mobile appointment.</param>
        /// <param name="appLogger">The application logger.</param>
        /// <param name="appSettings">The application settings.</param>
        /// <param name="localDataService">The local data service.</param>
        /// <param name="clockInCommand">The clock in command; none where the appointment is not listed.</param>
        public MobileAppointmentBindable(MobileAppointment mobileAppointment, IAppLogger appLogger, IAppSettings appSettings, ILocalDataService localDataService, ICommand clockInCommand = null)
        {
            this.mobileAppointment = mobileAppointment;

            this.appLogger = appLogger;
            this.appSettings = appSettings;
            this.localDataService = localDataService;

            ClockInCommand = clockInCommand;
            // CanExecute is only evaluated when the command is created or when a change is raised
            // for it. Replacing MobileAppointment does not refresh it.
            MapAtAddressCommand = new Command(OnMapAtAddress, canExecute: () => this.mobileAppointment.AtAddress != null);
            CallCellPhoneCommand = new Command(OnCallCellPhone);
            CallHomePhoneCommand = new Command(OnCallHomePhone);
        }

        #region - Properties -

        /// <summary>
        /// Gets the actual end date.
        /// </summary>
        /// <value>The actual end date.</value>
        public string ActualEndDate => VisitSubmissionDetails?.VisitEndDate.HasValue == true ? $"{VisitSubmissionDetails.VisitEndDate.Value:MM/dd/yyyy h:mm tt}" : null;

        /// <summary>
        /// Gets the actual end time.
        /// </summary>
        /// <value>The actual end time.</value>
        public string ActualEndTime => VisitSubmissionDetails?.VisitEndDate.HasValue == true ? $"{VisitSubmissionDetails.VisitEndDate.Value:h:mm tt}" : null;

        /// <summary>
        /// Gets the actual start date.
        /// </summary>
        /// <value>The actual start date.</value>
        public string ActualStartDate => VisitSubmissionDetails?.VisitStartDate.HasValue == true ? $"{VisitSubmissionDetails.VisitStartDate.Value:MM/dd/yyyy h:mm tt}" : null;

        /// <summary>
        /// Gets the actual start time.
        /// </summary>
        /// <value>The actual start time.</value>
        public string ActualStartTime => VisitSubmissionDetails?.VisitStartDate.HasValue == true ? $"{VisitSubmissionDetails.VisitStartDate.Value:h:mm tt}" : null;

        /// <summary>
        /// Gets the actual time range.
        /// </summary>
        /// <value>The actual time range.</value>
        public string ActualTimeRange => ActualStartTime + " - " + ActualEndTime;

        /// <summary>
        /// Gets the additional details.
        /// </summary>
        /// <value>The additional details.</value>
        public List<TypeValuePairGroup> AdditionalDetails => mobileAppointment.AdditionalDetails;

        /// <summary>
        /// Gets the appointment identifier.
        /// </summary>
        /// <value>The appointment identifier.</value>
        public CareFabricID AppointmentID => mobileAppointment.AppointmentID;

        /// <summary>
        /// Gets the appointment status description.
        /// </summary>
        /// <value>The appointment status description.</value>
        public string AppointmentStatusDescription => mobileAppointment.StatusCode?.DisplayName;

        /// <summary>
        /// Gets the appointment time range.
        /// </summary>
        /// <value>The appointment time range.</value>
        public string AppointmentTimeRange => this.StartTimeString + " - " + this.EndTimeString;

        /// <summary>
        /// Gets at address.
        /// </summary>
        /// <value>At address.</value>
        public Address AtAddress => mobileAppointment.AtAddress;

        /// <summary>
        /// Gets the avatar character.
        /// </summary>
        /// <value>The avatar character.</value>
        public AvatarCharacter AvatarCharacter =>
            this.GenderDescription?.Equals("Male", StringComparison.OrdinalIgnoreCase) == true ?
                                                                                             AvatarCharacter.Avatar17 :
                                                                                             this.GenderDescription?.Equals("Female", StringComparison.OrdinalIgnoreCase) == true ?
                                                                                                                                                                                  AvatarCharacter.Avatar20 :
                                                                                                                                                                                  AvatarCharacter.Avatar8;

        /// <summary>
        /// Gets the type of the avatar content.
        /// </summary>
        /// <value>The type of the avatar content.</value>
        public ContentType AvatarContentType => this.HasClientImage ? ContentType.Custom : ContentType.AvatarCharacter;

        /// <summary>
        /// Gets the call cell phone command.
        /// </summary>
        /// <value>The call cell phone command.</value>
        public ICommand CallCellPhoneCommand { get; internal set; }

        /// <summary>
        /// Gets the call home phone command.
        /// </summary>
        /// <value>The call home phone command.</value>
        public ICommand CallHomePhoneCommand { get; internal set; }

        /// <summary>
        /// Gets the cell phone number.
        /// </summary>
        /// <value>The cell phone number.</value>
        public string CellPhoneNumber => this.ClientSummary?.CellPhoneNumber?.FormattedPhoneNumber ?? "Unknown";

        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        /// <value>The client identifier.</value>
        public CareFabricID ClientID => mobileAppointment?.ClientID;

        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        /// <value>The client identifier.</value>
        public string ClientIdentifier => ClientID?.HumanReadableValue ?? ClientID?.ID;

        /// <summary>
        /// Gets the client image source.
        /// </summary>
        /// <value>The client image source.</value>
        public ImageSource ClientImageSource
        {
            // This getter blocks on the data service each time it is read and does not cache the
            // decoded image. As a side effect, it sets HasClientImage through
            // ConvertToImageSource, which in turn raises changes for the avatar properties.
            get
            {
                var result = this.localDataService.GetAsync<ClientImage>(Enumerations.DataSourceType.App, "ClientImages", this.mobileAppointment?.ClientID?.ID).Result;
                if (result.WasSuccessful())
                {
                    // A missing or empty encoded image returns null before ConvertToImageSource
                    // runs, so HasClientImage is not reset in that case.
                    if (!string.IsNullOrEmpty(result.Value?.EncodedImage))
                    {
                        return ConvertToImageSource(result.Value.EncodedImage);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the client.
        /// </summary>
        /// <value>The name of the client.</value>
        public string ClientName => (ClientSummary?.ClientName?.LastFirstMiddle + " " + this.ClientSummary?.ClientName?.Suffix).Trim();

        /// <summary>
        /// Gets the client summary.
        /// </summary>
        /// <value>The client summary.</value>
        public ClientSummary ClientSummary => clientSummary ?? (clientSummary = localDataService.GetAsync<ClientSummary>(DataSourceType.App, "ClientSummaries", mobileAppointment.ClientID.ID).Result?.Value);

        /// <summary>
        /// Gets the clock in command.
        /// </summary>
        /// <value>The clock in command.</value>
        public ICommand ClockInCommand { get; internal set; }

        /// <summary>
        /// Gets the date of birth.
        /// </summary>
        /// <value>The date of birth.</value>
        public DateTime DateOfBirth => ToLocalTime(ClientSummary?.BirthDate);

        /// <summary>
        /// Gets the date of birth string.
        /// </summary>
        /// <value>The date of birth string.</value>
        public string DateOfBirthString => this.DateOfBirth > DateTime.MinValue ? $"{this.DateOfBirth:M/d/yyyy} ({this.DateOfBirth.Age()} yrs)" : null;

        /// <summary>
        /// Gets a value indicating whether [does not have client image].
        /// </summary>
        /// <value><c>true</c> if [does not have client image]; otherwise, <c>false</c>.</value>
        public bool DoesNotHaveClientImage => !this.HasClientImage;

        /// <summary>
        /// Gets the ehr completed status text.
        /// </summary>
        /// <value>The ehr completed status text.</value>
        public string EhrCompletedStatusText { get { return GetEhrCompletedStatusText(); } }

        /// <summary>
        /// Gets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public DateTime EndDate => ToLocalTime(mobileAppointment?.EndDate);

        /// <summary>
        /// Gets the end time string.
        /// </summary>
        /// <value>The end time string.</value>
        public string EndTimeString => this.EndDate > DateTime.MinValue ? $"{this.EndDate:h:mm tt}" : null;

        /// <summary>
        /// Gets the formatted client identifier.
        /// </summary>
        /// <value>The formatted client identifier.</value>
        public string FormattedClientIdentifier => "Client (ID: " + ClientIdentifier + ")";

        /// <summary>
        /// Gets the gender description.
        /// </summary>
        /// <value>The gender description.</value>
        public string GenderDescription => ClientSummary?.GenderDescription;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has client image.
        /// </summary>
        /// <value><c>true</c> if this instance has client image; otherwise, <c>false</c>.</value>
        public bool HasClientImage
        {
            get => hasClientImage;
            set
            {
                // AvatarContentType and DoesNotHaveClientImage are derived from this flag, so they
                // are raised by hand after it changes.
                this.SetProperty(ref hasClientImage, value);
                this.OnPropertyChanged(nameof(DoesNotHaveClientImage));
                this.OnPropertyChanged(nameof(AvatarContentType));
            }
        }

        /// <summary>
        /// Gets the home phone number.
        /// </summary>
        /// <value>The home phone number.</value>
        public string HomePhoneNumber => ClientSummary?.HomePhoneNumber?.FormattedPhoneNumber ?? "unknown";

        /// <summary>
        /// Gets a value indicating whether is call cell phone enabled.
        /// </summary>
        /// <value>True if is call cell phone enabled, false if not.</value>
        public bool IsCallCellPhoneEnabled =>
            !string.IsNullOrWhiteSpace(this.ClientSummary?.CellPhoneNumber?.Number) &&
            !string.IsNullOrWhiteSpace(Regex.Replace(this.ClientSummary.CellPhoneNumber.Number, "[^0-9]+", ""));

        /// <summary>
        /// Gets a value indicating whether is call home phone enabled.
        /// </summary>
        /// <value>True if is call home phone enabled, false if not.</value>
        public bool IsCallHomePhoneEnabled =>
            !string.IsNullOrWhiteSpace(this.ClientSummary?.HomePhoneNumber?.Number) &&
            !string.IsNullOrWhiteSpace(Regex.Replace(this.ClientSummary.HomePhoneNumber.Number, "[^0-9]+", ""));

        /// <summary>
        /// Gets a value indicating whether this instance is completed.
        /// </summary>
        /// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
        public bool IsCompleted => mobileAppointment?.IsCompleted ?? false;

        /// <summary>
        /// Gets a value indicating whether the visit of this appointment is submitted but not yet transmitted.
        /// </summary>
        /// <value><c>true</c> if the submission is pending; otherwise, <c>false</c>.</value>
        public bool IsPendingSubmissions => VisitSubmissionDetails?.TransmittedDate.HasValue == false;

        /// <summary>
        /// Gets a value indicating whether this instance is map at address enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is map at address enabled; otherwise, <c>false</c>.</value>
        public bool IsMapAtAddressEnabled => this.AtAddress != null;

        /// <summary>
        /// Gets a value indicating whether this instance is start button visible.
        /// </summary>
        /// <value><c>true</c> if this instance is start button visible; otherwise, <c>false</c>.</value>
        public bool IsStartBtnVisible => this.Status == MobileAppointmentStatus.InProgress || this.Status == MobileAppointmentStatus.NotStartedLate || this.Status == MobileAppointmentStatus.NotStartedOnTime;

        /// <summary>
        /// Gets the map at address command.
        /// </summary>
        /// <value>The map at address command.</value>
        public ICommand MapAtAddressCommand { get; internal set; }

        /// <summary>
        /// Gets or sets the mobile appointment.
        /// </summary>
        /// <value>The mobile appointment.</value>
        public MobileAppointment MobileAppointment { get => mobileAppointment; set => this.SetProperty(ref mobileAppointment, value); }

        /// <summary>
        /// Gets the service description.
        /// </summary>
        /// <value>The service description.</value>
        public string ServiceDescription => mobileAppointment?.ServiceCode?.DisplayName;

        /// <summary>
        /// Gets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public DateTime StartDate => ToLocalTime(mobileAppointment?.StartDate);

        /// <summary>
        /// Gets the start time string.
        /// </summary>
        /// <value>The start time string.</value>
        public string StartTimeString => this.StartDate > DateTime.MinValue ? $"{this.StartDate:h:mm tt}" : null;

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public MobileAppointmentStatus Status => GetStatus();

        /// <summary>
        /// Gets the status font family.
        /// </summary>
        /// <value>The status font family.</value>
        public string StatusFontFamily => GetStatusFontFamily();

        /// <summary>
        /// Gets the status text.
        /// </summary>
        /// <value>The status text.</value>
        public string StatusText => GetStatusText();

        /// <summary>
        /// Gets the color of the status text.
        /// </summary>
        /// <value>The color of the status text.</value>
        public Color StatusTextColor => GetStatusTextColor();

        /// <summary>
        /// Gets the visit submission details.
        /// </summary>
        /// <value>The visit submission details.</value>
        public VisitSubmissionDetails VisitSubmissionDetails
        {
            get
            {
                // The value is cached after the first match. Later changes in the message store
                // are only picked up through RefreshVisitSubmissionDetailsAsync.
                if (visitSubmissionDetails == null)
                {
                    var result = this.localDataService.GetAllAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details").Result;
                    if (result.WasSuccessful())
                    {
                        if (result.Value?.Count > 0)
                        {
                            // Only the first submission whose AppointmentID equals this
                            // appointment's ID is kept. If there is no match, the field stays null
                            // and the next read of the property runs the whole query again.
                            visitSubmissionDetails = result.Value.FirstOrDefault(f => f.AppointmentID.Equals(this.AppointmentID.ID));
                        }
                    }
                }

                return visitSubmissionDetails;
            }
        }

        /// <summary>
        /// Refreshes the visit submission details asynchronous.
        /// </summary>
        /// <returns>A Task.</returns>
        public async Task RefreshVisitSubmissionDetailsAsync()
        {
            var result = await this.localDataService.GetAllAsync<VisitSubmissionDetails>(DataSourceType.Messages, "Messages.Details");
            if (result.WasSuccessful())
            {
                if (result.Value?.Count > 0)
                {
                    // When the store is empty or the query fails, the cached value is left
                    // unchanged rather than cleared, so a stale submission keeps showing.
                    visitSubmissionDetails = result.Value.FirstOrDefault(f => f.AppointmentID.Equals(this.AppointmentID.ID));
                }
            }
            // These values are computed, so the bound views only update when a change is raised
            // for each one. Without these calls, a new submission would not change the icon, text
            // or colour on screen.
            OnPropertyChanged(nameof(this.Status));
            OnPropertyChanged(nameof(this.StatusFontFamily));
            OnPropertyChanged(nameof(this.StatusText));
            OnPropertyChanged(nameof(this.StatusTextColor));
        }

        #endregion - Properties -

        #region - Methods -

        /// <summary>
        /// Converts to image source.
        /// </summary>
        /// <param name="base64String">The base64 string.</param>
        /// <returns>ImageSource.</returns>
        private ImageSource ConvertToImageSource(string base64String)
        {
            if (string.IsNullOrWhiteSpace(base64String))
            {
                this.HasClientImage = false;
                return null;
            }
            // The flag is set before decoding. If the string is not valid base64, FromBase64String
            // throws and the flag stays true.
            this.HasClientImage = true;
            var imageAsBytes = Convert.FromBase64String(base64String);
            // The factory makes a new MemoryStream over the same bytes each time it is called,
            // because a stream can only be read once per load.
            return ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns>MobileAppointmentStatus.</returns>
        private MobileAppointmentStatus GetStatus()
        {
            if (this.mobileAppointment.IsCompleted)
            {
                return MobileAppointmentStatus.Completed;
            }
            // This reads the backing field, not the VisitSubmissionDetails property, so no lookup
            // happens here. Until the property has been read or RefreshVisitSubmissionDetailsAsync
            // has run, a submitted visit falls through to the in-progress or not-started checks.
            if (this.visitSubmissionDetails != null)
            {
                // A submission with no transmitted date is still waiting to go out. Once
                // TransmittedDate is set, the status is Transmitted.
                if (visitSubmissionDetails.TransmittedDate.HasValue == false)
                {
                    return MobileAppointmentStatus.Submitted;
                }
                return MobileAppointmentStatus.Transmitted;
            }
            // This blocks on the async lookup with .Result, and Status runs this query every time
            // it is read. StatusText, StatusFontFamily and StatusTextColor each read Status again,
            // so a single redraw can repeat this lookup several times.
            if (localDataService.GetAsync<EvvVisit>(DataSourceType.App, "EvvVisits", mobileAppointment.AppointmentID.ID).Result?.Value != null)
            {
                return MobileAppointmentStatus.InProgress;
            }

            // Status is decided in priority order: completed, then a submission record (submitted
            // or transmitted), then a stored EVV visit (in progress), then by time. A visit whose
            // planned start is still now or later counts as on time; once the start has passed
            // with no visit stored, it is late. When the start date fails to parse, StartDate is
            // DateTime.MinValue, so the visit always shows as late.
            if (StartDate >= DateTimeOffset.Now.ToLocalTime())
            {
                return MobileAppointmentStatus.NotStartedOnTime;
            }
            return MobileAppointmentStatus.NotStartedLate;
        }

        /// <summary>
        /// Gets the status font family.
        /// </summary>
        /// <returns>String.</returns>
        private string GetStatusFontFamily()
        {
            string status = "MaterialDesignIcons";

            // Every state uses the same icon font, and the switch leaves the result unchanged.
            switch (this.Status)
            {
                case MobileAppointmentStatus.NotStartedOnTime:
                    status = "MaterialDesignIcons";
                    break;

                case MobileAppointmentStatus.NotStartedLate:
                    status = "MaterialDesignIcons";
                    break;

                case MobileAppointmentStatus.InProgress:
                    status = "MaterialDesignIcons";
                    break;
            }

            return status;
        }

        /// <summary>
        /// Gets the status text.
        /// </summary>
        /// <returns>String.</returns>
        private string GetStatusText()
        {
            // The default glyph covers Completed and Transmitted, which have no case of their own.
            string status = "\udb83\ude1e";

            switch (this.Status)
            {
                case MobileAppointmentStatus.NotStartedOnTime:
                    status = "\udb80\udcf0";
                    break;

                case MobileAppointmentStatus.NotStartedLate:
                    status = "\udb82\ude31";
                    break;

                case MobileAppointmentStatus.InProgress:
                    status = "\udb82\udca7";
                    break;

                case MobileAppointmentStatus.Submitted:
                    status = "\udb84\ude38";
                    break;
            }

            return status;
        }

        /// <summary>
        /// Gets the color of the status text.
        /// </summary>
        /// <returns>Color.</returns>
        private Color GetStatusTextColor()
        {
            // Green is also the colour used for Completed and Transmitted.
            var status = Xamarin.Forms.Color.Green;

            switch (this.Status)
            {
                case MobileAppointmentStatus.NotStartedOnTime:
                    status = Xamarin.Forms.Color.Green;
                    break;

                case MobileAppointmentStatus.NotStartedLate:
                    status = Xamarin.Forms.Color.Red;
                    break;

                case MobileAppointmentStatus.InProgress:
                    status = Xamarin.Forms.Color.MediumBlue;
                    break;

                case MobileAppointmentStatus.Submitted:
                    status = Xamarin.Forms.Color.DarkOrange;
                    break;
            }

            return status;
        }

        /// <summary>
        /// Called when [call cell phone].
        /// </summary>
        private void OnCallCellPhone()
        {
            OnCallPhone(this.CellPhoneNumber);
        }

        /// <summary>
        /// Method for calling the home phone number.
        /// </summary>
        private void OnCallHomePhone()
        {
            OnCallPhone(this.HomePhoneNumber);
        }

        /// <summary>
        /// Called when [call phone].
        /// </summary>
        /// <param name="number">The number.</param>
        private void OnCallPhone(string number)
        {
            // Only digits are passed to the dialer. The "Unknown" fallback text has no digits, so
            // no call is placed.
            var formattedPhoneNumber = Regex.Replace(number, "[^0-9]+", "");

            // isBusy stops a second tap from starting another call or map launch while one is
            // still running. The map and phone commands share this flag.
            if (!isBusy && !string.IsNullOrWhiteSpace(formattedPhoneNumber))
            {
                isBusy = true;

                try
                {
                    PhoneDialer.Open(formattedPhoneNumber);
                    appLogger.Log("InitiatePhoneCall", "Successful", null, null, LogTarget.DiagnosticsAndFile, LogTarget.File, new LogParameter("Method", $"{nameof(MobileAppointmentBindable)}.{nameof(OnCallPhone)}", LogTarget.File));
                }
                catch (Exception ex)
                {
                    // The raw number, not the digits-only string, is logged, so any failure can be
                    // traced back to the stored format.
                    appLogger.Log(new Exception("Exception making phone call: " + number, ex), null, null, LogTarget.All, LogTarget.All,
                                                                                               new LogParameter("ExceptionCategory", "Xamarin", LogTarget.All),
                                                                                               new LogParameter("LogEventName", "InitiatePhoneCall", LogTarget.All),
                                                                                               new LogParameter("Method", $"{nameof(MobileAppointmentBindable)}.{nameof(OnCallPhone)}({number})", LogTarget.All));
                }
                finally
                {
                    isBusy = false;
                }
            }
        }

        /// <summary>
        /// Called when [map at address].
        /// </summary>
        private async void OnMapAtAddress()
        {
            if (!isBusy)
            {
                isBusy = true;
                try
                {
                    // Coordinates take precedence and open driving navigation. Otherwise street,
                    // city, state and zip must all be present; if any of them is missing, nothing
                    // opens and no error is logged.
                    if (this.mobileAppointment.AtAddress?.Latitude != null && this.mobileAppointment.AtAddress?.Longitude != null)
                    {
                        Location location = new Location(latitude: (double)this.mobileAppointment.AtAddress.Latitude.Value, longitude: (double)this.mobileAppointment.AtAddress.Longitude.Value);

                        var options = new MapLaunchOptions { Name = "Appointment Location", NavigationMode = NavigationMode.Driving };
                        await Map.OpenAsync(location, options);
                    }
                    else if (!string.IsNullOrWhiteSpace(this.mobileAppointment.AtAddress?.Street1) &&
                             !string.IsNullOrWhiteSpace(this.mobileAppointment.AtAddress?.City) &&
                             !string.IsNullOrWhiteSpace(this.mobileAppointment.AtAddress?.StateCode) &&
                             !string.IsNullOrWhiteSpace(this.mobileAppointment.AtAddress?.ZipCode))
                    {
                        Placemark location = new Placemark();

                        // A missing country code falls back to the code of the United States.
                        location.CountryCode = string.IsNullOrWhiteSpace(this.mobileAppointment.AtAddress?.CountryCode) ? "US" : this.mobileAppointment.AtAddress?.CountryCode;
                        location.AdminArea = this.mobileAppointment.AtAddress.StateCode;
                        location.Thoroughfare = this.mobileAppointment.AtAddress?.Street1;
                        location.Locality = this.mobileAppointment.AtAddress?.City;
                        location.PostalCode = this.mobileAppointment.AtAddress?.ZipCode;

                        var options = new MapLaunchOptions { Name = "Appointment Location" };
                        await Map.OpenAsync(location, options);
                    }
                }
                catch (Exception ex)
                {
                    appLogger.Log(ex, null, null, LogTarget.All, LogTarget.All,
                                                                                               new LogParameter("ExceptionCategory", "Xamarin", LogTarget.All),
                                                                                               new LogParameter("LogEventName", "DisplayMap", LogTarget.All),
                                                                                               new LogParameter("Method", $"{nameof(MobileAppointmentBindable)}.{nameof(OnMapAtAddress)}", LogTarget.All));
                }
                finally
                {
                    this.isBusy = false;
                }
            }
        }

        /// <summary>
        /// Converts to localtime.
        /// </summary>
        /// <param name="dateString">The date string.</param>
        /// <returns>DateTime.</returns>
        private DateTime ToLocalTime(string dateString)
        {
            // Dates arrive as SDK strings, so they are parsed and then converted to device local
            // time. A null or unparseable string gives DateTime.MinValue, which the string
            // properties treat as "not set".
            return dateString.ToDateTimeOffsetFromSdkString()?.ToLocalTime().DateTime ?? DateTime.MinValue;
        }

        #endregion - Methods -

        /// <summary>
        /// Gets the ehr completed status text.
        /// </summary>
        /// <returns>A string.</returns>
        private string GetEhrCompletedStatusText()
        {
            if (this.IsCompleted)
            {
                return "Designated as Completed in EHR: Yes";
            }
            // A completed appointment returns before the submission lookup, so submission dates
            // are only shown for visits that are not completed.
            if (this.VisitSubmissionDetails == null)
            {
                return "Designated as Completed in EHR: No";
            }

            var submittedDate = VisitSubmissionDetails?.SubmittedDate.HasValue == true ? VisitSubmissionDetails?.SubmittedDate.Value.ToString(@"MM/dd/yyyy h:mm tt") : null;
            var transmittedDate = VisitSubmissionDetails?.TransmittedDate.HasValue == true ? VisitSubmissionDetails?.TransmittedDate.Value.ToString(@"MM/dd/yyyy h:mm tt") : null;

            // Completed appointments have already returned above, so this line always reads "No".
            // A missing date leaves its label empty.
            return "Designated as Completed in EHR: " + (this.IsCompleted ? "Yes" : "No")
                   + System.Environment.NewLine
                   + "Submitted at: " + submittedDate
                   + System.Environment.NewLine
                   + "Transmitted at: " + transmittedDate;
        }
    }
}
