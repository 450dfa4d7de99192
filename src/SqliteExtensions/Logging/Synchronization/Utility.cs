/*
 * Adjusts log timestamps so that each log falls between the times of its neighbours in the list.
 * UpdateLogTimes bounds each entry by the latest earlier time and the earliest later time, limited
 * by the given range. It moves any entry outside those bounds to the midpoint from GetDateBetwen.
 */
using System;
using System.Collections.Generic;
using SqliteExtensions.Logging;
namespace SqliteExtensions.Synchronization
{
	public static class Utility
	{
		/// <summary>
		/// Edits the logs in place and returns only the moved ones, and an earlier edit changes the
		/// bounds of later entries. Example: times 10, 5, 20 with limits 0 and 30. The first log
		/// gets bounds 0..5 and moves to 2.5. The second then gets bounds 2.5..20, and the third
		/// gets 5..30, so neither moves.
		/// </summary>
		public static List<Log> UpdateLogTimes(List<Log> logs, DateTime minDate, DateTime maxTime)
		{
			var result = new List<Log>();

			for (int i = 0; i < logs.Count; i++)
			{
				var currentLog = logs[i];

				var approvedMaxTime = maxTime;

				//Find new max time 
				for (int j = i + 1; j < logs.Count; j++)
				{
					if (logs[j].CreationDate < approvedMaxTime)
					{
						approvedMaxTime = logs[j].CreationDate;
					}
				}

				var approvedMinTime = minDate;

				//Find new min time
				for (int j = i - 1; j >= 0; j--)
				{
					if (logs[j].CreationDate > approvedMinTime)
					{
						approvedMinTime = logs[j].CreationDate;
					}
				}

				//Update if needed
				if (currentLog.CreationDate < approvedMinTime || currentLog.CreationDate > approvedMaxTime)
				{
					currentLog.CreationDate = GetDateBetwen(approvedMinTime, approvedMaxTime);
					result.Add(currentLog);
				}
			}
			return result;
		}

		/// <summary>
		/// Halves the tick difference with integer division, so an odd tick count rounds toward
		/// zero. If second is before first, the result still lies between them.
		/// </summary>
		public static DateTime GetDateBetwen(DateTime first, DateTime second)
		{
			var timeDifference = second - first;
			var halfOfDifference = new TimeSpan(timeDifference.Ticks / 2);

			return first + halfOfDifference;
		}
	}
}
