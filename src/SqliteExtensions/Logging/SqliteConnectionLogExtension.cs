/*
 * Runs a log query on a connection through a command created for the call, which is disposed with
 * its bound parameters once the list is built.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using SqliteExtensions.Utilities;

namespace SqliteExtensions.Logging
{
	public static class SqliteConnectionLogExtension
	{
		public static List<Log> QueryLog(this SqliteConnection connection, string query, IJsonSerializer josnSerialzer, object parameters = null)
		{
			using (var command = connection.CreateCommand())
			{
				return command.QueryLog(query, josnSerialzer, parameters);
			}
		}
	}
}
