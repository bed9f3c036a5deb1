using System;
using FormsControls.Base;
using Microsoft.AppCenter.Analytics;
using Brirevia.Evv.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brirevia.Evv.Services;
using Brirevia.Evv.Converters;
using Brirevia.Evv.Common;
using Brirevia.Evv.Common.SfPickerTemplates;
using Syncfusion.XForms.Pickers;
using Brirevia.Essentials;
using Xamarin.Essentials;
using SelectionChangedEventArgs = Syncfusion.SfPicker.XForms.SelectionChangedEventArgs;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitClockOutPage : AnimationPage
    {
        #region Fields

        Models.Visit database;
        DateTime? checkDate;

        private Label AppNameLabel;
        private Grid PastEndDateNotificationGrid;
        private Label ClientNameLabel;
        private Label ServiceNameLabel;
        private Syncfusion.XForms.Buttons.SfButton SignatureCaptureButton;
        private Label SignatureCaptureIconLabel;
        private Label ActualVisitStartTimeLabel;
        private Syncfusion.XForms.Buttons.SfButton ActualVisitStartTimeButton;
        private Label ActualVisitEndTimeLabel;
        private Syncfusion.XForms.Buttons.SfButton ActualVisitEndTimeButton;
        private Frame TheLocationMapFrame;
        private Syncfusion.XForms.Buttons.SfButton CompleteButton;
        #endregion
        #region Constructors


        /// <summary>
        /// The visit serves as both the page's working state and its binding context. Edits go
        /// straight into this object.
        /// </summary>
        public VisitClockOutPage(Models.Visit database)
        {
            InitializeComponent();
            this.database = database;
            this.BindingContext = database;
        }
        #endregion

        private void InitializeComponent()
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "AppHeaderBackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);

            Grid mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppBackgroundColor");
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            BoxView headerBoxView = new BoxView();
            headerBoxView.SetDynamicResource(VisualElement.StyleProperty, "AppHeaderStyle");
            Grid.SetRow(headerBoxView, 0);
            mainGrid.Children.Add(headerBoxView);

            Label backIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Solid-900",
                FontSize = 28,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF060",
                VerticalTextAlignment = TextAlignment.Center
            };
            backIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            Syncfusion.XForms.Buttons.SfButton backButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(5, 0, 0, 0),
                AutomationId = "BackButton",
                BackgroundColor = Color.Transparent,
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = backIconLabel
            };
            backButton.Clicked += BackTapped;
            Grid.SetRow(backButton, 0);
            mainGrid.Children.Add(backButton);

            StackLayout headerStack = new StackLayout
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(headerStack, 0);

            Image logoImage = new Image
            {
                Margin = new Thickness(0),
                HeightRequest = 36,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 36
            };
            logoImage.SetDynamicResource(Image.SourceProperty, "AppHeaderLogoImage");
            headerStack.Children.Add(logoImage);

            AppNameLabel = new Label
            {
                FontSize = 20,
                Text = "Clock Out",
                VerticalOptions = LayoutOptions.Center
            };
            AppNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            headerStack.Children.Add(AppNameLabel);
            mainGrid.Children.Add(headerStack);

            // Past end date notification
            PastEndDateNotificationGrid = new Grid
            {
                Padding = new Thickness(10),
                IsVisible = false
            };
            PastEndDateNotificationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
            PastEndDateNotificationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3) });
            PastEndDateNotificationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRow(PastEndDateNotificationGrid, 1);

            Label clockIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Regular-400",
                FontSize = 32,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF017",
                TextColor = Color.FromRgb(219, 163, 65),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(clockIconLabel, 0);
            PastEndDateNotificationGrid.Children.Add(clockIconLabel);

            BoxView notificationLine = new BoxView();
            notificationLine.SetDynamicResource(BoxView.ColorProperty, "AppSecondaryColor");
            Grid.SetColumn(notificationLine, 1);
            PastEndDateNotificationGrid.Children.Add(notificationLine);

            Label notificationLabel = new Label
            {
                Margin = new Thickness(5, 0),
                FontSize = 18,
                Text = "Clock out so the next session can be started.",
                VerticalOptions = LayoutOptions.Center
            };
            notificationLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            notificationLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            Grid.SetColumn(notificationLabel, 2);
            PastEndDateNotificationGrid.Children.Add(notificationLabel);
            mainGrid.Children.Add(PastEndDateNotificationGrid);

            // Client and service
            StackLayout visitInfoStack = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 0
            };
            visitInfoStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppSecondaryColor");
            Grid.SetRow(visitInfoStack, 2);

            ClientNameLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start
            };
            ClientNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ClientNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStack.Children.Add(ClientNameLabel);

            ServiceNameLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start
            };
            ServiceNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
            ServiceNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStack.Children.Add(ServiceNameLabel);
            mainGrid.Children.Add(visitInfoStack);

            SignatureCaptureIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Solid-900",
                FontSize = 30,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF5B7",
                VerticalTextAlignment = TextAlignment.Center
            };
            SignatureCaptureIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            SignatureCaptureButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "SignatureCaptureButton",
                CornerRadius = new Thickness(5),
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = SignatureCaptureIconLabel
            };
            SignatureCaptureButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            SignatureCaptureButton.Clicked += SignatureCaptureTapped;
            Grid.SetRow(SignatureCaptureButton, 2);
            mainGrid.Children.Add(SignatureCaptureButton);

            // Actual visit start time
            Grid startTimeGrid = new Grid
            {
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill
            };
            startTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            startTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            startTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            startTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(startTimeGrid, 3);

            Label startTimeCaptionLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Actual Visit Start Date/Time"
            };
            startTimeCaptionLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
            startTimeCaptionLabel.SetDynamicResource(Label.TextColorProperty, "AppInputControlLabelTextColor");
            Grid.SetRow(startTimeCaptionLabel, 0);
            Grid.SetColumn(startTimeCaptionLabel, 0);
            startTimeGrid.Children.Add(startTimeCaptionLabel);

            ActualVisitStartTimeLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            ActualVisitStartTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ActualVisitStartTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
            Grid.SetRow(ActualVisitStartTimeLabel, 1);
            Grid.SetColumn(ActualVisitStartTimeLabel, 0);
            startTimeGrid.Children.Add(ActualVisitStartTimeLabel);

            Label startTimeIconLabel = new Label
            {
                FontFamily = "MaterialDesignIcons",
                FontSize = 30,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uDB80\uDFEB",
                VerticalTextAlignment = TextAlignment.Center
            };
            startTimeIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            ActualVisitStartTimeButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "ActualVisitStartTimeButton",
                CornerRadius = new Thickness(5),
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = startTimeIconLabel
            };
            ActualVisitStartTimeButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            ActualVisitStartTimeButton.Clicked += ActualVisitStartTimeTapped;
            Grid.SetRow(ActualVisitStartTimeButton, 0);
            Grid.SetRowSpan(ActualVisitStartTimeButton, 2);
            Grid.SetColumn(ActualVisitStartTimeButton, 1);
            startTimeGrid.Children.Add(ActualVisitStartTimeButton);
            mainGrid.Children.Add(startTimeGrid);

            BoxView separatorLine = new BoxView { HeightRequest = 1 };
            separatorLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppLineColor");
            Grid.SetRow(separatorLine, 4);
            mainGrid.Children.Add(separatorLine);

            // Actual visit end time
            Grid endTimeGrid = new Grid
            {
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill
            };
            endTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            endTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            endTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            endTimeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(endTimeGrid, 5);

            Label endTimeCaptionLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                Text = "Actual Visit End Date/Time"
            };
            endTimeCaptionLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackItalicFontFamily");
            endTimeCaptionLabel.SetDynamicResource(Label.TextColorProperty, "AppInputControlLabelTextColor");
            Grid.SetRow(endTimeCaptionLabel, 0);
            Grid.SetColumn(endTimeCaptionLabel, 0);
            endTimeGrid.Children.Add(endTimeCaptionLabel);

            ActualVisitEndTimeLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            ActualVisitEndTimeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldFontFamily");
            ActualVisitEndTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "AppInputControlLabelStyle");
            Grid.SetRow(ActualVisitEndTimeLabel, 1);
            Grid.SetColumn(ActualVisitEndTimeLabel, 0);
            endTimeGrid.Children.Add(ActualVisitEndTimeLabel);

            Label endTimeIconLabel = new Label
            {
                FontFamily = "MaterialDesignIcons",
                FontSize = 30,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uDB80\uDFEB",
                VerticalTextAlignment = TextAlignment.Center
            };
            endTimeIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");

            ActualVisitEndTimeButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "ActualVisitEndTimeButton",
                CornerRadius = new Thickness(5),
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 42,
                Content = endTimeIconLabel
            };
            ActualVisitEndTimeButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            ActualVisitEndTimeButton.Clicked += ActualVisitEndTimeTapped;
            Grid.SetRow(ActualVisitEndTimeButton, 0);
            Grid.SetRowSpan(ActualVisitEndTimeButton, 2);
            Grid.SetColumn(ActualVisitEndTimeButton, 1);
            endTimeGrid.Children.Add(ActualVisitEndTimeButton);
            mainGrid.Children.Add(endTimeGrid);

            // Location map
            TheLocationMapFrame = new Frame
            {
                Margin = new Thickness(5),
                Padding = new Thickness(0)
            };
            TheLocationMapFrame.SetDynamicResource(Frame.BorderColorProperty, "AppTextColor");
            Grid.SetRow(TheLocationMapFrame, 6);
            mainGrid.Children.Add(TheLocationMapFrame);

            CompleteButton = new Syncfusion.XForms.Buttons.SfButton
            {
                Margin = new Thickness(0, 10),
                AutomationId = "CompleteButton",
                HorizontalOptions = LayoutOptions.Center,
                Text = "Complete",
                VerticalOptions = LayoutOptions.Center
            };
            CompleteButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            CompleteButton.Clicked += CompleteVisitTapped;
            Grid.SetRow(CompleteButton, 7);
            mainGrid.Children.Add(CompleteButton);

            Content = mainGrid;
        }

        #region Event Handlers

        void BackTapped(object sender, System.EventArgs e)
        {
            Analytics.TrackEvent("Visit Clock Out Page | Back");
            Back();
        }

        void CompleteVisitTapped(object sender, System.EventArgs e)
        {
            Analytics.TrackEvent("Visit Clock Out Page | Complete Button | Pressed");

            // A visit that is past its end date needs the AllowChangeDateForPastDueVisit
            // permission before it can be completed. Other visits complete right away.
            if (this.database.Status != VisitAlertType.PastEndDate)
            {
                this.CompleteVisit();
            }
            else
            {
                Core.CheckPermission(false, CheckPermissionCallback, PermissionTypes.AllowChangeDateForPastDueVisit, false);
            }
        }
        async void ActualVisitStartTimeTapped(object sender, System.EventArgs e)
        {
            Analytics.TrackEvent("VisitClockOutPage | ActualVisitStartTime");

            // On iOS the page is disabled while the picker dialog is open. The selection handlers
            // enable it again.
            if (Device.RuntimePlatform == Device.iOS)
            {
                View mainLayout = Content;
                mainLayout.IsEnabled = false;
            }

            ShowDatePicker("Actual Visit Start Time", GetActualVisitStartTime(), SetActualVisitStartTime);
        }

        async void ActualVisitEndTimeTapped(object sender, System.EventArgs e)
        {
            Analytics.TrackEvent("VisitClockOutPage | ActualVisitEndTimeTapped");

            if (Device.RuntimePlatform == Device.iOS)
            {
                View mainLayout = Content;
                mainLayout.IsEnabled = false;
            }

            ShowDatePicker("Actual Visit End Time", GetActualVisitEndTime(), SetActualVisitEndTime);
        }

        private void SignatureCaptureTapped(object sender, System.EventArgs e)
        {
            Analytics.TrackEvent("VisitClockOutPage | SignatureCaptureTapped");

            Navigation2.NavigateToSignatureRecordingWithBackButtonEnabled(database.Visit1, Navigation2.SigningLocation.ClockOut);
        }

        /// <summary>
        /// The visit completes only when permission is granted. On a denial nothing happens.
        /// </summary>
        private void CheckPermissionCallback(bool obj)
        {
            if (obj)
            {
                CompleteVisit();
            }
        }
        #endregion

        /// <summary>
        /// A start time is required before the visit can be completed. The end time is not checked
        /// here.
        /// </summary>
        private void CompleteVisit()
        {
            if (database.ActualVisitStartTime == null)
            {
                Core.PopToast("Required fields are missing.");
                return;
            }
            // The OASIS end date is cleared before the visit is queued for sending.
            this.database.ActualOasisEndDate = null;
            // The visit is queued for automatic sending as a one-item list, and then the app
            // returns to the main page.
            TheDaddyEVV.mManager.AutoSendItem(new CouchbaseList<Models.Visit> { this.database.Visit1 });
            GoToMainPage();
        }

        /// <summary>
        /// The warning banner and header title change only for visits past their scheduled end. For
        /// a visit that was never clocked in, the signature button also gets a prompt text and a
        /// different icon.
        /// </summary>
        private void SetupPastEndDateNotification()
        {
            VisitAlertType status = database.Status;
            if (status == VisitAlertType.PastEndDate ||
                       status == VisitAlertType.PastEndDateNoClockIn)
            {
                AppNameLabel.Text = "Outside of Time Range";
                PastEndDateNotificationGrid.IsVisible = true;
                ClientNameLabel.Text = database.IndividualDisplay;
                ServiceNameLabel.Text = database.Facility.FacilityName;
                if (status == VisitAlertType.PastEndDateNoClockIn)
                {
                    SignatureCaptureButton.Text = "This Visit is past the scheduled end date/time. Click here to record signature.";
                    SignatureCaptureIconLabel.Text = "\uF044";
                }

            }
        }

        /// <summary>
        /// Opens a dialog picker preset to the given time. The handler passed in runs on every
        /// selection change, so each pick updates the visit right away.
        /// </summary>
        private void ShowDatePicker(string title, DateTime date, EventHandler<SelectionChangedEventArgs> setDateChange)
        {
            DateTimePicker dateTimePickerView = new DateTimePicker();

            SetSelectedDateTime(dateTimePickerView, date);

            dateTimePickerView.HeaderText = title;
            dateTimePickerView.ShowFooter = true;
            dateTimePickerView.PickerMode = Syncfusion.SfPicker.XForms.PickerMode.Dialog;

            if (Device.RuntimePlatform == Device.Android)
            {
                AccessibilityPermissionsValidation.SetPickerConfiguration(dateTimePickerView);
            }

            dateTimePickerView.SelectionChanged += setDateChange;
            dateTimePickerView.HeaderBackgroundColor = (Color)Application.Current.Resources["AppButtonBackgroundColor"];
            dateTimePickerView.AutomationId = title + " Picker";

            dateTimePickerView.IsOpen = true;
        }

        /// <summary>
        /// The minute column moves in steps of ten, so the preset minute is rounded up to the next
        /// step. For example, 37 becomes 40 and 1 becomes 10. Any minute from 50 to 59 becomes 00
        /// of the next hour, so 9:55 shows as 10:00. A minute of 0 stays at 0 with no hour change.
        /// </summary>
        private void SetSelectedDateTime(DateTimePicker dateTimePickerView, DateTime dateTime)
        {
            dateTimePickerView.SetSelectedItem(dateTimePickerView.Month, dateTime.ToString("MMMM"));
            dateTimePickerView.SetSelectedItem(dateTimePickerView.Day, dateTime.ToString("dd"));
            dateTimePickerView.SetSelectedItem(dateTimePickerView.Year, dateTime.ToString("yyyy"));

            var min = dateTime.Minute;
            var alignMinute = min >= 50 ? 0 : min;
            alignMinute = alignMinute == 0 ? 0 : (int)(Math.Ceiling((decimal)alignMinute / 10)) * 10;
            // This is true only when a nonzero minute wrapped to 00. The hour and AM/PM must then
            // come from the following hour.
            var hasOverflown = (min != 0 && alignMinute == 0);
            var alignedDateTime = hasOverflown ? dateTime.AddHours(1) : dateTime;
            dateTimePickerView.SetSelectedItem(dateTimePickerView.Minute, alignMinute.ToString("00"));
            // AM/PM is taken from the adjusted time, so 11:55 AM correctly shows as 12:00 PM.
            dateTimePickerView.SetAMPM(alignedDateTime);

            // The hour column runs from 1 to 12. Both midnight (0) and noon (12) map to "12", and
            // the AM/PM column tells them apart.
            if (alignedDateTime.Hour == 0 || alignedDateTime.Hour == 12)
            {
                dateTimePickerView.SetSelectedItem(dateTimePickerView.Hour, "12");
            }
            else
            {
                // "%h" is the single-specifier form of the 12-hour format, so it gives "3" rather
                // than "03".
                dateTimePickerView.SetSelectedItem(dateTimePickerView.Hour, alignedDateTime.ToString("%h"));
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                View mainLayout = Content;
                mainLayout.IsEnabled = true;
            }
        }

        private void SetActualVisitStartTime(object sender, SelectionChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // The picker columns are read in the order month, day, year, hour, minute, AM/PM.
                // They are joined into a text of the form "Month dd, yyyy h:mm tt", which is then
                // parsed back into a time. This depends on that column order.
                string dateStr = ((DateTimePicker)sender).GetSelectedItems()[0].Text + " "
                + ((DateTimePicker)sender).GetSelectedItems()[1].Text + ", "
                + ((DateTimePicker)sender).GetSelectedItems()[2].Text + " "
                + ((DateTimePicker)sender).GetSelectedItems()[3].Text + ":"
                + ((DateTimePicker)sender).GetSelectedItems()[4].Text + " "
                + ((DateTimePicker)sender).GetSelectedItems()[5].Text;

                this.database.ActualVisitStartTime = SetupActualVisitTime(dateStr);

                // A start time later than the end time is still stored. The worker only sees a
                // warning.
                if (this.database.ActualVisitEndTime != null && this.database.ActualVisitStartTime != null
                && this.database.ActualVisitStartTime > this.database.ActualVisitEndTime)
                {
                    Core.PopToast(AppMessages.StartTimeMustBeBeforeEndTime);
                }

                // Units are recalculated only when both times are set. The duration in hours comes
                // from the end time minus the start time, and billing units are computed through
                // the agency's service code billing configuration.
                if (this.database.ActualVisitEndTime != null && this.database.ActualVisitStartTime != null)
                {
                    DatetimeMinutesToDecimalConverter datetimeMinutesToDecimalConverter = new DatetimeMinutesToDecimalConverter();
                    double hours = (double)datetimeMinutesToDecimalConverter.Convert(this.database.ActualVisitEndTime.Value - this.database.ActualVisitStartTime, null, null, null);
                    database.ActualUnits = BillingV2Util.CalcUnitsV2CutOff(
                                           TheDaddyEVV.uManager.ActiveAgency.ServiceCodeBillingCategoryConfig,
                                           hours,
                                           database.ServiceCode,
                                           database.ModifierCode1,
                                           database.ModifierCode2,
                                           database.ModifierCode3);
                }
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                View mainLayout = Content;
                mainLayout.IsEnabled = true;
            }
            // Clearing the content first forces the page to be rebuilt from scratch with the new
            // times and units.
            Content = null;
            Content = BuildLayout();
        }

        private void SetActualVisitEndTime(object sender, SelectionChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                string dateStr = ((DateTimePicker)sender).GetSelectedItems()[0].Text + " "
                + ((DateTimePicker)sender).GetSelectedItems()[1].Text + ", "
                + ((DateTimePicker)sender).GetSelectedItems()[2].Text + " "
                + ((DateTimePicker)sender).GetSelectedItems()[3].Text + ":"
                + ((DateTimePicker)sender).GetSelectedItems()[4].Text + " "
                + ((DateTimePicker)sender).GetSelectedItems()[5].Text;

                this.database.ActualVisitEndTime = SetupActualVisitTime(dateStr);

                // An end time earlier than the start time is still stored. The worker only sees a
                // warning.
                if (this.database.ActualVisitStartTime != null && this.database.ActualVisitEndTime != null
                && this.database.ActualVisitEndTime < this.database.ActualVisitStartTime)
                {
                    Core.PopToast(AppMessages.EndTimeCannotBeBeforeStartTime);
                }

                if (this.database.ActualVisitStartTime != null && this.database.ActualVisitEndTime != null)
                {
                    DatetimeMinutesToDecimalConverter datetimeMinutesToDecimalConverter = new DatetimeMinutesToDecimalConverter();
                    double hours = (double)datetimeMinutesToDecimalConverter.Convert(this.database.ActualVisitEndTime.Value - this.database.ActualVisitStartTime, null, null, null);
                    // Raw units are rounded up, so any fraction of a unit bills as a whole unit.
                    // For example, 2.1 becomes 3.
                    database.ActualUnits = (int)(Math.Ceiling(Core.GetRawUnitsFromHours(hours, database.ServiceCode)));
                }
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                View mainLayout = Content;
                mainLayout.IsEnabled = true;
            }
            Content = null;
            Content = BuildLayout();
        }

        private DateTime GetActualVisitStartTime()
        {
            // When no time has been recorded yet, the picker opens at the current time.
            DateTime dateTime = database.ActualVisitStartTime ?? DateTime.Now;
            return dateTime;
        }

        private DateTime GetActualVisitEndTime()
        {
            DateTime dateTime = database.ActualVisitEndTime ?? DateTime.Now;
            return dateTime;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
