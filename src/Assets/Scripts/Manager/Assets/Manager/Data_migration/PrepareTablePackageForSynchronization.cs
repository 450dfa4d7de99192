/*
 * Rebuilds Packages as Package, with a text uuid key, a text group reference and a team reference.
 * Rows go through a _Packages staging table. There, uid is normalised to an integer, each row gets
 * a uuid, and team_id and group_uuid are looked up before the final table is built. The team
 * lookup reads _Lineup_In_Package, _Lineup and _Team, so those staging tables must exist first.
 */
using System;
using System.Collections.Generic;
using TELTALIA.Models.Mappers;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
	[ScriptId("dac242fe-91a6-4f9a-af84-6e49178c2468")]
	[ScriptOrder(45)]
	public class PrepareTablePackageForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// An old uid of '' or NULL becomes 0, so the later GetInt64 read succeeds and the
			// package receives a random Guid; '123' becomes 123.
			cmd.CommandText = @"
                CREATE TABLE _Packages ( id INTEGER, uuid TEXT, uid INTEGER, groupId INTEGER, name TEXT, owner TEXT, description TEXT, keypoints TEXT, 
                    packageType TEXT, syncState TEXT, lastUpdated INTEGER, team_id TEXT, group_uuid TEXT);

                INSERT INTO _Packages 
                SELECT
                    id, null, 
                    CASE 
                        WHEN uid = '' THEN 0  
                        WHEN uid IS NULL THEN 0
                        ELSE CAST(uid AS INTEGER)
                    END as uid, 
                    groupId, name, owner, description, keypoints, 
                    packageType, syncState, lastUpdated, null, null
                FROM Packages;
            ";
			cmd.ExecuteNonQuery();


			var existingUids = new List<KeyValuePair<int, long>>();
			cmd.CommandText = "SELECT id, uid FROM _Packages";
			using (var reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					existingUids.Add(new KeyValuePair<int, long>(reader.GetInt32(0), reader.GetInt64(1)));
				}
			}

			cmd.CommandText = "UPDATE _Packages SET uuid = @uuid WHERE id=@id";

			foreach (var uid in existingUids)
			{
				Guid newId;
				// A uid of 0 or less gets a random Guid; a positive uid is mapped by
				// PackageMapper.UidToId.
				if (uid.Value <= 0)
				{
					newId = Guid.NewGuid();
				}
				else
				{
					newId = PackageMapper.UidToId(uid.Value);
				}

				cmd.Parameters.Add(new SqliteParameter("@id", uid.Key));
				cmd.Parameters.Add(new SqliteParameter("@uuid", newId.ToString()));

				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}

			// These lookups must follow the uuid loop, because group_uuid copies the parent's
			// uuid. team_id takes one team reached through the package's lineups, picked by LIMIT
			// 1 when several match, and is NULL when none do; group_uuid is NULL when groupId
			// matches no package.
			cmd.CommandText = @"
                UPDATE _Packages SET team_id = 
                (SELECT t.uuid
                FROM _Lineup_In_Package lip
                    INNER JOIN _Lineup l on l.id = lip.lineup_id
                    INNER JOIN _Team t on t.lineup_id = l.id
                WHERE lip.package_id = _Packages.id
                LIMIT 1);

                UPDATE _Packages SET group_uuid =  (SELECT p.uuid FROM _Packages p WHERE p.id = _Packages.groupId);

                DROP TABLE Packages;

                CREATE TABLE Package ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, group_id TEXT, name TEXT, owner TEXT, 
                    description TEXT, keypoints TEXT, package_type TEXT, team_id TEXT, 
                    FOREIGN KEY (team_id) REFERENCES Team(id), FOREIGN KEY (group_id) REFERENCES Package(id));

                INSERT INTO Package SELECT uuid as id, group_uuid as group_id, name, owner, 
                    description, keypoints, packageType as package_type, team_id FROM _Packages;
            ";
			cmd.ExecuteNonQuery();
		}
	}
}
