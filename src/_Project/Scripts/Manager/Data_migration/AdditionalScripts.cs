/*
 * Ordered SQLite migrations. Each one implements IDataMigrationScript.Migrate on a command passed
 * in by the caller, and together they extend the schema, seed lookup rows and move players, teams,
 * lines, lineups, tags and levels from integer keys to text GUID keys. The synchronization scripts
 * share one pattern: copy the old table into an underscore-prefixed staging table with a null uuid
 * column, read its ids, give each row a GUID through a parameterized update, then drop the old
 * table and rebuild it keyed by that uuid. These scripts do not drop their staging tables, and
 * later scripts join against them. The _Players and _Team tables filled at orders 31 and 32 are
 * read at orders 33 and 34 to turn old integer references into the new text ids, so those scripts
 * rely on running after them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using UnityEngine;
using TELTALIA.Models.Mappers;

namespace Assets.Manager.Data_migration
{
	/// <summary>
	/// Adds a user_status column to Players. Because of the DEFAULT clause, rows already present
	/// read as 'INVALID_EMAIL' rather than NULL.
	/// </summary>
	[ScriptId("c082d4d8-a2fd-4a6c-abd0-e126c97335f9")]
	[ScriptOrder(21)]
	public class AddedUserStatusToPlayer : IDataMigrationScript 
	{	
		public void Migrate( SqliteCommand cmd )
		{
			cmd.CommandText = @"
                ALTER TABLE Players ADD COLUMN user_status VARCHAR(32) DEFAULT 'INVALID_EMAIL'
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Adds is_edited to Scenes as an integer flag. Existing scenes read 0 through the column
	/// default.
	/// </summary>
	[ScriptId("09071dbf-e64b-48fe-bc88-ac69d8d663f9")]
	[ScriptOrder(22)]
	public class AddedIsEditedToScenes : IDataMigrationScript 
	{
		public void Migrate( SqliteCommand cmd )
		{
			cmd.CommandText = @"
                ALTER TABLE Scenes ADD COLUMN is_edited INTEGER DEFAULT 0
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Creates the AppBackgroundColor lookup table and seeds seven named rows, with r, g and b
	/// stored as REAL. AUTOINCREMENT hands out ids in insert order, so 'Default' takes the first id
	/// in the new table.
	/// </summary>
	[ScriptId("b4806437-462c-42a2-af38-9dae798b555a")]
	[ScriptOrder(23)]
	public class AddedBackgroundColor : IDataMigrationScript 
	{
		public void Migrate(SqliteCommand cmd)
		{
			// One command text carries the CREATE and all seven INSERTs, so a single
			// ExecuteNonQuery runs the whole batch.
			cmd.CommandText = @"
                CREATE TABLE AppBackgroundColor ( id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, r REAL, g REAL, b REAL);
                INSERT INTO AppBackgroundColor(name, r, g, b) values('Default', 0.918, 0.918, 0.918);
                INSERT INTO AppBackgroundColor (name,r,g,b) values ('Red', 0.8, 0.6, 0.6);
                INSERT INTO AppBackgroundColor (name,r,g,b) values ('Yellow', 0.8, 0.8, 0.6);
                INSERT INTO AppBackgroundColor (name,r,g,b) values ('Green', 0.6, 0.8, 0.6);
                INSERT INTO AppBackgroundColor (name,r,g,b) values ('Blue', 0.6, 0.8, 0.8);
                INSERT INTO AppBackgroundColor (name,r,g,b) values ('Violet', 0.6, 0.6, 0.8);
                INSERT INTO AppBackgroundColor (name,r,g,b) values ('Grey', 0.8, 0.8, 0.8);
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Creates the PlayersInLine view, which turns each line's six position columns into rows. It
	/// gives one row per filled position for each lineup the line belongs to, tagged with the
	/// position name and carrying every Players column.
	/// </summary>
	[ScriptId("1f55b409-b402-46f7-b532-1e40db3049e6")]
	[ScriptOrder(24)]
	public class AddPlayersInLineView : IDataMigrationScript 
	{
		public void Migrate(SqliteCommand cmd)
		{
			// Each UNION ALL branch joins on one position column. A NULL or dangling player id
			// drops that branch's row because of the inner join. A line linked to two lineups
			// yields each of its players twice, once per lineup_id.
			cmd.CommandText = @"
                create view PlayersInLine as
                select 
                    lil.lineup_id as lineup_id,
                    line.id as line_id,
                    'left_defender' as position_in_line,
                    player.*
                from Lines line
                inner join Players player on player.id = line.left_defender
                inner join Line_In_Lineup lil on lil.line_id = line.id
                union all
                select 
                    lil.lineup_id as lineup_id,
                    line.id as line_id,
                    'right_defender' as position_in_line,
                    player.* 
                from Lines line
                inner join Players player on player.id = line.right_defender
                inner join Line_In_Lineup lil on lil.line_id = line.id
                union all
                select 
                    lil.lineup_id as lineup_id,
                    line.id as line_id,
                    'goaltender' as position_in_line,
                    player.* 
                from Lines line
                inner join Players player on player.id = line.goaltender
                inner join Line_In_Lineup lil on lil.line_id = line.id
                union all
                select 
                    lil.lineup_id as lineup_id,
                    line.id as line_id,
                    'left_wing' as position_in_line,
                    player.* 
                from Lines line
                inner join Players player on player.id = line.left_wing
                inner join Line_In_Lineup lil on lil.line_id = line.id
                union all
                select 
                    lil.lineup_id as lineup_id,
                    line.id as line_id,
                    'right_wing' as position_in_line,
                    player.* 
                from Lines line
                inner join Players player on player.id = line.right_wing
                inner join Line_In_Lineup lil on lil.line_id = line.id
                union all
                select 
                    lil.lineup_id as lineup_id,
                    line.id as line_id,
                    'center' as position_in_line,
                    player.* 
                from Lines line
                inner join Players player on player.id = line.center
                inner join Line_In_Lineup lil on lil.line_id = line.id
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Turns the -1 sentinel in Packages.groupId into NULL. Rows that are already NULL or hold
	/// other values are untouched, so a second run changes nothing.
	/// </summary>
	[ScriptId("f129a83d-c51e-4cc9-b24c-bd6b7468e70c")]
	[ScriptOrder(25)]
	public class GroupIdInPackagesToNull : IDataMigrationScript 
	{
		public void Migrate(SqliteCommand cmd) 
		{
			cmd.CommandText = @"
                UPDATE Packages SET groupId = NULL WHERE groupId = -1
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Creates SceneInArticle, which lists, for each scene in a package, every article whose
	/// package_uid matches that package's Uid. A package shared by two articles gives each of its
	/// scenes two rows.
	/// </summary>
	[ScriptId("9cfbcb4f-d8fe-4f26-8198-1db953bcb5a1")]
	[ScriptOrder(26)]
	public class AddSceneInArticleView : IDataMigrationScript 
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
                create view SceneInArticle as
                select
                    sip.scene_id as scene_id,
                    a.name as article_name,
                    a.id as article_id
                from Articles a
                inner join Packages p on p.Uid = a.package_uid
                inner join ScenesInPackage sip on sip.package_id = p.id
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Adds organisation_uid to Articles as an INTEGER, and existing rows read 0 through the
	/// default.
	/// </summary>
	[ScriptId("882c9fea-fc31-4e0d-8c5d-5cdc907bbef5")]
	[ScriptOrder(27)]
	public class AddedOrganisationUidColumnToArticle : IDataMigrationScript 
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = "ALTER TABLE Articles ADD COLUMN organisation_uid INTEGER DEFAULT 0";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Rebuilds Players as Player keyed by a text GUID. The staging table _Players keeps the old
	/// integer id next to the new uuid, and the later line and membership scripts join on that pair
	/// to translate integer player references into the new ids.
	/// </summary>
	[ScriptId("941f8bdf-d91a-44fd-ad6e-c191e26de8af")]
	[ScriptOrder(31)]
	public class PreparePlayerTableForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// The staging insert takes columns by position and supplies NULL for uuid, so the
			// SELECT list must match the _Players column order one for one.
			cmd.CommandText = @"
                CREATE TABLE _Players ( id INTEGER PRIMARY KEY AUTOINCREMENT, uuid TEXT,  player_number INTEGER, block INTEGER,
                    stickside TEXT, position TEXT, email TEXT, phone TEXT, first_name TEXT, 
                    last_name TEXT, application_type TEXT, send_invitation INTEGER, 
                    user_status TEXT);

                INSERT INTO _Players SELECT id, null, player_number, block,
                    stickside, position, email, phone , first_name, last_name, application_type, send_invitation, 
                    user_status FROM Players;
            ";
			cmd.ExecuteNonQuery();
			
			// Ids are collected into a list first, and the reader is disposed before the same
			// command is reused for the updates below.
			List<int> ids = new List<int>();
			
			cmd.CommandText = "SELECT id FROM _Players";
			
			using(SqliteDataReader reader = cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					ids.Add(reader.GetInt32(0));
				}
			}
			
			// Runs one UPDATE per row, each with a fresh GUID. For example, ids 1 and 2 become two
			// UPDATEs with two different random uuids.
			cmd.CommandText = "UPDATE _Players SET uuid = @uuid WHERE id=@id";
			
			foreach(int id in ids)
			{
				// Parameters are added on every iteration and cleared after execution, so each
				// UPDATE sees exactly one @id and one @uuid.
				cmd.Parameters.Add(new SqliteParameter("@id", id));
				cmd.Parameters.Add(new SqliteParameter("@uuid", System.Guid.NewGuid().ToString()));
				
				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}
			
			// The new table is named Player, not Players. Its id is the staged uuid, compared
			// without regard to case.
			cmd.CommandText = @"
                DROP TABLE Players;

                CREATE TABLE Player (id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE,
                    player_number INTEGER, block INTEGER, stickside TEXT, position TEXT, 
                    email TEXT, phone TEXT, first_name TEXT, last_name TEXT, 
                    application_type TEXT, send_invitation INTEGER, 
                    user_status TEXT);

                INSERT INTO Player SELECT  uuid as id, player_number, block,
                    stickside, position, email, phone , first_name, last_name, application_type, send_invitation, 
                    user_status FROM _Players";
			
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Applies the same staging pattern to Team. _Team also keeps lineup_id: the rebuilt Team drops
	/// that column, but the line migration reads it to find each line's team.
	/// </summary>
	[ScriptId("FC1D8EBD-19C6-499D-8F64-6611FF01CAF6")]
	[ScriptOrder(32)]
	public class PreapreTeamTableForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
                CREATE TABLE _Team (id INTEGER, uuid TEXT, name TEXT, lineup_id INTEGER);

                INSERT INTO _Team SELECT id, null, name, lineup_id FROM Team;
            ";
			cmd.ExecuteNonQuery();
			
			List<int> ids = new List<int>();
			
			cmd.CommandText = "SELECT id FROM _Team";
			
			using(SqliteDataReader reader = cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					ids.Add(reader.GetInt32(0));
				}
			}
			
			cmd.CommandText = "UPDATE _Team SET uuid = @uuid WHERE id=@id";
			
			foreach(int id in ids)
			{
				cmd.Parameters.Add(new SqliteParameter("@id", id));
				cmd.Parameters.Add(new SqliteParameter("@uuid", System.Guid.NewGuid().ToString()));
				
				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}
			
			// Team must be dropped before the new table with the same name is created, otherwise
			// the CREATE fails on the existing name.
			cmd.CommandText = @"
                DROP TABLE Team;

                CREATE TABLE Team ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT);

                INSERT INTO Team SELECT  uuid as id, name FROM _Team;
            ";
			
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Moves Lineup and Line_In_Lineup into staging tables and rebuilds Lines as Line. Integer
	/// player ids are replaced with player uuids, and the lineup link is replaced with the owning
	/// team's uuid.
	/// </summary>
	[ScriptId("b84b327e-236e-4165-8c20-fc30b01f6ebe")]
	[ScriptOrder(33)]
	public class PreapreLinesTableForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// Lineup and Line_In_Lineup are each copied and then dropped, so the _Lines insert
			// reads only staging tables. The six LEFT JOINs keep a line even when a position is
			// empty or points at a missing player, leaving that position NULL. The INNER JOINs
			// drop lines that sit in no lineup or whose lineup has no team. order_number takes the
			// Line_In_Lineup row id.
			cmd.CommandText = @"
                CREATE TABLE _Lineup ( id INTEGER, name TEXT);
                INSERT INTO _Lineup SELECT id, name FROM Lineup;
                DROP TABLE Lineup;

                CREATE TABLE _Line_In_Lineup ( id INTEGER, line_id INTEGER, lineup_id INTEGER);
                INSERT INTO _Line_In_Lineup SELECT id, line_id, lineup_id FROM Line_In_Lineup;
                DROP TABLE Line_In_Lineup;

                CREATE TABLE _Lines ( id INTEGER, uuid TEXT, left_defender TEXT, right_defender TEXT, 
                    left_wing INTEGER, right_wing TEXT, center TEXT, name TEXT, goaltender TEXT, color TEXT, team_id INTEGER, team_uuid TEXT, order_number INTEGER);
                
                INSERT INTO _Lines
                    SELECT
	                    l.id as id,
                        NULL as uuid,
	                    ld.uuid as left_defender,
	                    rd.uuid as right_defender,
	                    lw.uuid as left_wing,
	                    rw.uuid as right_wing,
	                    c.uuid as center,
	                    l.name as name,
	                    g.uuid as goaltender,
	                    l.color as color,
                        t.id as team_id,
                        t.uuid as team_uuid,
                        lil.id as order_number
                    FROM Lines l
	                    LEFT JOIN _Players g ON g.id = l.goaltender
	                    LEFT JOIN _Players ld ON ld.id = l.left_defender
	                    LEFT JOIN _Players rd ON rd.id = l.right_defender
	                    LEFT JOIN _Players lw ON lw.id = l.left_wing
	                    LEFT JOIN _Players c ON c.id = l.center
	                    LEFT JOIN _Players rw ON rw.id = l.right_wing
                        INNER JOIN _Line_In_Lineup lil ON l.id = lil.line_id
                        INNER JOIN _Lineup lu ON lu.id = lil.lineup_id
                        INNER JOIN _Team t ON t.lineup_id = lu.id;
            ";
			cmd.ExecuteNonQuery();
			
			// Collects one id per _Lines row, reading everything before any update runs, as in the
			// player script.
			List<int> ids = new List<int>();
			
			cmd.CommandText = "SELECT id FROM _Lines";
			
			using(SqliteDataReader reader = cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					ids.Add(reader.GetInt32(0));
				}
			}
			
			// Gives each staged line its own random uuid, which becomes the Line primary key
			// below.
			cmd.CommandText = "UPDATE _Lines SET uuid = @uuid WHERE id=@id";
			
			foreach(int id in ids)
			{
				cmd.Parameters.Add(new SqliteParameter("@id", id));
				cmd.Parameters.Add(new SqliteParameter("@uuid", System.Guid.NewGuid().ToString()));
				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}
			
			// The player columns carry _Players uuids, which are the same values stored as Player
			// ids, so the foreign keys point at rebuilt players. team_id takes the team uuid.
			// ORDER BY order_number inserts lines in their old Line_In_Lineup order.
			cmd.CommandText = @"
                DROP TABLE Lines;

                CREATE TABLE Line ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, left_defender TEXT, right_defender TEXT, 
                    left_wing INTEGER, right_wing TEXT, center TEXT, name TEXT, goaltender TEXT, color TEXT, team_id TEXT,
                    FOREIGN KEY (left_defender) REFERENCES Player(id),
                    FOREIGN KEY (right_defender) REFERENCES Player(id),
                    FOREIGN KEY (left_wing) REFERENCES Player(id),
                    FOREIGN KEY (right_wing) REFERENCES Player(id),
                    FOREIGN KEY (center) REFERENCES Player(id),
                    FOREIGN KEY (goaltender) REFERENCES Player(id),
                    FOREIGN KEY (team_id) REFERENCES Team(id));
                
                INSERT INTO Line SELECT uuid as id, left_defender, right_defender, left_wing, right_wing, center, name, goaltender, color, team_uuid as team_id FROM _Lines ORDER BY order_number;	
            ";
			
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Rebuilds Player_In_Team as PlayerInTeam, keyed by player and team uuids. The inner joins
	/// against _Players and _Team drop memberships whose player or team no longer exists in the
	/// staging tables.
	/// </summary>
	[ScriptId("34b2197d-d8db-492e-9a29-9318ae995d45")]
	[ScriptOrder(34)]
	public class PreparePlayerInTeamTableForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// The DELETE keeps only the lowest id for each player and team pair, because the new
			// UNIQUE(player_id, team_id) would reject duplicates. For example, rows 4 and 9 for
			// the same pair leave only row 4.
			cmd.CommandText = @"
                CREATE TABLE _PlayerInTeam ( id INTEGER, player_id INTEGER, team_id INTEGER, player_uuid TEXT, team_uuid TEXT);

                INSERT INTO _PlayerInTeam 
                SELECT 
                    pit.id as id,
                    p.id as player_id, 
                    t.id as team_id, 
                    p.uuid as player_uuid, 
                    t.uuid as team_uuid 
                FROM Player_In_Team pit
                INNER JOIN _Players p ON p.id = player_id
                INNER JOIN _Team t ON t.id = team_id;

                DELETE FROM _PlayerInTeam
                WHERE id NOT IN (
                    SELECT MIN (id)
                    FROM _PlayerInTeam
                    GROUP BY player_uuid, team_uuid
                );

                DROP TABLE Player_In_Team;

                CREATE TABLE PlayerInTeam (player_id TEXT NOT NULL COLLATE NOCASE, team_id TEXT NOT NULL COLLATE NOCASE, 
                    FOREIGN KEY (player_id) REFERENCES Player(id),
                    FOREIGN KEY (team_id) REFERENCES Team(id),
                    UNIQUE(player_id, team_id));

                INSERT INTO PlayerInTeam SELECT  player_uuid as player_id, team_uuid as team_id FROM _PlayerInTeam;
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Replaces PlayersInLine, whose source tables Lines, Players and Line_In_Lineup were dropped
	/// by the previous scripts, with PlayerInLine built on Line and Player. Rows now carry the
	/// line's team_id instead of a lineup id, and a position with no matching player yields no row.
	/// </summary>
	[ScriptId("e955cefa-5a4e-4c12-8082-34fb482288bf")]
	[ScriptOrder(37)]
	public class ChangePlayerInLineView : IDataMigrationScript 
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
				drop view PlayersInLine;
				create view PlayerInLine as
				select 
					line.team_id as team_id,
					line.id as line_id,
					'left_defender' as position_in_line,
					player.*
				from Line line
				inner join Player player on player.id = line.left_defender
				union all
				select 
					line.team_id as team_id,
					line.id as line_id,
					'right_defender' as position_in_line,
					player.* 
				from Line line
				inner join Player player on player.id = line.right_defender
				union all
				select 
					line.team_id as team_id,
					line.id as line_id,
					'goaltender' as position_in_line,
					player.* 
				from Line line
				inner join Player player on player.id = line.goaltender
				union all
				select 
					line.team_id as team_id,
					line.id as line_id,
					'left_wing' as position_in_line,
					player.* 
				from Line line
				inner join Player player on player.id = line.left_wing
				union all
				select 
					line.team_id as team_id,
					line.id as line_id,
					'right_wing' as position_in_line,
					player.* 
				from Line line
				inner join Player player on player.id = line.right_wing
				union all
				select 
					line.team_id as team_id,
					line.id as line_id,
					'center' as position_in_line,
					player.* 
				from Line line
				inner join Player player on player.id = line.center
            ";
			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Seeds Tags with six entries, each pairing a string_id with its display name.
	/// </summary>
	[ScriptId("559946da-9d78-4150-95b8-2840a1fe09c1")]
	[ScriptOrder(38)]
	public class AddInitialTags : IDataMigrationScript 
	{
		/// <summary>
		/// The Key becomes string_id and the Value becomes name. The later tag migration reads
		/// string_id to decide how each tag's uuid is chosen.
		/// </summary>
		List<KeyValuePair<string, string>> tags = new List<KeyValuePair<string, string>>()
		{
			new KeyValuePair<string, string>("PASSING", "PASSING"),
			new KeyValuePair<string, string>("SHOOTING", "SHOOTING"),
			new KeyValuePair<string, string>("SKATING", "SKATING"),
			new KeyValuePair<string, string>("STICK_HANDLING", "STICK-HANDLING"),
			new KeyValuePair<string, string>("TACTICS", "TACTICS"),
			new KeyValuePair<string, string>("WARMUP", "WARM UP")
		};
		
		public void Migrate(SqliteCommand cmd)
		{
			// SQLite returns COUNT(*) as a 64-bit integer, hence the cast to long. Seeding happens
			// only on an empty table, so a single existing tag skips all six inserts.
			cmd.CommandText = "SELECT COUNT(*) FROM Tags";
			if (((long)cmd.ExecuteScalar()) == 0)
			{
				cmd.CommandText = "INSERT INTO Tags (string_id, name, can_be_renamed, can_be_removed) VALUES(@string_id, @name, @can_be_renamed, @can_be_removed)";
				
				for (int i = 0; i < tags.Count; i++) 
				{
					KeyValuePair<string, string> tag = tags[i];
					
					// The four parameters are rebuilt for every tag and cleared after the insert,
					// so the same command text is reused without values left over from the
					// previous tag.
					cmd.Parameters.Add(new SqliteParameter("@string_id", tag.Key));
					cmd.Parameters.Add(new SqliteParameter("@name", tag.Value));
					cmd.Parameters.Add(new SqliteParameter("@can_be_renamed", DbType.AnsiString));
					cmd.Parameters.Add(new SqliteParameter("@can_be_removed", DbType.AnsiString));
					
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();
				}
			}
		}
	}
	
	/// <summary>
	/// Seeds Levels the same way as the tag seed, with eight string_id and name pairs, and only
	/// when Levels is empty.
	/// </summary>
	[ScriptId("38a280bc-8c07-449a-bf30-cd309fbe718d")]
	[ScriptOrder(39)]
	public class AddInitialLevels : IDataMigrationScript 
	{
		List<KeyValuePair<string, string>> levels = new List<KeyValuePair<string, string>>()
		{
			new KeyValuePair<string, string>("PROF", "PRO"),
			new KeyValuePair<string, string>("SEMIPRO", "SEMIPRO"),
			new KeyValuePair<string, string>("ELITE", "17-20"),
			new KeyValuePair<string, string>("NOVICE", "15-16"),
			new KeyValuePair<string, string>("MINI", "13-14"),
			new KeyValuePair<string, string>("MOSKITO", "11-12"),
			new KeyValuePair<string, string>("PICCOLO", "08-10"),
			new KeyValuePair<string, string>("BAMBINI", "UNDER 7")
		};
		
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = "SELECT COUNT(*) FROM Levels";
			if (((long)cmd.ExecuteScalar()) == 0)
			{
				cmd.CommandText = "INSERT INTO Levels (string_id, name, can_be_renamed, can_be_removed) VALUES(@string_id, @name, @can_be_renamed, @can_be_removed)";
				
				for (int i = 0; i < levels.Count; i++) 
				{
					KeyValuePair<string, string> tag = levels[i];
					
					cmd.Parameters.Add(new SqliteParameter("@string_id", tag.Key));
					cmd.Parameters.Add(new SqliteParameter("@name", tag.Value));
					// The object cast passes 1 as the parameter's value, so each seeded level is
					// inserted with can_be_renamed set to 1.
					cmd.Parameters.Add(new SqliteParameter("@can_be_renamed", (object)1));
					cmd.Parameters.Add(new SqliteParameter("@can_be_removed", DbType.AnsiString));
					
					cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds Tags as Tag keyed by a text uuid. Unlike the player, team and line scripts, the
	/// uuid is not always random.
	/// </summary>
	[ScriptId("939f2865-e8d7-45ab-863a-f43dbfc8c890")]
	[ScriptOrder(40)]
	public class PrepareTagsForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
                CREATE TABLE _Tags ( id INTEGER, uuid TEXT, string_id TEXT, name TEXT, can_be_renamed INTEGER, can_be_removed INTEGER);

                INSERT INTO _Tags SELECT id, null, string_id, name, can_be_renamed, can_be_removed FROM Tags;
            ";
			cmd.ExecuteNonQuery();
			
			List<KeyValuePair<int, string>> ids = new List<KeyValuePair<int, string>>();
			
			// string_id is read together with id because it decides how each row's uuid is
			// produced.
			cmd.CommandText = "SELECT id, string_id FROM _Tags";
			
			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					ids.Add(new KeyValuePair<int, string>(reader.GetInt32(0), reader.GetString(1)));
				}
			}
			
			cmd.CommandText = "UPDATE _Tags SET uuid = @uuid WHERE id=@id";

			foreach (KeyValuePair<int, string> keyVal in ids)
			{
                // A random GUID is the default. When TagMapper.IsLegacyKey accepts the string_id,
                // the value from TagMapper.GetGuidFromKey replaces it.
                string uuid = System.Guid.NewGuid().ToString();
                if (TagMapper.IsLegacyKey(keyVal.Value))
                {
                    uuid = TagMapper.GetGuidFromKey(keyVal.Value).ToString();
                }

				cmd.Parameters.Add(new SqliteParameter("@id", keyVal.Key));
				cmd.Parameters.Add(new SqliteParameter("@uuid", uuid));

				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}

			// The rebuilt Tag table drops string_id, so from here on tags are identified only by
			// their uuid.
			cmd.CommandText = @"
                DROP TABLE Tags;

                CREATE TABLE Tag ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT, can_be_renamed INTEGER, can_be_removed INTEGER);

                INSERT INTO Tag SELECT  uuid as id, name, can_be_renamed, can_be_removed FROM _Tags;
            ";

			cmd.ExecuteNonQuery();
		}
	}
	
	/// <summary>
	/// Creates FileContent keyed by a case-insensitive text id, then makes a files folder under
	/// Application.persistentDataPath. The existence check skips creation when the folder is
	/// already there.
	/// </summary>
	[ScriptId("732cd60d-5755-4676-b3e1-b9b9118012e0")]
	[ScriptOrder(41)]
	public class AddFileContentTable : IDataMigrationScript 
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
                CREATE TABLE FileContent (id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT NOT NULL, additional_info TEXT);
            ";
			cmd.ExecuteNonQuery();
			string filesPath = Application.persistentDataPath + "/files/";
			if (!Directory.Exists (filesPath))
			{
				Directory.CreateDirectory (filesPath);
			}
		}
	}
	
	/// <summary>
	/// Applies the tag migration's staging and keying steps to Levels. Here LevelMapper decides
	/// which string_ids take their uuid from LevelMapper.GetGuidFromKey instead of a random GUID.
	/// </summary>
	[ScriptId("553c358f-4dbf-4c65-9533-3667cb483996")]
	[ScriptOrder(41)]
	public class PrepareLevelsForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			cmd.CommandText = @"
                CREATE TABLE _Levels ( id INTEGER, uuid TEXT, string_id TEXT, name TEXT, can_be_renamed INTEGER, can_be_removed INTEGER);

                INSERT INTO _Levels SELECT id, null, string_id, name, can_be_renamed, can_be_removed FROM Levels;
            ";
			cmd.ExecuteNonQuery();

			List<KeyValuePair<int, string>> ids = new List<KeyValuePair<int, string>>();

			cmd.CommandText = "SELECT id, string_id FROM _Levels";

			using (SqliteDataReader reader = cmd.ExecuteReader())
			{
				while(reader.Read())
				{
                    ids.Add(new KeyValuePair<int, string>(reader.GetInt32(0), reader.GetString(1)));
				}
			}

			cmd.CommandText = "UPDATE _Levels SET uuid = @uuid WHERE id=@id";

			foreach (KeyValuePair<int, string> keyVal in ids)
			{
                // A random uuid is used unless LevelMapper.IsLegacyKey accepts the level's
                // string_id.
                string uuid = System.Guid.NewGuid().ToString();
                if (LevelMapper.IsLegacyKey(keyVal.Value))
                {
                    uuid = LevelMapper.GetGuidFromKey(keyVal.Value).ToString();
                }
				cmd.Parameters.Add(new SqliteParameter("@id", keyVal.Key));
                cmd.Parameters.Add(new SqliteParameter("@uuid", uuid));

				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
			}

			// Like Tag, the rebuilt Level keeps can_be_renamed and can_be_removed but drops
			// string_id, and each level's id is its staged uuid.
			cmd.CommandText = @"
                DROP TABLE Levels;

                CREATE TABLE Level ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT, can_be_renamed INTEGER, can_be_removed INTEGER);

                INSERT INTO Level SELECT  uuid as id, name, can_be_renamed, can_be_removed FROM _Levels;
            ";

			cmd.ExecuteNonQuery();
		}
	}
}
