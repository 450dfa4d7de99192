/*
 * Inserts log entries into one log table through a single prepared SqliteCommand that is bound to
 * a transaction opened in the constructor. Callers run Execute once per entry, then Commit, then
 * Dispose. Each Execute reads back the rowid SQLite assigned to the new row and stores it as the
 * entry's OrderNumber.
 */
using Mono.Data.Sqlite;

using SqliteExtensions.Logging;

using System;

namespace SqliteExtensions.Synchronization
{
	public class AddLogCommand : IDisposable
	{
		private readonly SqliteCommand command;
		private readonly SqliteTransaction transaction;
		private readonly LogMapper logMapper;

		public AddLogCommand(SqliteConnection connection, string logTableName, LogMapper logMapper)
		{
			this.logMapper = logMapper;

			command = connection.CreateCommand();
			// The transaction starts as soon as the object is created, so every row Execute
			// inserts stays pending until Commit.
			transaction = connection.BeginTransaction();

			command.Transaction = transaction;
			// OrderNumber is not in the column list, and the trailing last_insert_rowid produces
			// the value that ExecuteScalar returns.
			command.CommandText = @"INSERT INTO " + logTableName + @" (Id, Type, CreationDate, EntityType, EntityKey, TableName, Data) VALUES (@Id, @Type, @CreationDate, @EntityType, @EntityKey, @TableName, @Data);
                SELECT last_insert_rowid();";

			// The parameters are created once with null values, and each Execute only overwrites
			// their values.
			command.Parameters.Add(new SqliteParameter("@Id", null));
			command.Parameters.Add(new SqliteParameter("@Type", null));
			command.Parameters.Add(new SqliteParameter("@CreationDate", null));
			command.Parameters.Add(new SqliteParameter("@EntityType", null));
			command.Parameters.Add(new SqliteParameter("@EntityKey", null));
			command.Parameters.Add(new SqliteParameter("@TableName", null));
			command.Parameters.Add(new SqliteParameter("@Data", null));
		}

		public void Execute(Log log)
		{
			// Both overloads replace an empty Id with a new Guid, so no entry is inserted with the
			// empty Guid.
			if (log.Id == Guid.Empty)
				log.Id = Guid.NewGuid();

			var queryable = logMapper.ToQueryable(log);

			Execute(queryable);

			// The Log overload copies OrderNumber back because the insert only updates the mapped
			// QueryableLog.
			log.OrderNumber = queryable.OrderNumber;
		}

		public void Execute(QueryableLog log)
		{
			if (log.Id == Guid.Empty.ToString())
				log.Id = Guid.NewGuid().ToString();

			command.Parameters["@Id"].Value = log.Id;
			command.Parameters["@Type"].Value = log.Type;
			command.Parameters["@CreationDate"].Value = log.CreationDate;
			command.Parameters["@EntityType"].Value = log.EntityType;
			command.Parameters["@EntityKey"].Value = log.EntityKey;
			command.Parameters["@TableName"].Value = log.TableName;
			command.Parameters["@Data"].Value = log.Data;

			var idResult = (long)command.ExecuteScalar();

			log.OrderNumber = idResult;
		}

		public void Commit()
		{
			transaction.Commit();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				command.Dispose();
				transaction.Dispose();
			}
		}
	}
}
