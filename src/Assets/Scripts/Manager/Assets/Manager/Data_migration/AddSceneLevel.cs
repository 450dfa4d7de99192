/*
 * Builds the SceneLevel link table and fills it from the semicolon-separated level strings kept in
 * the _Scenes staging table, turning each string into a level uuid by looking it up in _Levels.
 * All scene rows are read into memory and the reader is closed before the same command object is
 * reused for one insert per scene.
 */
using SqliteExtensions.DataMigration;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Manager.Data_migration
{
	/// <summary>
	/// Create SceneLevel table
	/// </summary>
	[ScriptId("7980da31-0ec4-4736-a4ef-7c807f74067d")]
	[ScriptOrder(44)]
	public class AddSceneLevel : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
            // Create SceneLevel table
            cmd.CommandText = @"
                CREATE TABLE SceneLevel (scene_id TEXT NOT NULL COLLATE NOCASE, level_id TEXT NOT NULL COLLATE NOCASE, 
                    FOREIGN KEY (scene_id) REFERENCES Scene(id),
                    FOREIGN KEY (level_id) REFERENCES Level(id),
                    UNIQUE(scene_id, level_id));
            ";
            cmd.ExecuteNonQuery();

            // join levels to scene filter strings
            var allEntries = new List<KeyValuePair<string, string>>();
            cmd.CommandText = "SELECT uuid, levels FROM _Scenes";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					allEntries.Add(new KeyValuePair<string, string>(reader.GetString(0), reader.GetString(1)));
				}
			}

			foreach (var levels in allEntries)
			{
				// Empty segments are dropped, so ";A;;B;" gives ["A","B"], and each value gets its
				// own parameter name, here @level0 and @level1.
				var levelList = levels.Value
					.Split(';')
					.Where(x => !string.IsNullOrEmpty(x))
					.ToArray();
				var levelParameterNames = levelList
					.Select((x, i) => "@level" + i)
					.ToArray();

				//_levels will contain only added levels (compare only with added levels)
				cmd.CommandText = "INSERT INTO SceneLevel (scene_id, level_id) SELECT @scene_id, uuid FROM _Levels where string_id IN (" + string.Join(",", levelParameterNames) + ")";
				cmd.Parameters.Add(new SqliteParameter("@scene_id", levels.Key));
				for (int i = 0; i < levelList.Length; i++)
				{
					cmd.Parameters.Add(new SqliteParameter(levelParameterNames[i], levelList[i]));
				}
				cmd.ExecuteNonQuery();
				// Clearing lets the next scene bind its own @scene_id and @levelN values on the
				// reused command.
				cmd.Parameters.Clear();
			}
		}
	}
}
