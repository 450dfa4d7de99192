/*
 * Connection-level Query overloads. Each one creates a command for the call, delegates to the
 * command extensions, and disposes the command once the list has been read.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace SqliteExtensions.SimpleOrm
{
	public static class SqliteConnectionExtensions
	{
		public static List<T> Query<T>(this SqliteConnection connection, string query)
		{
			using (var command = connection.CreateCommand())
			{
				return command.Query<T>(query);
			}
		}

		public static List<T> Query<T>(this SqliteConnection connection, string query, object parameters)
		{
			using (var command = connection.CreateCommand())
			{
				return command.Query<T>(query, parameters);
			}
		}
	}
}
