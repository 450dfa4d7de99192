/*
 * Holds two lists of Log entities, one Outgoing and one Incoming.
 */
using SqliteExtensions.Logging;

using System.Collections.Generic;

namespace SqliteExtensions.Synchronization
{
	public class LogMergeResult
	{
		public List<Log> Outgoing { get; set; }
		public List<Log> Incoming { get; set; }
	}
}
