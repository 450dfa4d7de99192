using System;
using System.Linq;

namespace SqliteExtensions.Synchronization
{
	/// <summary>
	/// This event is fired when there is occured some error with uploading
	/// client logs.
	/// </summary>
	public class LogsUploadedWithErrorProgressReport
	{
		/// <summary>
		/// Type of error occured with uploading logs.
		/// </summary>
		/// <value>Type of error log from upload.</value>
		public UploadLogsError ErrorType { get; set; }

		/// <summary>
		/// Contail error message informed from server.
		/// </summary>
		/// <value>Contain error message.</value>
		public string ErrorMessage { get; set; }
	}
}
