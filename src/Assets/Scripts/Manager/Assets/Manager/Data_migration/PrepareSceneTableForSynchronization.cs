/*
 * Replaces the integer-keyed Scenes table with a Scene table keyed by a text uuid. Each scene's
 * file and preview are copied from the sceneFiles folder into the files folder, and each copy is
 * registered in FileContent. The work happens in a _Scenes staging table: rows are copied, each
 * gets a uuid, and file_id and preview_id are filled as the files are copied. FileContent rows of
 * unedited scenes with a positive uid are then tagged with that uid, and Scene is built from the
 * staging table. _Scenes is kept, since later migrations read its uuid, tags and levels.
 */
using SqliteExtensions.DataMigration;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Manager.Data_migration
{
	[ScriptId("0e6ffa9c-254f-412f-b96a-4324bb8c0feb")]
	[ScriptOrder(42)]
	public class PrepareSceneTableForSynchronization : IDataMigrationScript
	{
		// Migration to change scenes table to fit in dirty data synchronization
		// insert new scenes table and move data 
		// create uuid for every scene row based on uid and id
		// replace sceneFilesPath files with ones that we have in the database and udpate filenames
		public void Migrate(SqliteCommand cmd)
		{
			// uuid, preview_id and file_id start as NULL and are filled by the steps below; every
			// other column is copied unchanged.
			cmd.CommandText = @"
                CREATE TABLE _Scenes 
				    ( id INTEGER, uid INTEGER, uuid TEXT, name TEXT,
				    owner TEXT, tags TEXT, levels TEXT, description TEXT, 
				    keypoints TEXT, fitness INTEGER, technics INTEGER, tactics INTEGER, fun INTEGER, 
				    defense INTEGER, offense INTEGER, goalie INTEGER, type TEXT, syncState TEXT, 
				    modification_date INTEGER, creation_date INTEGER, flags INTEGER, previewName TEXT, 
					preview_id TEXT, fileName TEXT, file_id TEXT,
				    is_hidden INTEGER, is_edited INTEGER);

                INSERT INTO _Scenes 
					    (id, uid, uuid, name, owner, tags, levels, description, keypoints, fitness, 
					    technics, tactics, fun, defense, offense, goalie, type, syncState, 
					    flags, previewName, preview_id, fileName, file_id,
					    is_hidden, is_edited, modification_date, creation_date)
				    SELECT id, uid, NULL,name, owner, tags, levels, description, keypoints, fitness, 
					    technics, tactics, fun, defense, offense, goalie, type, syncState, 
					    flags, previewName, NULL, fileName, NULL, 
					    is_hidden, is_edited, modification_date, creation_date FROM Scenes;
            ";
			cmd.ExecuteNonQuery();

			// All ids and uids are read before the loop, so the reader is closed when the same
			// command runs the updates.
			var existingUids = new List<KeyValuePair<int, long>>();
			cmd.CommandText = "SELECT id, uid FROM _Scenes";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					existingUids.Add(new KeyValuePair<int, long>(reader.GetInt32(0), reader.GetInt64(1)));
				}
			}

			cmd.CommandText = "UPDATE _Scenes SET uuid = @uuid WHERE id=@id";

			Guid newId;
			foreach(var uid in existingUids)
			{
				// A uid of 0 or less gets a random Guid; a positive uid, such as 57, is mapped to
				// a Guid by SceneMapper.UidToId.
				if (uid.Value <= 0)
				{
					newId = Guid.NewGuid();
				}
				else
				{
					newId = TELTALIA.Models.Mappers.SceneMapper.UidToId(uid.Value);
				}

				cmd.Parameters.Add(new SqliteParameter("@id", uid.Key));
				cmd.Parameters.Add(new SqliteParameter("@uuid", newId.ToString()));

				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}

			// Copy files from the sceneFilePath to usual directory
			var existingFileNames = new List<KeyValuePair<int, string>>();
			// Scenes with a NULL fileName are skipped, so their file_id stays NULL from the
			// initial copy.
			cmd.CommandText = "SELECT id, fileName FROM _Scenes";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					if (!reader.IsDBNull(1))
						existingFileNames.Add(new KeyValuePair<int, string>(reader.GetInt32(0), reader.GetString(1)));
				}
			}

			Guid newFileId;
			foreach (var file in existingFileNames)
			{
				// Each file gets a fresh Guid as its new name and keeps its old extension:
				// fileName drill.scene becomes files/<guid>.scene, while FileContent stores
				// drill.scene as the name. The source is copied, not moved, and File.Copy throws
				// if the target already exists or the files folder is absent.
				newFileId = Guid.NewGuid();
				string oldSceneFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + "sceneFiles" + Path.DirectorySeparatorChar + file.Value;
				if (File.Exists(oldSceneFilePath))
				{
					File.Copy(oldSceneFilePath, Application.persistentDataPath + Path.DirectorySeparatorChar + "files" + Path.DirectorySeparatorChar + newFileId + Path.GetExtension(file.Value));

					// FileContent must already exist with id, name and additional_info columns,
					// because this script never creates it.
					cmd.CommandText = "INSERT INTO FileContent (id, name) VALUES(@id, @name)";
					cmd.Parameters.Add(new SqliteParameter("@id", newFileId.ToString()));
					cmd.Parameters.Add(new SqliteParameter("@name", file.Value));
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();

					cmd.CommandText = "UPDATE _Scenes SET file_id = @file_id WHERE id=@id";
					cmd.Parameters.Add(new SqliteParameter("@id", file.Key));
					cmd.Parameters.Add(new SqliteParameter("@file_id", newFileId.ToString()));
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();
				}
				else
				{
					// A missing source file leaves the scene with no file_id and no FileContent
					// row.
					cmd.CommandText = "UPDATE _Scenes SET file_id = NULL WHERE id=@id";
					cmd.Parameters.Add(new SqliteParameter("@id", file.Key));
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();
				}
			}



			// Copy previews from the sceneFilePath to usual directory
			var existingPreviewNames = new List<KeyValuePair<int, string>>();
			// Previews go through the same steps as scene files but fill preview_id instead of
			// file_id.
			cmd.CommandText = "SELECT id, previewName FROM _Scenes";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					if (!reader.IsDBNull(1))
						existingPreviewNames.Add(new KeyValuePair<int, string>(reader.GetInt32(0), reader.GetString(1)));
				}
			}

			Guid newPreviewfileId;
			foreach (var preview in existingPreviewNames)
			{
				// The preview's Guid is drawn separately from the scene file's Guid, so one scene
				// can own two FileContent rows.
				newPreviewfileId = Guid.NewGuid();
				string oldScenePreviewFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + "sceneFiles" + Path.DirectorySeparatorChar + preview.Value;
				if (File.Exists(oldScenePreviewFilePath))
				{
					File.Copy(oldScenePreviewFilePath, Application.persistentDataPath + Path.DirectorySeparatorChar + "files" + Path.DirectorySeparatorChar + newPreviewfileId + Path.GetExtension(preview.Value));

					cmd.CommandText = "INSERT INTO FileContent (id, name) VALUES(@id, @name)";
					cmd.Parameters.Add(new SqliteParameter("@id", newPreviewfileId.ToString()));
					cmd.Parameters.Add(new SqliteParameter("@name", preview.Value));
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();

					cmd.CommandText = "UPDATE _Scenes SET preview_id = @file_id WHERE id=@id";
					cmd.Parameters.Add(new SqliteParameter("@id", preview.Key));
					cmd.Parameters.Add(new SqliteParameter("@file_id", newPreviewfileId.ToString()));
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();
				}
				else
				{
					cmd.CommandText = "UPDATE _Scenes SET preview_id = NULL WHERE id=@id";
					cmd.Parameters.Add(new SqliteParameter("@id", preview.Key));
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();
				}
			}

			// Connect old files with scenes
			cmd.CommandText = @"
                UPDATE FileContent SET 
                    additional_info = ( SELECT  'scene-uid:' || uid FROM _Scenes WHERE FileContent.id = file_id  OR FileContent.id = preview_id)
                WHERE id IN (
                    SELECT file_id FROM _Scenes WHERE uid > 0 AND is_edited = 0
                    UNION ALL
                    SELECT preview_id FROM _Scenes WHERE uid > 0 AND is_edited = 0
                );

				DROP TABLE Scenes;

                CREATE TABLE Scene
					    ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT, owner TEXT, description TEXT, 
					    keypoints TEXT, fitness INTEGER, technics INTEGER, tactics INTEGER, fun INTEGER, 
					    defense INTEGER, offense INTEGER, goalie INTEGER, type TEXT, flags INTEGER, preview_id TEXT, 
					    file_id TEXT, is_hidden INTEGER, is_edited INTEGER);

                INSERT INTO Scene 
					    (id, name, owner, description, keypoints, fitness, technics, tactics, 
                        fun, defense, offense, goalie, type, flags, preview_id, file_id, is_hidden, is_edited)
				    SELECT uuid, name, owner, description, keypoints, fitness, technics, tactics, 
                        fun, defense, offense, goalie, type, flags, preview_id, file_id, is_hidden, is_edited
                        FROM _Scenes;	
            ";
			// The batch gives the FileContent rows of unedited scenes with a positive uid an
			// additional_info such as 'scene-uid:57'; all other rows are left alone. It then drops
			// Scenes and fills Scene from _Scenes, leaving out uid, tags, levels, syncState, the
			// dates and the old file names.
			cmd.ExecuteNonQuery();
		}
	}
}
