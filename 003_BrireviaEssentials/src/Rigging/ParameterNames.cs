/*
 * Supplies a shared set of string keys, each equal to its own identifier, for naming app, device,
 * duration, exception and audit values. The class holds no state, and callers use the constants
 * directly, for example as LogParameter keys.
 */
namespace Brirevia.Essentials.Rigging
{
	public class ParameterNames
	{
		/// <summary>
		/// Because these are const, their text is copied into each assembly that uses them when it
		/// is compiled. After a value changes, those callers keep the old string until rebuilt.
		/// </summary>
		public const string App = "App";

		public const string AppMode = "AppMode";

		public const string AppName = "AppName";

		public const string AppSessionID = "AppSessionID";

		public const string AppUsageID = "AppUsageID";

		public const string AppVersion = "AppVersion";

		public const string AuthenticationMethod = "AuthenticationMethod";

		public const string AuthenticationType = "AuthenticationType";

		public const string Code = "Code";

		public const string Comment = "Comment";

		public const string ConnectionType = "ConnectionType";

		/// <summary>
		/// Created, CreatedBy and CreatedDate are three separate keys, so a value written under one
		/// is not found under another.
		/// </summary>
		public const string Created = "Created";

		public const string CreatedBy = "CreatedBy";

		public const string CreatedDate = "CreatedDate";

		public const string Data = "Data";

		public const string DataType = "DataType";

		public const string Description = "Description";

		public const string Device = "Device";

		public const string DeviceIdiom = "DeviceIdiom";

		public const string DeviceManufacturer = "DeviceManufacturer";

		public const string DeviceModel = "DeviceModel";

		public const string DeviceName = "DeviceName";

		public const string DeviceOsVersion = "DeviceOsVersion";

		public const string DevicePlatform = "DevicePlatform";

		public const string DeviceSummary = "DeviceSummary";

		public const string DeviceType = "DeviceType";

		/// <summary>
		/// Duration has one key per unit, from milliseconds to years; only the key records the
		/// unit, since nothing here holds the value.
		/// </summary>
		public const string Duration = "Duration";

		public const string DurationInDays = "DurationInDays";

		public const string DurationInHours = "DurationInHours";

		public const string DurationInMilliseconds = "DurationInMilliseconds";

		public const string DurationInMinutes = "DurationInMinutes";

		public const string DurationInMonths = "DurationInMonths";

		public const string DurationInSeconds = "DurationInSeconds";

		public const string DurationInWeeks = "DurationInWeeks";

		public const string DurationInYears = "DurationInYears";

		public const string Email = "Email";

		public const string Environment = "Environment";

		public const string Exception = "Exception";

		public const string ExceptionCategory = "ExceptionCategory";

		public const string ExceptionDetails = "ExceptionDetails";

		public const string ExecutionDuration = "ExecutionDuration";

		public const string ExecutionStatus = "ExecutionStatus";

		public const string ExecutionType = "ExecutionType";

		public const string HttpMethod = "HttpMethod";

		public const string HttpStatusCode = "HttpStatusCode";

		public const string ID = "ID";

		public const string IsAuthorized = "IsAuthorized";

		public const string IsOnline = "IsOnline";

		public const string Item = "Item";

		public const string Link = "Link";

		public const string LogEventName = "LogEventName";

		/// <summary>
		/// LogParameter and LogTarget repeat the class and property names of LogParameter, but they
		/// are plain strings with no link to those types.
		/// </summary>
		public const string LogParameter = "LogParameter";

		public const string LogTarget = "LogTarget";

		public const string Message = "Message";
		
		public const string Method = "Method";
		
		/// <summary>
		/// Misc and Miscellaneous are two different keys, so a lookup under one never finds a value
		/// stored under the other.
		/// </summary>
		public const string Misc = "Misc"; 
		
		public const string Miscellaneous = "Miscellaneous";

		public const string Name = "Name";

		public const string Note = "Note";

		public const string NumberOfAttempts = "NumberOfAttempts";

		public const string Page = "Page";

		public const string Parameter = "Parameter";

		public const string Quantity = "Quantity";

		public const string RemoteEnvironment = "RemoteEnvironment";

		public const string StackTrace = "StackTrace";

		public const string Status = "Status";

		public const string StatusCode = "StatusCode";

		public const string Suggestion = "Suggestion";

		public const string Summary = "Summary";

		public const string Type = "Type";

		public const string Updated = "Updated";

		public const string UpdatedBy = "UpdatedBy";

		public const string UpdatedDate = "UpdatedDate";

		/// <summary>
		/// Uri and Url differ by one letter and are separate keys.
		/// </summary>
		public const string Uri = "Uri";

		public const string Url = "Url";

		public const string UserID = "UserID";

		public const string Username = "Username";

		public const string Version = "Version";

		public const string View = "View";
	}
}
