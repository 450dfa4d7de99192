/*
 * Builds the SceneTag link table and fills it from the semicolon-separated tag strings in the
 * _Scenes staging table, turning each string into a tag uuid through _Tags. Every scene row is
 * buffered and the reader is closed before the same command runs one insert per scene.
 */
using SqliteExtensions.DataMigration;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Manager.Data_migration
{
	/// <summary>
	/// Create SceneTag table
	/// </summary>
	[ScriptId("21a7607a-32d9-4d8f-a7de-17934990fc70")]
	[ScriptOrder(43)]
	public class AddSceneTag : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// Create SceneTag table
			cmd.CommandText = @"
                CREATE TABLE SceneTag (scene_id TEXT NOT NULL COLLATE NOCASE, tag_id TEXT NOT NULL COLLATE NOCASE, 
                    FOREIGN KEY (scene_id) REFERENCES Scene(id),
                    FOREIGN KEY (tag_id) REFERENCES Tag(id),
                    UNIQUE(scene_id, tag_id));
            ";
			cmd.ExecuteNonQuery();

			// join tags to scene filter strings
			var allEntries = new List<KeyValuePair<string, string>>();
			cmd.CommandText = "SELECT uuid, tags FROM _Scenes";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					allEntries.Add(new KeyValuePair<string, string>(reader.GetString(0), reader.GetString(1)));
				}
			}

			foreach (var tags in allEntries)
			{
				// Empty pieces from leading, trailing or doubled separators are removed: "x;;y"
				// yields ["x","y"], bound as @tag0 and @tag1.
				var tagList = tags.Value
					.Split(';')
					.Where(x => !string.IsNullOrEmpty(x))
					.ToArray();
				var tagParameterNames = tagList
					.Select((x, i) => "@tag" + i)
					.ToArray();

				//_Tags will contain only added tags (compare only with added tags)
				cmd.CommandText = "INSERT INTO SceneTag (scene_id, tag_id) SELECT @scene_id, uuid FROM _Tags where string_id IN (" + string.Join(",", tagParameterNames) + ")";
				cmd.Parameters.Add(new SqliteParameter("@scene_id", tags.Key));
				for (int i = 0; i < tagList.Length; i++)
				{
					cmd.Parameters.Add(new SqliteParameter(tagParameterNames[i], tagList[i]));
				}
				cmd.ExecuteNonQuery();
				// The parameter set is emptied so the next scene starts numbering its @tagN names
				// from zero again.
				cmd.Parameters.Clear();
			}
		}
	}
}
