/*
 * Moves RecievedFiles into a RecievedFile table keyed by a text uuid and splits the local download
 * path into a separate DownloadedRecievedPackage table. The data passes through a _RecievedFiles
 * staging table. There, duplicate rows are removed, scene references are turned into scene uuids
 * through _Scenes, and deleted files are marked inactive. Each row then gets a uuid from its
 * server_file_id before the final tables are built.
 */
using TELTALIA.Models.Mappers;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using System.Collections.Generic;


namespace Assets.Manager.Data_migration
{
	[ScriptId("c05bb589-c624-4fdd-94b8-b180f42bd164")]
	[ScriptOrder(50)]
	public class PrepareRecievedFileForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// Create new recievedFile table 
			cmd.CommandText = @"
                CREATE TABLE _RecievedFiles (id INTEGER, uuid TEXT, sent_from_email TEXT, 
                    sent_from_id INTEGER, message TEXT, directory_path TEXT, 
                    file_name TEXT, server_file_id INTEGER, sent_date INTEGER, recieved_date INTEGER, 
                    expiration_date INTEGER, has_expired INTEGER, is_downloaded INTEGER, file_type TEXT,
                    is_deleted INTEGER, scene_id INTEGER, scene_uuid TEXT, active INTEGER);

                INSERT INTO _RecievedFiles SELECT id, NULL, sent_from_email, 
                    sent_from_id, message, directory_path, 
                    file_name, server_file_id, sent_date, recieved_date, 
                    expiration_date, has_expired, is_downloaded, file_type,
                    is_deleted, scene_id, NULL, 1 FROM RecievedFiles;

                DELETE FROM _RecievedFiles
                WHERE id NOT IN (
                    SELECT MIN (id)
                    FROM _RecievedFiles
                    GROUP BY server_file_id
                );

                UPDATE _RecievedFiles SET scene_uuid = (SELECT uuid FROM _Scenes WHERE id = scene_id);
                UPDATE _RecievedFiles SET active = 0 WHERE is_deleted = 1;
            ";
			cmd.ExecuteNonQuery();


			var existingSceneFileIds = new List<int>();
			cmd.CommandText = "SELECT server_file_id FROM _RecievedFiles";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					existingSceneFileIds.Add(reader.GetInt32(0));
				}
			}

			// The update matches on server_file_id rather than id, so the earlier deduplication is
			// what keeps each uuid on a single row; this matters because the new id column is a
			// PRIMARY KEY.
			cmd.CommandText = "UPDATE _RecievedFiles SET uuid = @uuid WHERE server_file_id=@server_file_id";

			foreach (var existingsceneFileId in existingSceneFileIds)
			{
				cmd.Parameters.Add(new SqliteParameter("@server_file_id", existingsceneFileId));
				cmd.Parameters.Add(new SqliteParameter("@uuid", RecievedFileMapper.UidToId(existingsceneFileId).ToString()));

				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}


			// scene_id is NULL where no _Scenes row matched. Only rows with a non-empty
			// directory_path get a DownloadedRecievedPackage row, and that row shares the
			// RecievedFile id.
			cmd.CommandText = @"
                DROP TABLE RecievedFiles;

                CREATE TABLE RecievedFile (id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, sent_from_email TEXT, 
                    sent_from_id INTEGER, message TEXT, file_name TEXT, sent_date INTEGER, 
                    recieved_date INTEGER, expiration_date INTEGER, file_type TEXT,
                    scene_id TEXT, active INTEGER, FOREIGN KEY (scene_id) REFERENCES Scene(id));

                CREATE TABLE DownloadedRecievedPackage (id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, directory_path TEXT, 
                    FOREIGN KEY (id) REFERENCES RecievedFile(id));

                INSERT INTO RecievedFile SELECT 
                    uuid as id, sent_from_email, sent_from_id, message, 
                    file_name, sent_date, recieved_date, expiration_date, 
                    file_type, scene_uuid as scene_id, active
                    FROM _RecievedFiles;

                INSERT INTO DownloadedRecievedPackage SELECT uuid as id, directory_path FROM _RecievedFiles WHERE directory_path IS NOT NULL AND directory_path <> '';
            ";
			cmd.ExecuteNonQuery();
		}
	}
}
