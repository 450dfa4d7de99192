/*
 * Flat row form of a log entry, with one property per log table column; OrderNumber is marked as
 * the auto-increment primary key.
 */
using System;

using SqliteExtensions.SimpleOrm;

namespace SqliteExtensions.Synchronization
{
	public class QueryableLog
	{
		[AutoIncrementPrimaryKey]
		public long OrderNumber { get; set; }

		public string Id { get; set; }
		public int Type { get; set; }
		public DateTime CreationDate { get; set; }
		public string EntityType { get; set; }
		public string EntityKey { get; set; }
		public string TableName { get; set; }
		public string Data { get; set; }
	}
}
