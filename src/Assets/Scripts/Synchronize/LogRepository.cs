/*
 * Reads and writes one named log table over a shared SqliteConnection. A query runs raw SQL with
 * {0} replaced by the table name and binds an object's properties as parameters. Each row is
 * mapped into a QueryableLog and then, through LogMapper, into a Log. Writes go through
 * AddLogCommand, with one transaction per AddRange call.
 */
using Mono.Data.Sqlite;

using SqliteExtensions.Logging;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SqliteExtensions.Synchronization
{
	public class LogRepository
	{
		LogMapper _logMapper;
		SqliteConnection _connection;
		SqliteTransaction _transaction;
		Utilities.IJsonSerializer _jsonSerializer;
		string _logTableName;

		public string LogTableName
		{
			get { return _logTableName; }
		}

		public LogRepository(SqliteConnection connection, SqliteTransaction transaction, Utilities.IJsonSerializer jsonSerializer, string logTableName)
		{
			_connection = connection;
			_transaction = transaction;
			_jsonSerializer = jsonSerializer;
			_logTableName = logTableName;

			_logMapper = new LogMapper(_jsonSerializer);
		}

		/// <summary>
		/// Queries the log.
		/// </summary>
		/// <returns>The log.</returns>
		/// <param name="query">The sql query, use {0} as table name in the query.</param>
		/// <param name="parameters">Paramters for command.</param>
		public List<Log> QueryLog(string query, object parameters = null)
		{
			var queryables = QueryQueryableLog(query, parameters);
			var logs = queryables.Select(x => _logMapper.ToEntity(x)).ToList();
			return logs;
		}

		public List<QueryableLog> QueryQueryableLog(string query, object parameters = null)
		{
			var logs = new List<QueryableLog>();

			using (var command = _connection.CreateCommand())
			{
				// string.Format is applied to the whole query, so any literal brace in the SQL
				// must be doubled.
				command.CommandText = string.Format(query, LogTableName);

				if (parameters != null)
				{
					// Each public property becomes a parameter named @ plus the property name; new
					// { OrderNumber = 5 } binds @OrderNumber to 5.
					var properties = parameters.GetType().GetProperties();
					foreach (var prop in properties)
					{
						command.Parameters.Add(new SqliteParameter("@" + prop.Name, prop.GetValue(parameters, null)));
					}
				}

				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var log = new QueryableLog();

						for (var i = 0; i < reader.FieldCount; i++)
						{
							// Columns are matched by name: unknown columns are skipped and missing
							// ones leave the property at its default, so a partial select still
							// fills what it returns.
							var name = reader.GetName(i);

							if (name == "OrderNumber")
								log.OrderNumber = reader.GetInt64(i);

							if (name == "Id")
								log.Id = reader.GetString(i);

							if (name == "Type")
								log.Type = reader.GetInt32(i);

							if (name == "CreationDate")
								log.CreationDate = reader.GetDateTime(i);

							if (name == "EntityType")
								log.EntityType = reader.GetString(i);

							if (name == "EntityKey")
								log.EntityKey = reader.GetString(i);

							if (name == "TableName")
								log.TableName = reader.GetString(i);

							// Only Data is checked for NULL, and it stays null when the column is
							// NULL.
							if (name == "Data" && !reader.IsDBNull(i))
								log.Data = reader.GetString((i));
						}

						logs.Add(log);
					}
				}
			}

			return logs;
		}

		/// <summary>
		/// Each call opens a new transaction on the connection through the AddLogCommand
		/// constructor.
		/// </summary>
		public AddLogCommand CreateAddLogCommand()
		{
			return new AddLogCommand(_connection, _logTableName, _logMapper);
		}

		public void AddRange(IEnumerable<Log> logs)
		{
			using (var insertLogCommand = CreateAddLogCommand())
			{
				foreach (var log in logs)
				{
					insertLogCommand.Execute(log);
				}

				// Commit runs after the loop, so every entry passed in one call is committed
				// together.
				insertLogCommand.Commit();
			}
		}

		public void AddRange(IEnumerable<QueryableLog> logs)
		{
			using (var insertLogCommand = CreateAddLogCommand())
			{
				foreach (var log in logs)
				{
					insertLogCommand.Execute(log);
				}

				insertLogCommand.Commit();
			}
		}
	}
}
