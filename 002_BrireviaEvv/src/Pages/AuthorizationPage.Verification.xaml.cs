/*
 * Validates a scope the user typed and offers two ways to verify the user. The scope handler
 * disables the page and calls the remote data service. Only when exactly one environment comes
 * back does it store that environment's settings in appSettings, register an OAuth configuration
 * for it and enable the login button. Biometric verification needs both the persisted setting and
 * device support, and reports the outcome as a Response. PIN verification shows a popup and
 * returns a task that the popup's accept or decline command completes.
 */
using FormsControls.Base;
using Brirevia.Essentials;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Enumerations;
using Brirevia.Essentials.Xam.OAuth.Interfaces;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using Brirevia.Evv.Visuals;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace Brirevia.Evv.Pages
{
    public partial class AuthorizationPage : AnimationPage
    {
        /// <summary>
        /// This is an async void event handler, so every failure has to be caught here: a thrown
        /// exception would not reach any caller.
        /// </summary>
        private async void ValidateScopeButtonTapped(object sender, EventArgs e)
        {
            // The whole page is disabled for the duration of the call so a second tap cannot start
            // an overlapping validation. The status icon starts red, and only the
            // single-environment success path turns it green.
            IsEnabled = false;
            ErrorMessageLabel.Text = null;
            ScopeStatusIconLabel.TextColor = Color.Red;
            ScopeStatusIconLabel.Text = "\uF12A";
            ValidateScopeBusyIndicator.IsBusy = true;
            ValidateScopeButton.IsVisible = false;

            try
            {
                // The login button stays disabled on every outcome except success. The finally
                // block does not re-enable it, so a failed validation blocks login until a later
                // one succeeds.
                LoginButton.IsEnabled = false;

                // The start time feeds the DurationInSeconds log value, formatted to two decimals.
                // For example, 1.234 seconds is logged as "1.23".
                DateTimeOffset startTime = DateTimeOffset.Now;

                IResponse<List<CareFabricEnvironmentSettings>> validationResponse = await remoteDataService.ValidateScopeAsync(ScopeEntry.Text);

                // An unsuccessful response skips this block and falls through to the service-error
                // message below.
                if(validationResponse.WasSuccessful())
                {
                    // A null list and an empty list are both reported as an invalid scope and
                    // logged with the "User" category.
                    if(validationResponse.Value == null || validationResponse.Value?.Count == 0)
                    {
                        ErrorMessageLabel.Text = "Invalid scope.";

                        appLogger.Log("ValidateScope", $"{ErrorMessageLabel.Text}: {ScopeEntry.Text}", null, null,
                                      LogTarget.AppCenter | LogTarget.File, LogTarget.File,
                                      new LogParameter("DurationInSeconds", $"{(DateTimeOffset.Now - startTime).TotalSeconds:F2}", LogTarget.File),
                                      new LogParameter("ExceptionCategory", "User", LogTarget.File),
                                      new LogParameter("ExecutionStatus", ExecutionStatus.Failed.ToString(), LogTarget.File),
                                      new LogParameter("LogEventName", "ValidateScope", LogTarget.File),
                                      new LogParameter("Method", "AuthorizationPage.ValidateScopeButtonTapped", LogTarget.File)
                        );

                        return;
                    }

                    // A scope that matches several environments is treated as a configuration
                    // error. The message joins the environment names with commas; two matches
                    // named A and B give "A,B".
                    if(validationResponse.Value.Count > 1)
                    {
                        ErrorMessageLabel.Text = $"Scope({ScopeEntry.Text}) defined in multiple environments: {string.Join(",", validationResponse.Value.Select(s=>s.Environment.ToString()))}.";

                        appLogger.Log("ValidateScope", ErrorMessageLabel.Text, null, null,
                                      LogTarget.AppCenter | LogTarget.File, LogTarget.File,
                                      new LogParameter("DurationInSeconds", $"{(DateTimeOffset.Now - startTime).TotalSeconds:F2}", LogTarget.File),
                                      new LogParameter("ExceptionCategory", "Config", LogTarget.File),
                                      new LogParameter("ExecutionStatus", ExecutionStatus.Failed.ToString(), LogTarget.File),
                                      new LogParameter("LogEventName", "ValidateScope", LogTarget.File),
                                      new LogParameter("Method", "AuthorizationPage.ValidateScopeButtonTapped", LogTarget.File),
                                      new LogParameter("Message", $"Scope entered for validation: {ScopeEntry.Text}", LogTarget.File)
                        );

                        return;
                    }

                    appLogger.Log("ValidateScope", "Successful", null, null,
                                  LogTarget.AppCenter | LogTarget.File, LogTarget.File,
                                  new LogParameter("DurationInSeconds", $"{(DateTimeOffset.Now - startTime).TotalSeconds:F2}", LogTarget.File),
                                  new LogParameter("Method", "AuthorizationPage.ValidateScopeButtonTapped", LogTarget.File),
                                  new LogParameter("Message", $"Scope entered for validation: {ScopeEntry.Text}", LogTarget.File)
                    );

                    ErrorMessageLabel.Text = null;
                    LoginButton.IsEnabled = true;
                    ScopeStatusIconLabel.TextColor = Color.Green;
                    ScopeStatusIconLabel.Text = "\uF00C";

                    // At this point the list holds exactly one entry, so index 0 is the only
                    // matching environment.
                    appSettings.CurrentCareFabricEnvironmentSettings = validationResponse.Value[0];

                    // Register OAuthConfiguration for this environment
                    var oauthConfiguration = AppInfrastructure.Container.GetInstance<IOAuthConfiguration>();
                    // The OAuth configuration resolved from the container is registered under the
                    // environment that was just stored in appSettings.
                    AppInfrastructure.SetOAuthConfiguration(appSettings.CurrentCareFabricEnvironmentSettings.Environment, oauthConfiguration);

                    return;
                }

                // Reached only when the service call completed but was not successful. The
                // service's own status is logged as ExecutionStatus.
                ErrorMessageLabel.Text = $"Error Getting scope: {validationResponse.Message}";

                appLogger.Log("ValidateScope", ErrorMessageLabel.Text, null, null,
                              LogTarget.AppCenter | LogTarget.File, LogTarget.File,
                              new LogParameter("DurationInSeconds", $"{(DateTimeOffset.Now - startTime).TotalSeconds:F2}", LogTarget.File),
                              new LogParameter("ExceptionCategory", "Services", LogTarget.File),
                              new LogParameter("ExecutionStatus", validationResponse.Status.ToString(), LogTarget.File),
                              new LogParameter("LogEventName", "ValidateScope", LogTarget.File),
                              new LogParameter("Method", "AuthorizationPage.ValidateScopeButtonTapped", LogTarget.File),
                              new LogParameter("Message", $"Scope entered for validation: {ScopeEntry.Text}", LogTarget.File)
                );
            }
            catch(Exception exception)
            {
                // Exceptions are logged to every target. The label below shows the exception's
                // message to the user.
                appLogger.Log(exception, null, null,
                              LogTarget.All, LogTarget.All,
                              new LogParameter("ExceptionCategory", "Services", LogTarget.File),
                              new LogParameter("LogEventName", "Login", LogTarget.File),
                              new LogParameter("Method", "AuthorizationPage.LoginButtonTapped", LogTarget.All),
                              new LogParameter("Message", $"Scope entered for validation: {ScopeEntry.Text}", LogTarget.All)
                );

                ErrorMessageLabel.Text = $"Error Getting scope: {exception.Message}";
            }
            finally
            {
                // The finally block runs on every early return as well, restoring the button and
                // busy indicator and re-enabling the page. The status icon and login button keep
                // whatever state the outcome left them in.
                ValidateScopeButton.IsVisible = true;
                ValidateScopeBusyIndicator.IsBusy = false;
                IsEnabled = true;
            }
        }

        /// <summary>
        /// An unavailable or failed check is reported as a Failed response rather than thrown, so
        /// callers only need to inspect the status.
        /// </summary>
        private async Task<IResponse> VerifyUsingBiometrics()
        {
            // The persisted user setting is checked first, so the device is queried only when
            // biometrics are enabled in settings.
            bool isBiometricsAvailable = appSettings.PersistedSettings.IsSecurityBiometricsEnabled;

            if(isBiometricsAvailable)
                isBiometricsAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);

            if(!isBiometricsAvailable)
                return new Essentials.Rigging.Response(ExecutionStatus.Failed, "Biometrics not supported.");

            // The device prompt uses the reason "Verify User". On failure, the plugin's
            // ErrorMessage is passed back in the response.
            FingerprintAuthenticationResult result = await CrossFingerprint.Current
                                                                           .AuthenticateAsync(new AuthenticationRequestConfiguration("Verify User"));

            return result.Authenticated ? new Essentials.Rigging.Response(ExecutionStatus.Successful)
                 : new Essentials.Rigging.Response(ExecutionStatus.Failed, result.ErrorMessage);
        }

        /// <summary>
        /// Not async: the returned task comes from a TaskCompletionSource and stays pending until
        /// the popup's accept or decline command runs.
        /// </summary>
        private Task<IResponse> VerifyUsingSecurityPin()
        {
            TaskCompletionSource<IResponse> validatePinPromise = new TaskCompletionSource<IResponse>();

            SfPopupLayout popup = new SfPopupLayout();
            
            popup.PopupView.PopupStyle.BorderThickness = 0;
            popup.PopupView.PopupStyle.CornerRadius    = 0;

            // The view receives the popup itself, and the template returns this same view instance
            // every time it is invoked.
            ValidateUserPinView pinView = new ValidateUserPinView(popup);
            popup.PopupView.ContentTemplate = new DataTemplate(() => pinView);

            // Accept completes the task as Successful. Decline completes it as Failed with its own
            // message.
            popup.PopupView.AcceptCommand = new Command(()    => validatePinPromise.SetResult(new Essentials.Rigging.Response(ExecutionStatus.Successful)));
            popup.PopupView.DeclineCommand = new Command(()   => validatePinPromise.SetResult(new Essentials.Rigging.Response(ExecutionStatus.Failed, "Declined setting PIN.")));
            popup.Show(false);

            return validatePinPromise.Task;
        }
    }
}
