/*
 * Supplies the naming and key rules the log uses. It maps stored type names back to loaded types
 * through a cache, builds an entity key string from its key properties, and produces the SQL that
 * creates a log table with a unique index on Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqliteExtensions.SimpleOrm;

namespace SqliteExtensions.Logging
{
	public static class LogHelper
	{
		/// <summary>
		/// Shared by all callers and filled only when a lookup succeeds, so a name that resolves to
		/// nothing is searched across all assemblies again on each call.
		/// </summary>
		public static Dictionary<string, Type> typeMappingCache = new Dictionary<string, Type>();

		public static Type GetEntityTypeFromString(string entityType)
		{
			Type returnType = null;

			if (typeMappingCache.TryGetValue(entityType, out returnType))
			{
				return returnType;
			}

			foreach (var ass in AppDomain.CurrentDomain.GetAssemblies())
			{
				returnType = ass.GetType(entityType);
				if (returnType != null)
				{
					typeMappingCache.Add(entityType, returnType);
					return returnType;
				}
			}

			return null;
		}

		/// <summary>
		/// Key properties are sorted by name and joined, so keys B = 2 and A = 7 give "(7,2)". A
		/// null key value makes ToString throw a NullReferenceException.
		/// </summary>
		public static string GetEntityKey<T>(T entity, Type type)
		{
			var descriptor = new MappingDescriptor(type);
			var values = descriptor.Keys.OrderBy(x => x.Name).Select(x => x.GetValue(entity,null).ToString()).ToArray();

			return "(" + string.Join(",", values) + ")";
		}

		public static string GetEntityKey<T>(T entity)
		{
			return GetEntityKey(entity, typeof(T));
		}

		public static string GetEntityName(Type type)
		{
			return type.FullName;
		}

		public static string GetTableName(Type type)
		{
			return type.Name;
		}

		/// <summary>
		/// The index name uses the lower-cased table name, so "Log" gives pk_log_id.
		/// </summary>
		public static string GetLogTableCreationCommand(string logTableName)
		{
			return string.Format(@"CREATE TABLE {0} (OrderNumber INTEGER PRIMARY KEY AUTOINCREMENT, Id TEXT NOT NULL COLLATE NOCASE,
                Type INETEGER, CreationDate  DATETIME,
                EntityType TEXT, EntityKey TEXT, TableName TEXT, Data TEXT);
                CREATE UNIQUE INDEX pk_{1}_id ON {0}(Id);", logTableName, logTableName.ToLower());
		}
	}
}
