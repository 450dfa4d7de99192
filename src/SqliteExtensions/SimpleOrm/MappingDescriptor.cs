/*
 * Reflects over an entity type to get its table name (the short type name), its public properties
 * and its key. From these it builds INSERT, UPDATE and DELETE text and binds matching @Name
 * parameters from an entity. Each Get...Text method and its Bind...Parameters partner skip the
 * same properties, so a command built by one descriptor should be bound by the same descriptor.
 */
using System;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace SqliteExtensions.SimpleOrm
{
	public class MappingDescriptor
	{
		public PropertyInfo[] Keys => _keys;
		public PropertyInfo[] Properties => _properties;
		public bool KeyHasAutoincrement => _keyHasAutoincrement;
		public string TableName => _tableName;

		private Type _type = null;
		private PropertyInfo[] _keys;

		private PropertyInfo[] _properties;

		private string _tableName;

		private bool _keyHasAutoincrement = false;

		public MappingDescriptor(Type type)
		{
			_type = type;
			_properties = _type.GetProperties();
			_tableName = _type.Name;

			// Exactly one AutoIncrementPrimaryKey property takes priority over any PrimaryKey
			// properties. Two or more autoincrement markers fall through to the PrimaryKey set,
			// and a type with neither kind throws.
			var autoIncrementKeys = _properties.Where(prop => Attribute.IsDefined(prop, typeof(AutoIncrementPrimaryKey)));
			var primaryKeys = _properties.Where(prop => Attribute.IsDefined(prop, typeof(PrimaryKey)));
			if (autoIncrementKeys.Count() == 1)
			{
				_keys = new PropertyInfo[] { autoIncrementKeys.First() };
				_keyHasAutoincrement = true;
			}
			else if (primaryKeys.Count() > 0)
			{
				_keys = primaryKeys.ToArray();
				_keyHasAutoincrement = false;
			}
			else
			{
				throw new InvalidOperationException("There is no a unique key on " + _type.Name);
			}
		}

		public string GetInsertText()
		{
			var commandText = "INSERT INTO " + TableName + " (";
			foreach (var property in _properties)
			{
				// The generated key is left out of both columns and values so that SQLite assigns
				// it.
				if (_keyHasAutoincrement && property == _keys[0])
					continue;

				commandText += property.Name + ", ";
			}
			// Removes the trailing ", ". Properties Id (auto), Name and Age give "INSERT INTO T
			// (Name, Age) VALUES (@Name, @Age);".
			commandText = commandText.Remove(commandText.Length - 2, 2);

			commandText += ") VALUES (";
			foreach (var property in _properties)
			{
				if (_keyHasAutoincrement && property == _keys[0])
					continue;
				commandText += "@" + property.Name + ", ";
			}
			commandText = commandText.Remove(commandText.Length - 2, 2);
			commandText += ");";
			if (_keyHasAutoincrement)
			{
				// Appended so that ExecuteScalar returns the new key, which the caller can then
				// write back to the entity.
				commandText += " SELECT last_insert_rowid();";
			}
			return commandText;
		}

		public void BindInsertParameters(object entity, SqliteCommand command)
		{
			foreach (var property in _properties)
			{
				if (_keyHasAutoincrement && property == _keys[0])
					continue;

				command.Parameters.Add(new SqliteParameter("@" + property.Name, property.GetValue(entity,null)));
			}
		}

		public string GetUpdateText()
		{
			var commandText = "UPDATE " + TableName + " SET ";

			foreach (var property in _properties)
			{
				// Keys are never SET; they appear only in the WHERE clause, joined with AND for a
				// composite key.
				if (_keys.Contains(property))
					continue;

				commandText += property.Name + " = @" + property.Name + ", ";
			}
			commandText = commandText.Remove(commandText.Length - 2, 2);

			commandText += " WHERE " + _keys[0].Name + " = @" + _keys[0].Name;
			for (int i = 1; i < _keys.Length; i++)
			{
				var item = _keys[i];
				commandText += " AND " + item.Name + " = @" + item.Name;
			}

			commandText += ";";
			return commandText;
		}

		/// <summary>
		/// Binds every property, keys included, because the WHERE clause needs the key parameters
		/// alongside the SET values.
		/// </summary>
		public void BindUpdateParameters(object entity, SqliteCommand command)
		{
			foreach (var property in _properties)
			{
				command.Parameters.Add(new SqliteParameter("@" + property.Name, property.GetValue(entity,null)));
			}
		}

		/// <summary>
		/// Matches rows on the key properties only, which are all that BindDeleteParameters binds.
		/// </summary>
		public string GetDeleteText()
		{
			var commandText = "DELETE FROM " + TableName + " WHERE " + _keys[0].Name + " = @" + _keys[0].Name;
			for (int i = 1; i < _keys.Length; i++)
			{
				var item = _keys[i];
				commandText += " AND " + item.Name + " = @" + item.Name;
			}

			commandText += ";";
			return commandText;
		}

		public void BindDeleteParameters(object entity, SqliteCommand command)
		{
			foreach (var key in _keys)
			{
				command.Parameters.Add(new SqliteParameter("@" + key.Name, key.GetValue(entity,null)));
			}
		}
	}
}
