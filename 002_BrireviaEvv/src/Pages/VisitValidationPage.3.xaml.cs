using FormsControls.Base;
using Brirevia.Common.Security.Fingerprint;
using Brirevia.Essentials.CarefabricMobile.Rest.Adapters;
using Brirevia.Essentials.EqueryMobile.Model.Agenda;
using Brirevia.Essentials.EqueryMobile.Model.Patients;
using Brirevia.Essentials.EqueryMobile.Model.Task;
using Brirevia.Essentials.EqueryMobile.Model.Visits;
using Brirevia.Essentials.EqueryMobile.Model.Visits.Validations;
using Brirevia.Essentials.EqueryMobile.View_Models;
using Brirevia.Essentials.Xam.Interfaces.Analytics;
using Brirevia.Evv.Managers;
using Brirevia.Evv.Visuals;
using Brirevia.StewardSender.Essentials.Managers;
using Brirevia.StewardSender.Essentials.Payload;
using Brirevia.StewardSender.Xam.Managers;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brirevia.Evv.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitValidationPage : AnimationPage
    {
        #region Constructor
        public VisitValidationPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Layout
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "AppHeaderBackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppBackgroundColor");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            #region Header
            var headerBoxView = new BoxView();
            headerBoxView.SetDynamicResource(VisualElement.StyleProperty, "AppHeaderStyle");
            Grid.SetRow(headerBoxView, 0);
            rootGrid.Children.Add(headerBoxView);

            var backIconLabel = new Label
            {
                FontFamily = "Font Awesome 5 Free-Solid-900",
                FontSize = 28,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF060",
                VerticalTextAlignment = TextAlignment.Center
            };
            backIconLabel.SetDynamicResource(Label.TextColorProperty, "AppButtonTextColor");
            BackButton = new SfButton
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
            BackButton.Clicked += BackTapped;
            Grid.SetRow(BackButton, 0);
            rootGrid.Children.Add(BackButton);

            var appTitleStackLayout = new StackLayout
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            var appLogoImage = new Image
            {
                Margin = new Thickness(0),
                HeightRequest = 36,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 36
            };
            appLogoImage.SetDynamicResource(Image.SourceProperty, "AppHeaderLogoImage");
            appTitleStackLayout.Children.Add(appLogoImage);
            AppNameLabel = new Label
            {
                FontSize = 20,
                Text = "Validate",
                VerticalOptions = LayoutOptions.Center
            };
            AppNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            appTitleStackLayout.Children.Add(AppNameLabel);
            Grid.SetRow(appTitleStackLayout, 0);
            rootGrid.Children.Add(appTitleStackLayout);
            #endregion

            #region Visit Info
            var visitInfoStackLayout = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 0
            };
            visitInfoStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppSecondaryColor");
            ClientNameLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start
            };
            ClientNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            ClientNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStackLayout.Children.Add(ClientNameLabel);
            ServiceNameLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start
            };
            ServiceNameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBoldItalicFontFamily");
            ServiceNameLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStackLayout.Children.Add(ServiceNameLabel);
            AppointmentTimeRangeLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start
            };
            AppointmentTimeRangeLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackFontFamily");
            AppointmentTimeRangeLabel.SetDynamicResource(Label.TextColorProperty, "AppHeaderTextColor");
            visitInfoStackLayout.Children.Add(AppointmentTimeRangeLabel);
            Grid.SetRow(visitInfoStackLayout, 1);
            rootGrid.Children.Add(visitInfoStackLayout);
            #endregion

            #region Validations
            NoValidationsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "No validations to perform...",
                VerticalOptions = LayoutOptions.Center
            };
            NoValidationsLabel.SetDynamicResource(Label.FontFamilyProperty, "AppBlackBoldFontFamily");
            Grid.SetRow(NoValidationsLabel, 2);
            rootGrid.Children.Add(NoValidationsLabel);

            var validationsStackLayout = new StackLayout();
            ClockInCard = new ValidationCriteriaCard
            {
                Title = "Clock-In",
                IsVisible = false
            };
            validationsStackLayout.Children.Add(ClockInCard);
            ClockOutCard = new ValidationCriteriaCard
            {
                Title = "Clock-Out",
                IsVisible = false
            };
            validationsStackLayout.Children.Add(ClockOutCard);

            MissedOrLateCardTitleStackLayout = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = true,
                Spacing = 1
            };
            MissedOrLateCardTitleStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            MissedOrLateCardTitleLabel = new Label { Text = "Missed Appointment" };
            MissedOrLateCardTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "ValidationRuleTitleStyle");
            MissedOrLateCardTitleStackLayout.Children.Add(MissedOrLateCardTitleLabel);
            validationsStackLayout.Children.Add(MissedOrLateCardTitleStackLayout);
            MissedOrLateCard = new ValidationCriteriaRuleCard
            {
                InstructionDescription = "Please provide a reason and action."
            };
            validationsStackLayout.Children.Add(MissedOrLateCard);

            var patientSignatureTitleStackLayout = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 1
            };
            patientSignatureTitleStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            PatientSignatureCardTitleLabel = new Label
            {
                IsVisible = false,
                Text = "Patient Signature"
            };
            PatientSignatureCardTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "ValidationRuleTitleStyle");
            patientSignatureTitleStackLayout.Children.Add(PatientSignatureCardTitleLabel);
            validationsStackLayout.Children.Add(patientSignatureTitleStackLayout);
            PatientSignatureCard = new ValidationCriteriaRuleCard { IsVisible = false };
            validationsStackLayout.Children.Add(PatientSignatureCard);

            var tasksTitleStackLayout = new StackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 1
            };
            tasksTitleStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            TasksTitleLabel = new Label
            {
                IsVisible = false,
                Text = "Task(s)"
            };
            TasksTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "ValidationRuleTitleStyle");
            tasksTitleStackLayout.Children.Add(TasksTitleLabel);
            validationsStackLayout.Children.Add(tasksTitleStackLayout);
            TasksStackLayout = new StackLayout
            {
                IsVisible = false,
                Spacing = 1
            };
            TasksStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppUnderlayColor");
            validationsStackLayout.Children.Add(TasksStackLayout);

            ValidationsScrollView = new ScrollView
            {
                AutomationId = "ValidationsScrollView",
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IsVisible = false,
                Content = validationsStackLayout
            };
            Grid.SetRow(ValidationsScrollView, 2);
            rootGrid.Children.Add(ValidationsScrollView);
            #endregion

            #region Footer
            var separatorBoxView = new BoxView { HeightRequest = 1 };
            separatorBoxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppLineColor");
            Grid.SetRow(separatorBoxView, 3);
            rootGrid.Children.Add(separatorBoxView);

            var submitStackLayout = new StackLayout { Margin = new Thickness(5, 15, 5, 5) };
            SubmitVisitButton = new SfButton
            {
                AutomationId = "SubmitVisitButton",
                HorizontalOptions = LayoutOptions.Center,
                Text = "Submit"
            };
            SubmitVisitButton.Clicked += SubmitVisitTapped;
            SubmitVisitButton.SetDynamicResource(VisualElement.StyleProperty, "AppButtonStyle");
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter
            {
                Property = VisualElement.StyleProperty,
                Value = new Xamarin.Forms.Internals.DynamicResource("AppButtonStyle")
            });
            commonStates.States.Add(normalState);
            var disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter
            {
                Property = VisualElement.StyleProperty,
                Value = new Xamarin.Forms.Internals.DynamicResource("AppButtonDisabledStyle")
            });
            commonStates.States.Add(disabledState);
            VisualStateManager.GetVisualStateGroups(SubmitVisitButton).Add(commonStates);
            submitStackLayout.Children.Add(SubmitVisitButton);

            SubmitVisitBusyIndicator = new SfBusyIndicator
            {
                Margin = new Thickness(0, -10, 0, 0),
                AnimationType = AnimationTypes.Ball,
                HeightRequest = 70,
                HorizontalOptions = LayoutOptions.Center,
                IsBusy = false,
                VerticalOptions = LayoutOptions.Center,
                ViewBoxHeight = 65,
                ViewBoxWidth = 65,
                WidthRequest = 70
            };
            SubmitVisitBusyIndicator.SetDynamicResource(SfBusyIndicator.TextColorProperty, "AppLoadingAnimationColor");
            submitStackLayout.Children.Add(SubmitVisitBusyIndicator);
            Grid.SetRow(submitStackLayout, 4);
            rootGrid.Children.Add(submitStackLayout);
            #endregion

            Content = rootGrid;
        }
        #endregion

        #region Additional Methods
        protected override async Task OnAppearingAnimation()
        {
            await base.OnAppearingAnimation();
            SubmitVisitButton.IsEnabled = true;
            // With none of clock-in, clock-out or a performed task present, the page only shows
            // the empty-state label.
            if (ViewModel.ClockIn != null || ViewModel.ClockOut != null ||
                ViewModel.TaskPerformed != null)
            {
                try
                {
                    if (ViewModel.ClockIn != null)
                    {
                        if (ViewModel.ClockInHasAllValidationsApproved)
                        {
                            ClockInCard.ValidationInstructionsLabel.Text = ViewModel.ClockInHasAllValidationsApproved ? "All of the criteria below have been met. You may move along to the next step." : string.Empty;
                            ClockInCard.IsTankStackLayoutVisible = true;
                            ClockInCard.TankWidth = ClockInCard.TankMaxWidth;
                        }
                        else
                        {
                            ClockInCard.StartProgressTracker(ViewModel.ClockIn);
                        }
                    }
                    else if (ViewModel.ClockOut != null)
                    {
                        if (ViewModel.ClockOutHasAllValidationsApproved)
                        {
                            ClockOutCard.ValidationInstructionsLabel.Text = ViewModel.ClockOutHasAllValidationsApproved ? "All of the criteria below have been met. You may move along to the next step." : string.Empty;
                            ClockOutCard.IsTankStackLayoutVisible = true;
                            // The width comes from ClockInCard's TankMaxWidth, so both cards fill
                            // to the same width.
                            ClockOutCard.TankWidth = ClockInCard.TankMaxWidth;
                        }
                        else
                        {
                            ClockOutCard.StartProgressTracker(ViewModel.ClockOut);
                        }
                    }
                    if (ViewModel.TaskPerformed != null)
                    {
                        foreach (var child in TasksStackLayout.Children)
                        {
                            if (child is ValidationCriteriaCard card)
                            {
                                await card.RefreshCardAsync();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Service.AnalyticsService.TrackException(ex);
                    Logger.Error(ex.ToString());
                }
                finally
                {
                    // Submit readiness is re-evaluated even when a refresh above threw. A failed
                    // refresh is only logged, so the page stays usable.
                    SubmitVisitButton.IsEnabled = IsVisitReadyToBeSubmitted();
                }
            }
            else
            {
                ValidationsScrollView.IsVisible = false;
                NoValidationsLabel.IsVisible = true;
            }
        }
        /// <summary>
        /// Decides whether Submit can be enabled, and restarts the tracker of the first check still
        /// pending. It always returns false when there is no clock-in, whatever the clock-out or
        /// task state.
        /// </summary>
        private bool IsVisitReadyToBeSubmitted()
        {
            var isVisitReadyToBeSubmitted = false;
            if (ViewModel.ClockIn != null)
            {
                if (!ViewModel.ClockInHasAllValidationsApproved)
                {
                    ClockInCard.RerunLabel.IsEnabled = true;
                }
                if (ViewModel.ClockOut != null)
                {
                    if (!ViewModel.ClockInHasAllValidationsApproved)
                    {
                        isVisitReadyToBeSubmitted = false;
                        ClockInCard.StartProgressTracker(ViewModel.ClockIn);
                    }
                    else if (!ViewModel.ClockOutHasAllValidationsApproved)
                    {
                        isVisitReadyToBeSubmitted = false;
                        ClockOutCard.StartProgressTracker(ViewModel.ClockOut);
                    }
                    else
                    {
                        isVisitReadyToBeSubmitted = true;
                    }
                }
                else if (ViewModel.TaskPerformed != null)
                {
                    if (!ViewModel.ClockInHasAllValidationsApproved)
                    {
                        isVisitReadyToBeSubmitted = false;
                        ClockInCard.StartProgressTracker(ViewModel.ClockIn);
                    }
                    else if (HaveAllTasksBeenSuccessfullyPerformed())
                    {
                        isVisitReadyToBeSubmitted = true;
                    }
                    else
                    {
                        isVisitReadyToBeSubmitted = false;
                        // Task cards are expected to pass in order, so the next card to track is
                        // the one after the leading run of passed cards. For example, if 2 cards
                        // passed in a row, card 3 is started. This assumes
                        // GetValidationCriteriaCard treats the number as a 1-based position.
                        var valCardInd = HowManyTaskValidationCardsHaveBeenSuccessfullyPerformed() + 1;
                        var valCard = TasksStackLayout.Children.GetValidationCriteriaCard(valCardInd);
                        if (valCard != null)
                        {
                            valCard.StartProgressTracker();
                        }
                    }
                }
                else
                {
                    // With only a clock-in and no clock-out or task, readiness depends on the
                    // clock-in approval alone.
                    isVisitReadyToBeSubmitted = ViewModel.ClockInHasAllValidationsApproved;
                }
            }
            return isVisitReadyToBeSubmitted;
        }
        protected override void InitCustomUi()
        {
            base.InitCustomUi();
            AppNameLabel.Text = Settings.Zukini.AppName;
            SetupButtonImage();
            #region Missed/Late Card
            // Only validations that have both a reason and an action pre-selected feed the
            // missed/late card, and only the first such one is shown.
            var missedOrLateValidations = ViewModel.Validations.Where(v => v.ReasonsPreSelected && v.ActionsPreSelected).ToList();
            if (missedOrLateValidations.Any())
            {
                MissedOrLateCard.DataContext = missedOrLateValidations.FirstOrDefault();
            }
            else
            {
                MissedOrLateCardTitleStackLayout.IsVisible = MissedOrLateCard.IsVisible = false;
            }
            #endregion
            #region Signature Card
            // The signature card is only set up while cloud resources are reachable. Offline, both
            // the card and its title stay hidden.
            if (ViewModel.IsNetworkAvailableToAccessCloudResources)
            {
                var signatureNotProvidedValidation = ViewModel.Validations.Where(v => v.HasPowerForm == false &&
                    v.HasSignatureBeenProvided == false).ToList().FirstOrDefault();
                if (signatureNotProvidedValidation != null && SessionManager.PatientById != null)
                {
                    var patientByIdVm = SessionManager.PatientById;
                    var providedNameByMember = patientByIdVm.ProvidedNameByMember;
                    var providerNameItem = new ProviderNameItem
                    {
                        FormattedProviderName = providedNameByMember?.Name?.FormattedName,
                        OrganizationName = providedNameByMember?.OrganizationName,
                        IsProvidedByMember = providedNameByMember != null
                    };
                    // The callback receives a Tuple<bool, string>: success plus the signature
                    // JSON. On failure, the signature is retried for the visit instead.
                    PatientSignatureCard.InitializeWith(new ValidationCriteriaVm(signatureNotProvidedValidation), p =>
                    {
                        var payload = (Tuple<bool, string>)p;
                        if (payload.Item1)
                        {
                            signatureNotProvidedValidation.HasSignatureBeenProvided = true;
                            var validationsCollection = ViewModel.Validations.ToList();
                            // The card's DataContext is expected to be the same
                            // ValidationViewModel instance as the one in Validations. If no match
                            // is found, the index is -1 and RemoveAt throws.
                            var valIndex = validationsCollection.FindIndex(h => h == (ValidationViewModel)PatientSignatureCard.DataContext);
                            validationsCollection.RemoveAt(valIndex);
                            var signatureJson = payload.Item2;
                            UploadSignature(signatureJson);
                            // Validations is reassigned with a new list rather than changed in
                            // place, so the removal goes through the property setter.
                            ViewModel.Validations = validationsCollection;
                            PatientSignatureCardTitleLabel.IsVisible =
                                PatientSignatureCard.IsVisible = false;
                        }
                        else
                        {
                            VisitManager.RetrySignature(ViewModel.Visit.VisitIGlobalUid);
                        }
                    }, providerNameItem);
                }
            }
            else
            {
                PatientSignatureCardTitleLabel.IsVisible =
                    PatientSignatureCard.IsVisible = false;
            }
            #endregion
            var clockInValidationsSuccessfullyPerformed = false;
            var clockOutValidationsSuccessfullyPerformed = false;
            var tasksValidationsSuccessfullyPerformed = false;
            #region Clock-In Card
            if (ViewModel.ClockIn != null)
            {
                ClockInCard.InitializeWith(new ClockEventValidationCriteriaVm(ViewModel.ClockIn?.Validations.FirstOrDefault(), ViewModel.ClockIn), h =>
                {
                    ViewModel.ClockInHasAllValidationsApproved = h;
                });
                ClockInCard.IsVisible = true;
                clockInValidationsSuccessfullyPerformed = ViewModel.ClockInHasAllValidationsApproved;
            }
            #endregion
            #region Clock-Out Card
            if (ViewModel.ClockOut != null)
            {
                ClockOutCard.InitializeWith(new ClockEventValidationCriteriaVm(ViewModel.ClockOut?.Validations.FirstOrDefault(), ViewModel.ClockOut), h =>
                {
                    ViewModel.ClockOutHasAllValidationsApproved = h;
                });
                ClockOutCard.IsVisible = true;
                clockOutValidationsSuccessfullyPerformed = ViewModel.ClockOutHasAllValidationsApproved;
            }
            #endregion
            #region Tasks Cards
            // Starts at true so the flag stays true when there are no tasks, and becomes false at
            // the first card that hasn't passed.
            tasksValidationsSuccessfullyPerformed = true;
            ValidationCriteriaCard myCtrl;
            foreach (var taskPerformed in ViewModel.TasksPerformed)
            {
                myCtrl = new ValidationCriteriaCard();
                myCtrl.InitializeWith(new TaskValidationCriteriaVm(taskPerformed.Validations.FirstOrDefault(), taskPerformed), async h =>
                {
                    // Passing a task that doesn't allow multiple approaches moves straight on to
                    // the task validation page for that task.
                    if (h.HasValidationbeenSuccessfullyPerformed && !taskPerformed.IsAllowMultipleApproach)
                    {
                        var taskValCardCtrl = TasksStackLayout.Children.GetValidationCriteriaCard(ViewModel.Header.TaskId);
                        if (taskValCardCtrl.DataContext is TaskValidationCriteriaVm taskValidationCriteriaVm)
                        {
                            ViewModel.TaskBeingPerformed = taskValidationCriteriaVm.Validation.Task;
                        }
                        await DependencyServiceRegistrar.Instance.GetInstance<ISfPageNavigationManager>().UpdateContainerPageAndNavigate<TaskValidationPage, TaskValidationVm>(false, false,
                            new object[]
                            {
                                ViewModel.Visit,
                                ViewModel.TaskBeingPerformed,
                                taskPerformed.VisitTask.VisitTaskId
                            });
                    }
                });
                TasksStackLayout.Children.Add(myCtrl);
                tasksValidationsSuccessfullyPerformed = tasksValidationsSuccessfullyPerformed && myCtrl.HasValidationbeenSuccessfullyPerformed;
            }
            #endregion
            if (ValidationsScrollView.IsVisible)
            {
                NoValidationsLabel.IsVisible = false;
                SubmitVisitButton.IsVisible = false;
                SubmitVisitBusyIndicator.IsBusy = false;
                // With no validations left, Submit is enabled. If clock-in, clock-out and tasks
                // have all passed, the visit is submitted right away and the button stays hidden.
                if (ViewModel.Validations.Count == 0)
                {
                    SubmitVisitButton.IsEnabled = true;
                    if (clockInValidationsSuccessfullyPerformed &&
                        clockOutValidationsSuccessfullyPerformed &&
                        tasksValidationsSuccessfullyPerformed)
                    {
                        // The early return skips showing the button again, because submission has
                        // already replaced it with the busy indicator.
                        SubmitVisitTapped(this, default);
                        return;
                    }
                }
                else
                {
                    SubmitVisitButton.IsEnabled = false;
                }
                SubmitVisitButton.IsVisible = true;
            }
        }

        private void SetupButtonImage()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    BackButton.Content = new Label
                    {
                        //* \uF104 is for Left angled arrow icon
                        Text = "\uF104",
                        TextColor = (Color)Xamarin.Forms.Application.Current.Resources["AppHeaderTextColor"],
                        FontFamily = "Font Awesome 5 Free-Solid-900",
                        FontSize = 28,
                        HorizontalOptions = LayoutOptions.Center,
                    };
                    break;
                default:
                    BackButton.Content = new Label
                    {
                        //* \uf178 is for right filled arrow icon.
                        Text = "\uf178",
                        TextColor = (Color)Xamarin.Forms.Application.Current.Resources["AppHeaderTextColor"],
                        FontFamily = "Font Awesome 5 Free-Solid-900",
                        FontSize = 25,
                        HorizontalOptions = LayoutOptions.Center,
                    };
                    break;
            }
        }
        private async void BackTapped(object sender, EventArgs e)
        {
            if (ViewModel.IsPerformingVisitTasks)
            {
                await DependencyServiceRegistrar.Instance.GetInstance<ISfPageNavigationManager>().UpdateContainerPageAndNavigate<VisitDetailsNoMapPage, VisitDetailsNoMapVm>(false, true, ViewModel.Visit);
            }
            else
            {
                // Drops every page but the last from the native stack before the pops and push
                // below, so navigating back to VisitsPage doesn't stack it on top of older pages.
                var pagesToRemove = Willow.Native.Stack.NavigationStack.Current.Count - 1;
                for(int i = 0 ; i < pagesToRemove ; i++)
                {
                    Willow.Native.Stack.NavigationStack.Current.RemoveAt(0);
                }

                // After ConfigureAwait(false), the push may continue off the UI thread.
                await Service.navigationManager.PopAllAsync().ConfigureAwait(false);
                await Service.navigationManager.PushAsync<VisitsPage>();
            }
            
        }
        /// <summary>
        /// Splices the captured signature into the SignatureBlocks array of each valid queued
        /// payload for this visit. Invalid payloads are deleted, not edited. A payload whose JSON
        /// lacks the marker is left as it is.
        /// </summary>
        private void UploadSignature(string signatureJson)
        {
            var payloads = SenderManager.GetAllPayloadsForCurrentLoggedInUser(ViewModel.Visit);
            foreach (var payload in payloads)
            {
                // A new manager is created for each payload. Its Delete, lookup and edit calls all
                // key off that payload's own PayloadId.
                var ppsem = new PayloadStreamerEssentialsManager();
                if (!payload.IsValid)
                {
                    ppsem.Delete(payload.PayloadId);
                }
                else
                {
                    var jsonLookup = ppsem.GetLookupItemInfo(payload.PayloadId);
                    if (jsonLookup.FirstOrDefault(p => p.ResourceType == PayloadResourceType.Json) is PayloadMetaInfo json)
                    {
                        var completeJson = json.GetCompleteJson(ppsem, payload);
                        var payloadVisitListString = $"\"VisitList\":[{{\"SignatureBlocks\"";
                        var indexOfSignatureBlock = completeJson.IndexOf(payloadVisitListString);
                        if (indexOfSignatureBlock != -1)
                        {
                            // The start index points just past `"VisitList":[{"SignatureBlocks"`
                            // and the following ':', so the prefix ends at the opening of the
                            // array value.
                            var startIndex = indexOfSignatureBlock + payloadVisitListString.Length + 1/*Adding 1 to consider the ":" after SignatureBlocks*/;
                            // The end is found from the first `"ServiceLineId":<id>` in the whole
                            // JSON, not relative to the start index. If that text is missing,
                            // IndexOf returns -1, endIndex becomes -3, and the Substring calls
                            // throw.
                            var endIndex = completeJson.IndexOf(
                                $"\"ServiceLineId\":{ViewModel.Visit.ServiceLineId}") - 2; // removing -2 so ] is removed as we will be putting custom JSON and we need to append SigJson in array.
                            var prefix = completeJson.Substring(0, startIndex);
                            // This slice is the current array contents between the prefix and the
                            // suffix. If it is empty or exactly "[]", the signature replaces it
                            // outright. Otherwise the signature is appended after a comma.
                            var afterPrefix = completeJson.Substring(startIndex, endIndex - startIndex);
                            afterPrefix = string.IsNullOrEmpty(afterPrefix) || afterPrefix == "[]" ? signatureJson :
                                $"{afterPrefix},{signatureJson}";
                            // The suffix starts two characters before "ServiceLineId". For
                            // example, with `...],"ServiceLineId":7`, it starts at the ']' that
                            // closes the array. This keeps exactly one closing bracket around the
                            // spliced contents.
                            var suffix = completeJson.Substring(endIndex);
                            var editedPayloadJson = $"{prefix}{afterPrefix}{suffix}";
                            ppsem.EditPayloadJson(payload.PayloadId, editedPayloadJson);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts only the leading run of passed cards and stops at the first one that hasn't
        /// passed. A card that passes after a failed one is not counted.
        /// </summary>
        private int HowManyTaskValidationCardsHaveBeenSuccessfullyPerformed()
        {
            var temp = 0;
            foreach (var child in TasksStackLayout.Children)
            {
                if (child is ValidationCriteriaCard valCard)
                {
                    if (valCard.HasValidationbeenSuccessfullyPerformed)
                    {
                        ++temp;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return temp;
        }
        private bool HaveAllTasksBeenSuccessfullyPerformed()
        {
            // This compares against every child of TasksStackLayout, not just the
            // ValidationCriteriaCard ones. Any other kind of child would keep this from ever being
            // true. With no children at all, 0 == 0 and it returns true.
            return HowManyTaskValidationCardsHaveBeenSuccessfullyPerformed() == TasksStackLayout.Children.Count;
        }
        #endregion

        #region Events
        private async void SubmitVisitTapped(object sender, EventArgs e)
        {
            // The button is hidden and the status text shown first, so the visit can't be
            // submitted twice while these steps run.
            SubmitVisitBusyIndicator.IsBusy = true;
            SubmitVisitButton.IsVisible = false;
            NoValidationsLabel.IsVisible = true;
            NoValidationsLabel.Text = "Submitting visit...";
            // The steps run in this order: clock-in if present, then clock-out always, then the
            // performed task if present, then finalization. Each step awaits the one before it.
            if (ViewModel.ClockIn != null)
            {
                await StartClockInVisit().ConfigureAwait(false);
            }
            await StartClockOutVisit().ConfigureAwait(false);
            if (ViewModel.TaskPerformed != null)
            {
                await StartTaskPerformedVisit().ConfigureAwait(false);
            }
            await FinalizeVisitCompletionAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
