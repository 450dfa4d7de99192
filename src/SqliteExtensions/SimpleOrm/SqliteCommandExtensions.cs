/*
 * CRUD and query extensions for a SqliteCommand, built on MappingDescriptor. Each Many method
 * creates one descriptor and sets the command text once. For each entity it then binds parameters,
 * executes, and clears the parameters so the next entity binds cleanly. The single-entity and
 * typeof(T) overloads all delegate to these. Query sets the text, can bind @Name parameters from
 * an object, and readData maps result columns onto new T instances by property name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mono.Data.Sqlite;

namespace SqliteExtensions.SimpleOrm
{
	public static class SqliteCommandExtensions
	{
		public static void InsertMany<T>(this SqliteCommand command, IEnumerable<T> entities, Type type)
		{
			var descriptor = new MappingDescriptor(type);

			command.CommandText = descriptor.GetInsertText();

			foreach (var entity in entities)
			{
				descriptor.BindInsertParameters(entity, command);

				// With an autoincrement key the text ends in SELECT last_insert_rowid(), so
				// ExecuteScalar returns the new id as a long.
				if (descriptor.KeyHasAutoincrement)
				{
					var liders = (long)command.ExecuteScalar();
					// The long is narrowed to int before being written, so this needs an Int32 key
					// property.
					descriptor.Keys[0].SetValue(entity, (int)liders, null);
					command.Parameters.Clear();
				}
				else
				{
					command.ExecuteNonQuery();
					command.Parameters.Clear();
				}
			}
		}

		/// <summary>
		/// Wraps the entity in a List&lt;object&gt;, so InsertMany runs with T as object and the
		/// explicit type drives the mapping.
		/// </summary>
		public static void Insert(this SqliteCommand command, object entity, Type type)
		{
			InsertMany(command, new List<object> { entity }, type);
		}

		public static void InsertMany<T>(this SqliteCommand command, IEnumerable<T> entities)
		{
			InsertMany<T>(command, entities, typeof(T));
		}

		public static void Insert<T>(this SqliteCommand command, T entity)
		{
			Insert(command, entity, typeof(T));
		}

		public static void UpdateMany<T>(this SqliteCommand command, IEnumerable<T> entities, Type type)
		{
			var descriptor = new MappingDescriptor(type);

			// When every property is a key there is nothing to SET, so the call returns without
			// changing the command.
			if (descriptor.Keys.Length == descriptor.Properties.Length)
				return;

			command.CommandText = descriptor.GetUpdateText();

			foreach (var entity in entities)
			{
				descriptor.BindUpdateParameters(entity, command);
				command.ExecuteNonQuery();
				command.Parameters.Clear();
			}
		}

		public static void Update<T>(this SqliteCommand command, T entity, Type type)
		{
			UpdateMany<T>(command, new List<T> { entity }, type);
		}

		public static void UpdateMany<T>(this SqliteCommand command, IEnumerable<T> entities)
		{
			UpdateMany<T>(command, entities, typeof(T));
		}

		public static void Update<T>(this SqliteCommand command, T entity)
		{
			Update<T>(command, entity, typeof(T));
		}

		public static void DeleteMany<T>(this SqliteCommand command, IEnumerable<T> entities, Type type)
		{
			var descriptor = new MappingDescriptor(type);

			command.CommandText = descriptor.GetDeleteText();

			foreach (var entity in entities)
			{
				descriptor.BindDeleteParameters(entity, command);
				command.ExecuteNonQuery();
				command.Parameters.Clear();
			}
		}

		public static void Delete<T>(this SqliteCommand command, T entity, Type type)
		{
			DeleteMany<T>(command, new List<T> { entity }, type);
		}

		public static void DeleteMany<T>(this SqliteCommand command, IEnumerable<T> entities)
		{
			DeleteMany<T>(command, entities, typeof(T));
		}

		public static void Delete<T>(this SqliteCommand command, T entity)
		{
			Delete<T>(command, entity, typeof(T));
		}

		public static List<T> Query<T>(this SqliteCommand command, string query)
		{
			command.CommandText = query;

			return readData<T>(command);
		}

		public static List<T> Query<T>(this SqliteCommand command, string query, object parameters)
		{
			command.CommandText = query;
			foreach (var property in parameters.GetType().GetProperties())
			{
				command.Parameters.Add(new SqliteParameter("@" + property.Name, property.GetValue(parameters,null)));
			}

			var result = readData<T>(command);
			command.Parameters.Clear();
			return result;
		}

		/// <summary>
		/// T needs a public parameterless constructor. A column with no property of the same name
		/// is skipped, and a NULL value sets the property to null.
		/// </summary>
		private static List<T> readData<T>(SqliteCommand command)
		{
			var result = new List<T>();

			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					T entity = (T)Activator.CreateInstance(typeof(T));
					for (int i = 0; i < reader.FieldCount; i++)
					{
						var propName = reader.GetName(i);

						try
						{
							// Looked up on the runtime type of the new instance, using the
							// case-sensitive name match of GetProperty.
							var prop = entity.GetType().GetProperty(propName);
							if (prop == null)
								continue;
							if (reader.IsDBNull(i))
							{
								prop.SetValue(entity, null, null);
							}
							else
							{
								// Only Int32, String, Int64, DateTime, Double, Single and Int32?
								// properties are filled. A column mapped to any other property
								// type leaves that property at its default.
								if (prop.PropertyType == typeof(Int32))
								{
									prop.SetValue(entity, reader.GetInt32(i), null);
								}

								if (prop.PropertyType == typeof(String))
								{
									prop.SetValue(entity, reader.GetString(i), null);
								}

								if (prop.PropertyType == typeof(Int64))
								{
									prop.SetValue(entity, reader.GetInt64(i), null);
								}

								if (prop.PropertyType == typeof(DateTime))
								{
									prop.SetValue(entity, reader.GetDateTime(i), null);
								}

								if (prop.PropertyType == typeof(Double))
								{
									prop.SetValue(entity, reader.GetDouble(i), null);
								}

								if (prop.PropertyType == typeof(Single))
								{
									prop.SetValue(entity, reader.GetFloat(i), null);
								}

								if (prop.PropertyType == typeof(Int32?))
								{
									if (reader.IsDBNull(i))
									{
										prop.SetValue(entity, null, null);
									}
									else
									{
										prop.SetValue(entity, reader.GetInt32(i), null);
									}
								}
							}
						}
						catch (Exception)
						{
							throw;
						}
					}
					result.Add(entity);
				}
			}
			return result;
		}
	}
}
