/*
 * Holds one change-log row: what was done, when, to which entity, table and key, plus its data.
 * Copy builds a new record, copying the strings and shallow-copying Data.
 */
using System;

namespace SqliteExtensions.Logging
{
	public class Log
	{
		public long OrderNumber { get; set; }
		public Guid Id { get; set; }
		public LogType Type { get; set; }
		public DateTime CreationDate { get; set; }
		public Type EntityType { get; set; }
		public string EntityKey { get; set; }
		public string TableName { get; set; }
		/// <summary>
		/// Filled by QueryLog by deserializing the stored text with EntityType; stays null when the
		/// stored column is NULL.
		/// </summary>
		public object Data { get; set; }

		public static Log Copy(Log log)
		{
			return new Log
			{
				Id = log.Id,
				Type = log.Type,
				CreationDate = log.CreationDate,
				EntityType = log.EntityType,
				EntityKey = string.Copy(log.EntityKey),
				TableName = string.Copy(log.TableName),
				Data = Utilities.ObjectHelper.CreateCopyOfShallowObject(log.Data)
			};
		}
	}
}
