/*
 * Decides what happens when the user taps an appointment: it checks location permission, date and
 * ID rules, and any stored block on the appointment, then opens the right visit page. The page
 * opened comes from the one locally stored visit: none means clock-in, a visit for this
 * appointment resumes at its saved workflow step, and a visit for another appointment shows a
 * warning and moves to that visit's date. The page stays disabled while this runs.
 */
using System;
using System.Linq;
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.Xam.Extended.Visuals;
using Brirevia.Evv.Bindables;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Rigging;
using Xamarin.Forms;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using FormsControls.Base;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Evv.Pages
{
	public partial class AppointmentsPage
	{
		private async void StartOrResumeVisit(object item)
		{
			// Disabling the page stops repeated taps from starting overlapping navigations while
			// the awaits below run; the finally block turns it back on after every path, including
			// exceptions.
			IsEnabled = false;

			try
			{
				// Every other check is skipped until location permission is granted.
				var isLocationGranted = await AppUtils.IsPermissionToLocationGranted();

				if (isLocationGranted)
				{
					// An item of any other type leaves the method with no message; only the page
					// is re-enabled.
					var appointment = item as MobileAppointmentBindable;

					if (appointment != null)
					{
						// When enforcement is on, a start day after today is refused whatever the
						// hour, for example a visit scheduled for tomorrow at midnight.
						if (appSettings?.PersistedSettings?.CurrentEvvConfiguration?.IsClockInDayMustMatchScheduledStartDayEnforced == true && appointment.StartDate.Date > DateTime.Today)
						{
							await NorrovioMessageBox.ShowAsync("Warning", "Actual date cannot be a date greater than the scheduled start date.", "Ok");
						}
						else if ((appointment.StartDate - DateTime.Now).TotalHours > appSettings.PersistedSettings.CurrentEvvConfiguration?.AllowStartOfFutureAppointmentsInHours)
						{
							// Reached when the start is more hours away than the configured limit:
							// with a limit of 2, a start in 3 hours gives TotalHours 3 > 2 and is
							// refused. A null limit makes the lifted comparison false, so no limit
							// applies.
							await NorrovioMessageBox.ShowAsync("Information", $"Not allowed to start this visit because it is more than {appSettings.PersistedSettings.CurrentEvvConfiguration.AllowStartOfFutureAppointmentsInHours} hour(s) into the future.", "Ok");
						}
						else if (string.IsNullOrWhiteSpace(appointment.ClientSummary?.ClientID?.ID))
						{
							await NorrovioMessageBox.ShowAsync("Information", "Appointment's ClientSummary.ClientID.ID is missing.", "Ok");
						}
						else if (string.IsNullOrWhiteSpace(appointment.AppointmentID?.ID))
						{
							await NorrovioMessageBox.ShowAsync("Information", "Appointment's AppointmentID is missing.", "Ok");
						}
						else
						{
							// Looks up the stored details for this appointment, keyed by its ID,
							// to learn whether starting has been blocked.
							var evvAppointmentDetails = await localDataService.GetAsync<EvvAppointmentDetails>(DataSourceType.App, "EvvAppointmentDetails", appointment.AppointmentID?.ID);

							// The block applies only when the lookup succeeded and the flag is
							// true; a missing record lets the visit go ahead.
							if (evvAppointmentDetails != null && evvAppointmentDetails.WasSuccessful() && evvAppointmentDetails.Value?.DoStopVisitFromStarting == true)
							{
								// This generic text is used unless the stored details carry their
								// own reason.
								var reason = "Validation criteria has not been updated, please refresh the schedule and try again.";

								if (!string.IsNullOrWhiteSpace(evvAppointmentDetails.Value?.DoStopVisitFromStartingReason))
								{
									reason = evvAppointmentDetails.Value.DoStopVisitFromStartingReason;
								}

								await NorrovioMessageBox.ShowAsync("Cannot Start Visit", reason, "Ok", "Font Awesome 5 Free-Solid-900", "\uf0e2", (Color)Application.Current.Resources["AppValidationErrorColor"]);
							}
							else
							{
								// Only one visit is expected to be stored at a time, so an empty
								// list means nothing is in progress.
								var evvVisits = await localDataService.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits");

								if (evvVisits != null && evvVisits.Value?.Count == 0)
								{
									await Navigation.PushAsync(new VisitClockInPage(appointment) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Short, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Add } }, true);
								}
								else
								{
									var evvVisit = evvVisits?.Value?[0];

									// A stored visit for this same appointment is resumed. A visit
									// for any other appointment blocks the start.
									if (evvVisit != null && evvVisit.AppointmentID.ID == appointment.AppointmentID?.ID)
									{
										if (evvVisit.ExtendedAttributes?.Any(a => a.ID == "WorkFlowStep") == true)
										{
											// Compares the step text with the enum member names
											// that nameof produces; an unknown step falls back to
											// clock-in.
											switch (evvVisit.ExtendedAttributes.FirstOrDefault(a => a.ID == "WorkFlowStep")?.Value)
											{
												case nameof(EvvWorkFlowState.InProgress):
													await Navigation.PushAsync(new VisitInProgressPage(appointment, evvVisit) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Short, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Add } }, true);
													break;

												case nameof(EvvWorkFlowState.ClockOut):
													await Navigation.PushAsync(new VisitClockOutPage(appointment, evvVisit) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Short, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Add } }, true);
													break;

												case nameof(EvvWorkFlowState.Validate):
													await Navigation.PushAsync(new VisitValidationPage(appointment, evvVisit) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Short, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Add } }, true);
													break;

												default:
													await Navigation.PushAsync(new VisitClockInPage(appointment) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Short, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Add } }, true);
													break;
											}
										}
										else
										{
											// incomplete visit detected
											if (evvVisit.ClockOutDetails == null)
											{
												// With no step attribute, missing clock-out details
												// mean the visit is still running; otherwise it goes
												// on to clock-out.
												await Navigation.PushAsync(new VisitInProgressPage(appointment, evvVisit) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Short, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Add } }, true);
											}
											else
											{
												await Navigation.PushAsync(new VisitClockOutPage(appointment, evvVisit) { PageAnimation = new SlidePageAnimation { Duration = AnimationDuration.Short, Subtype = AnimationSubtype.FromRight, Type = AnimationType.Add } }, true);
											}
										}
									}
									else
									{
										await NorrovioMessageBox.ShowAsync("Warning", $"You already have a visit currently in progress.{Environment.NewLine}Started at {(evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeFromSdkString()):M/d/yyyy h:mm tt}{Environment.NewLine}Either submit or undo this visit and try again.", "Ok");

										// Passes the clock-in date of the visit in progress so the
										// user can find it.
										await TryToGoToDate(evvVisit?.ClockInDetails?.UserDocumentedDate?.ToDateTimeFromSdkString());
									}
								}
							}
						}
					}
				}
				else
				{
					await NorrovioMessageBox.ShowAsync("Location Access Denied", "Can not continue.  Please manually grant permission via the device Settings application.", "Ok", "Font Awesome 5 Free-Solid-900", "\uf12a", (Color)Application.Current.Resources["AppValidationErrorColor"]);
				}
			}
			finally
			{
				IsEnabled = true;
			}
		}
	}
}
