/*
 * Holds a single server timestamp, ServerTime, as a DateTime.
 */
using System;

namespace SqliteExtensions.Synchronization
{
	public class GetLogsResponse
	{
		public DateTime ServerTime { get; set; }
	}
}
