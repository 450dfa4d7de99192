using System;
using System.Linq;


namespace SqliteExtensions.Synchronization
{
	/// <summary>
	/// This event occures when there are some errors in getting logs from server.
	/// Syncronization process will be cancelled when this event is fired.
	/// </summary>
	public class GetLogsWithErrorsProgressReport
	{
		/// <summary>
		/// The type of get log error.
		/// </summary>
		/// <value>Type of error log.</value>
		public GetLogsError ErrorType { get; set; }

		/// <summary>
		/// Error message informed from server.
		/// </summary>
		/// <value>Error message.</value>
		public string ErrorMessage { get; set; }
	}
}
