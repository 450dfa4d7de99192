using System.Linq;

namespace SqliteExtensions.Synchronization
{
	/// <summary>
	/// This report will be generated when client sucessfully retrives logs from server.
	/// After this logs from server will be processed in another phase.
	/// 
	/// This does not mean that all the logs will be processed successfully, but client
	/// has successfully get logs from server.
	/// </summary>
	public class GetLogsSuccesfullProgressReport
	{
		/// <summary>
		/// Contail number of logs from server.
		/// </summary>
		/// <value>Number of logs from server.</value>
		public int NumberOfLogsFromServer { get; set; }
	}
}
