/*
 * Writes change-log rows through an existing SqliteCommand and reads them back. The Insert, Update
 * and Delete helpers and their Many forms all lead to the Log overload that takes an entity type.
 * That overload sets the command text, binds seven parameters, runs the insert and then clears the
 * parameters. QueryLog runs a caller's query and maps the columns it finds onto Log objects,
 * deserializing Data with the type named in EntityType. The command's text and parameters are
 * overwritten by these calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mono.Data.Sqlite;
using SqliteExtensions.Utilities;

namespace SqliteExtensions.Logging
{
	public static class SqliteCommandLogExtensions
	{
		/// <summary>
		/// Writes one log row per entity, each with its own INSERT, in the order the sequence
		/// yields them.
		/// </summary>
		public static void LogInsertMany<T>(this SqliteCommand command, IEnumerable<T> entities, IJsonSerializer josnSerialzer)
		{
			foreach (var entity in entities)
			{
				command.LogInsert(entity, josnSerialzer);
			}
		}

		public static void LogInsert<T>(this SqliteCommand command, T entity, IJsonSerializer josnSerialzer)
		{
			command.Log(entity, LogType.Insert, josnSerialzer);
		}

		public static void LogUpdateMany<T>(this SqliteCommand command, IEnumerable<T> entities, IJsonSerializer josnSerialzer)
		{
			foreach (var entity in entities)
			{
				command.LogUpdate(entity, josnSerialzer);
			}
		}

		public static void LogUpdate<T>(this SqliteCommand command, T entity, IJsonSerializer josnSerialzer)
		{
			command.Log(entity, LogType.Update, josnSerialzer);
		}

		public static void LogDeleteMany<T>(this SqliteCommand command, IEnumerable<T> entities, IJsonSerializer josnSerialzer)
		{
			foreach (var entity in entities)
			{
				command.LogDelete(entity, josnSerialzer);
			}
		}

		public static void LogDelete<T>(this SqliteCommand command, T entity, IJsonSerializer josnSerialzer)
		{
			command.Log(entity, LogType.Delete, josnSerialzer);
		}

		/// <summary>
		/// Uses the compile-time type T, so an entity passed as object or as a base type is logged
		/// under that type, not its runtime type.
		/// </summary>
		public static void Log<T>(this SqliteCommand command, T entity, LogType logType, IJsonSerializer josnSerialzer)
		{
			command.Log(entity, logType, typeof(T), josnSerialzer);
		}

		/// <summary>
		/// tableName is concatenated into the SQL, so it must be an existing table name such as the
		/// default Log.
		/// </summary>
		public static void Log<T>(this SqliteCommand command, T entity, LogType logType, Type entityType, IJsonSerializer josnSerialzer, string tableName = "Log")
		{
			command.CommandText =
				"INSERT INTO " + tableName + " (Id, Type, CreationDate, EntityType, EntityKey, TableName, Data) VALUES (@Id, @Type, @CreationDate, @EntityType, @EntityKey, @TableName, @Data)";

			// A new Guid for each row keeps the unique index on Id satisfied.
			command.Parameters.Add(new SqliteParameter("@Id", Guid.NewGuid().ToString()));
			command.Parameters.Add(new SqliteParameter("@Type", (int)logType));
			command.Parameters.Add(new SqliteParameter("@CreationDate", DateTime.UtcNow));
			command.Parameters.Add(new SqliteParameter("@EntityType", LogHelper.GetEntityName(entityType)));
			// Builds a MappingDescriptor for entityType, so a type with neither a PrimaryKey nor a
			// single AutoIncrementPrimaryKey property throws InvalidOperationException before
			// anything is written.
			command.Parameters.Add(new SqliteParameter("@EntityKey", LogHelper.GetEntityKey(entity, entityType)));
			command.Parameters.Add(new SqliteParameter("@TableName", LogHelper.GetTableName(entityType)));
			command.Parameters.Add(new SqliteParameter("@Data", josnSerialzer.Serialize(entity)));

			command.ExecuteNonQuery();
			// Reached only when the insert succeeds. Clearing here lets the same command log the
			// next entity without duplicate parameter names; after an exception the parameters
			// remain on the command.
			command.Parameters.Clear();
		}

		public static List<Log> QueryLog(this SqliteCommand command, string query, IJsonSerializer josnSerialzer, object parameters = null)
		{
			var result = new List<Log>();

			command.CommandText = query;
			if (parameters != null)
			{
				foreach (var property in parameters.GetType().GetProperties())
				{
					command.Parameters.Add(new SqliteParameter("@" + property.Name, property.GetValue(parameters,null)));
				}
			}

			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					var log = new Log();
					string data = null;
					// Columns are matched by name, so a query may select any subset, and a column
					// that is not selected leaves its Log property at its default.
					for (int i = 0; i < reader.FieldCount; i++)
					{
						var propName = reader.GetName(i);

						if (propName == "OrderNumber")
						{
							log.OrderNumber = reader.GetInt64(i);
						}

						if (propName == "Id")
						{
							log.Id = new Guid(reader.GetString(i));
						}

						if (propName == "Type")
						{
							log.Type = (LogType)reader.GetInt32(i);
						}

						if (propName == "CreationDate")
						{
							log.CreationDate = reader.GetDateTime(i);
						}

						if (propName == "EntityType")
						{
							// Resolved through LogHelper's cache. A name that matches no loaded
							// type gives null, and that null is later passed to Deserialize as the
							// type.
							log.EntityType = LogHelper.GetEntityTypeFromString(reader.GetString(i));
						}

						if (propName == "EntityKey")
						{
							log.EntityKey = reader.GetString(i);
						}

						if (propName == "TableName")
						{
							log.TableName = reader.GetString(i);
						}

						if (propName == "Data")
						{
							if (!reader.IsDBNull(i))
							{
								data = reader.GetString(i);
							}
						}
					}

					// Deserialized after the column loop, because the EntityType column may come
					// after Data.
					if (data != null)
					{
						log.Data = josnSerialzer.Deserialize(data, log.EntityType);
					}

					result.Add(log);
				}
			}
			return result;
		}
	}
}
