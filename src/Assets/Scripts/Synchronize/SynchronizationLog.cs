/*
 * Row type for the SynchronizationLog table, with one property per column and Id marked as the
 * auto-increment primary key.
 */
using SqliteExtensions.SimpleOrm;

using System;

namespace SqliteExtensions.Synchronization
{
    public class SynchronizationLog
    {
		[AutoIncrementPrimaryKey]
		public long Id { get; set; }

        public Guid LocalLogId { get; set; }

        public Guid ServerLogId { get; set; }

        public DateTime StartedAt { get; set; }

        public bool ForceReset { get; set; }
    }
}
