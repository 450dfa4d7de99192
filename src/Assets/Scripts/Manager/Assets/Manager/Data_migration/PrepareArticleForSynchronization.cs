/*
 * Rebuilds the Articles table as Article, with a text uuid key and a text package reference. Rows
 * are first copied into an _Articles staging table. Each row then gets a uuid derived from its
 * uid, and package_uuid is looked up from _Packages. Finally the new table is created and filled.
 * Because it reads _Packages, the package migration has to run first.
 */
using TELTALIA.Models.Mappers;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using System;
using System.Collections.Generic;

namespace Assets.Manager.Data_migration
{
	[ScriptId("385a80ba-fd47-48a3-a9b4-f681e0934e25")]
	[ScriptOrder(47)]
	public class PrepareArticleForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
                CREATE TABLE _Articles ( id INTEGER, uuid TEXT, uid INTEGER, name TEXT, description TEXT,
                    thumbnail_url TEXT, preview_url TEXT, levels TEXT, animation_count INTEGER, picture_count INTEGER, 
                    video_count INTEGER, created INTEGER, last_updated INTEGER, bought INTEGER, price TEXT, 
                    package_uid INTEGER, package_uuid TEXT, organisation_uid INTEGER);

                INSERT INTO _Articles SELECT id, NULL, uid, name, description,
                    thumbnail_url, preview_url, levels, animation_count, picture_count, 
                    video_count, created, last_updated, bought, price, 
                    package_uid, NULL, organisation_uid 
                    FROM Articles;
            ";
			cmd.ExecuteNonQuery();

			// The id and uid pairs are read in full, so the reader is closed before the same
			// command runs the per-row updates.
			var existingUids = new List<KeyValuePair<int, long>>();
			cmd.CommandText = "SELECT id, uid FROM _Articles";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					existingUids.Add(new KeyValuePair<int, long>(reader.GetInt32(0), reader.GetInt64(1)));
				}
			}

			cmd.CommandText = "UPDATE _Articles SET uuid = @uuid WHERE id=@id";

			foreach (var uid in existingUids)
			{
				Guid newId;
				// Here only negative uids get a random Guid; a uid of 0 or above goes through
				// ArticleMapper.UidToId.
				if (uid.Value < 0)
				{
					newId = Guid.NewGuid();
				}
				else
				{
					newId = ArticleMapper.UidToId(uid.Value);
				}

				cmd.Parameters.Add(new SqliteParameter("@id", uid.Key));
				cmd.Parameters.Add(new SqliteParameter("@uuid", newId.ToString()));

				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}

			// package_uuid stays NULL when no _Packages row has that uid. The price text is
			// converted with CAST AS REAL, so '9.90' is stored as 9.9 and non-numeric text as 0.0;
			// _Articles is left in place.
			cmd.CommandText = @"
				UPDATE _Articles SET package_uuid = (SELECT uuid FROM _Packages WHERE uid = package_uid);

                DROP TABLE Articles;

                CREATE TABLE Article ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT, description TEXT,
                    thumbnail_url TEXT, preview_url TEXT, levels TEXT, animation_count INTEGER, picture_count INTEGER, 
                    video_count INTEGER, created INTEGER, last_updated INTEGER, bought INTEGER, price REAL, 
                    package_id TEXT, organisation_uid INTEGER, FOREIGN KEY (package_id) REFERENCES Package(id));

                INSERT INTO Article 
                SELECT  uuid as id, name, description,
                    thumbnail_url, preview_url, levels, animation_count, picture_count, 
                    video_count, created, last_updated, bought, CAST(price AS REAL), 
                    package_uuid as package_id, organisation_uid 
                FROM _Articles;
            ";
			cmd.ExecuteNonQuery();
		}
	}
}
