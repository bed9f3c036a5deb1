using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Rigging;
using Brirevia.Essentials.Xam.Rigging;
using Brirevia.Evv.Enumerations;
using Brirevia.Evv.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Brirevia.Evv.Rigging
{
	/// <summary>
	/// Static helpers for distance, late visits, version and permission checks.
	/// </summary>
	public static class AppUtils
	{
		public static double DegreeToRadians(double degree) =>
			degree * Math.PI / 180;

		/// <summary>
		/// Calculate distance between 2 locations.
		/// </summary>
		/// <param name="fromLatitude"></param>
		/// <param name="fromLongitude"></param>
		/// <param name="toLatitude"></param>
		/// <param name="toLongitude"></param>
		/// <param name="distanceType"></param>
		/// <returns></returns>
		public static double DistanceBetween(double fromLatitude, double fromLongitude, double toLatitude, double toLongitude,
			DistanceType distanceType = DistanceType.Feet)
		{
			// Spherical law of cosines: angle between the points in degrees, times 60 nautical
			// miles per degree, times 1.1515 to give statute miles.
			double distance = 0;

			double theta = fromLongitude - toLongitude;
			distance = Math.Sin(DegreeToRadians(fromLatitude)) * Math.Sin(DegreeToRadians(toLatitude)) +
			           Math.Cos(DegreeToRadians(fromLatitude)) * Math.Cos(DegreeToRadians(toLatitude)) *
			           Math.Cos(DegreeToRadians(theta));

			// Floating error can push the cosine slightly above 1 for identical points, where Acos
			// would return NaN, so it is capped at 1.
			distance = Math.Acos(Math.Min(distance, 1));
			distance = RadianToDegree(distance);
			distance = distance * 60 * 1.1515;

			// Statute miles are converted to the requested unit; a unit without a case returns
			// miles. Example: 1 mile gives 5280 feet or 1609.344 meters.
			switch (distanceType)
			{
				case DistanceType.Feet:
					distance = (distance * 5280);
					break;

				case DistanceType.KiloMeter:
					distance = (distance * 1.609344);
					break;

				case DistanceType.Meter:
					distance = distance * 1.609344 * 1000;
					break;

				case DistanceType.NauticalMile:
					distance = distance * 0.8684;
					break;
			}

			return distance;
		}

		/// <summary>
		/// Returns -1 when either position is null, so callers must check for a negative value.
		/// </summary>
		public static double DistanceBetween(GpsCoordinates fromPosition, GpsCoordinates toPosition, DistanceType distanceType = DistanceType.Feet)
		{
			if (fromPosition == null || toPosition == null)
			{
				return -1;
			}

			return DistanceBetween(fromPosition.Latitude, fromPosition.Longitude, toPosition.Latitude, toPosition.Longitude, distanceType);
		}

		/// <summary>
		/// Expects feet: 7920 gives "1.5 miles", 300 gives "300 feet".
		/// </summary>
		public static string GetFormattedDistance(double distance)
		{
			// Before 5280, feet.  Will be miles
			return distance > 5280 ? $"{distance / 5280:F1} miles" : $"{distance:F0} feet";
		}

		/// <summary>
		/// Analyze the current visit for a time past its end date/time...
		/// </summary>
		/// <param name="notifyWhenPastScheduledEndDateInMinutes">The configurable notification amount in minutes.</param>
		/// <param name="localDataService">The local data source...</param>
		/// <returns>Returns if late.</returns>
		public static bool IsCurrentEvvVisitPastEndDate(int? notifyWhenPastScheduledEndDateInMinutes,
			ILocalDataService localDataService)
		{
			bool rtn = false;

			// Nothing to do here...
			if (notifyWhenPastScheduledEndDateInMinutes == null || localDataService == null)
			{
				return rtn;
			}

			// Blocks on the async calls with Result, so calling this on the UI thread stalls it
			// until the reads finish.
			var evvVisits = localDataService.GetAllAsync<EvvVisit>(DataSourceType.App, "EvvVisits").Result;

			// Get the first one, assuming there will only be the in-progress visit...
			var evvVisit = evvVisits.Value?.Count > 0 ? evvVisits.Value[0] : null;

			// We ned the reference...
			if (evvVisit == null || string.IsNullOrWhiteSpace(evvVisit.AppointmentID?.ID))
			{
				return rtn;
			}

			// Ah, specific appointment (Mobile Appointment)...
			var response = localDataService.GetAsync<MobileAppointment>(DataSourceType.App, "MobileAppointments",
				evvVisit.AppointmentID.ID).Result;

			if (!string.IsNullOrWhiteSpace(response?.Value?.EndDate))
			{
				// Have you past the end date?
				var endDate = response.Value.EndDate.ToDateTimeFromSdkString();

				if (endDate.HasValue)
				{
					// Late once now reaches end plus the allowance; e.g. end 14:00 with 15 minutes
					// means true from 14:15.
					var notfyOn = endDate.Value.AddMinutes(notifyWhenPastScheduledEndDateInMinutes.Value);
					rtn = notfyOn <= DateTimeOffset.Now;
				}
			}

			return rtn;
		}

		/// <summary>
		/// Returns true when offline or no store version is found, so update checks never block
		/// offline use; an exception returns false.
		/// </summary>
		public static async Task<bool> IsLatestAppVersion()
		{
			var runningLatestVersion = false;

			try
			{
				if (XamarinUtils.IsOnline())
				{
					var latestVersion = await Plugin.LatestVersion.CrossLatestVersion.Current.GetLatestVersionNumber();

					if (string.IsNullOrWhiteSpace(latestVersion))
					{
						runningLatestVersion = true;
					}
					else
					{
						if (await Plugin.LatestVersion.CrossLatestVersion.Current.IsUsingLatestVersion())
						{
							runningLatestVersion = true;
						}
					}
				}
				else
				{
					runningLatestVersion = true;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToFormattedString());
			}

			return runningLatestVersion;
		}

		/// <summary>
		/// Either always or when-in-use permission counts as granted; a check that throws is
		/// treated as not granted.
		/// </summary>
		public static async Task<bool> IsPermissionToLocationGranted()
		{
			var alwaysStatus = PermissionStatus.Unknown;
			var whenInUseStatus = PermissionStatus.Unknown;

			try
			{
				alwaysStatus = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
			}
			catch (Exception ex1)
			{
				var msg = ex1.Message;
			}

			try
			{
				whenInUseStatus = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
			}
			catch (Exception ex2)
			{
				var msg = ex2.Message;
			}

			return alwaysStatus == PermissionStatus.Granted || whenInUseStatus == PermissionStatus.Granted;
		}

		public static double RadianToDegree(double radians) =>
			radians / Math.PI * 180;
	}
}
