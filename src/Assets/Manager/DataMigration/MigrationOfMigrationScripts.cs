/*
 * Carries the history of the older MigrationSchema table, which holds names like "V1_10__...",
 * into the MigrationScript table as Id/ScriptName pairs. It records every mapped entry whose order
 * number is at or below the highest one found. It then moves MigrationSchema out of the way by
 * copying it into _MigrationSchema and dropping it. Its ScriptOrder of 0 is the lowest among these
 * scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("725dbb93c04443ba811d79312f8a5df4")]
    [ScriptOrder(0)]
    public class MigrationOfMigrationScripts : IDataMigrationScript
    {
        /// <summary>
        /// One legacy entry's replacement record: the Id and ScriptName written to MigrationScript.
        /// </summary>
        private class OldScript
        {
            public Guid Id;
            public string ScriptName;
        }

        /// <summary>
        /// Keys are legacy names as stored in MigrationSchema.script, and only the number between
        /// the first "_" and "__" is used, so keys with or without ".sql" work alike. Each Id
        /// equals the ScriptId of the matching class; for example, V1_18 pairs with
        /// AddedApplicationTypeToPlayers.
        /// </summary>
        private Dictionary<string, OldScript> mapper = new Dictionary<string, OldScript>
        {
            {"V1_10__levels_and_tags_initial_table.sql", new OldScript {Id = new Guid("5486f4a3-b188-45f3-8f86-14f34464967b"), ScriptName = "LevelsAndTagsInitialTable"}},
            {"V1_1__packages_initial_table.sql", new OldScript {Id = new Guid("de8bfce7-8e7f-44c3-822c-a6adcfc4d581"), ScriptName = "PackagesInitalTable"}},
            {"V1_2__packages_add_last_updated_field.sql", new OldScript {Id = new Guid("cdada354-1997-4a92-8bc4-52cd48b7def1"), ScriptName = "PackagesAddLastUpdateField"}},
            {"V1_3__scenes_initial_table.sql", new OldScript {Id = new Guid("ad42f92c-b5eb-4ddc-a701-1028aedbe8a5"), ScriptName = "ScenesInitialTable"}},
            {"V1_4__scenes_in_package_initial_table.sql", new OldScript {Id = new Guid("c139f7a6-e89e-49dc-9eb0-fb6f8f3e800d"), ScriptName = "ScenesInPackagesInitialTable"}},
            {"V1_5__roster_initial_schema.sql", new OldScript {Id = new Guid("063595e6-d6ec-4b69-8e50-1abfe60aaa74"), ScriptName = "RosterInitialSchema"}},
            {"V1_6__lineup_initial_schema.sql", new OldScript {Id = new Guid("00c2804e-9495-4832-bf1d-e995eab3ad94"), ScriptName = "LineupInitialSchema"}},
            {"V1_7__lineup_add_color_and_goaltender.sql", new OldScript {Id = new Guid("23cf15ff-17d2-44ad-af7e-5ea7a0dbb75f"), ScriptName = "LineupAddColorAndGoaltender"}},
            {"V1_8__roster_add_player_fullname.sql", new OldScript {Id = new Guid("6144107e-8434-4d73-b7a7-af67bc1427ce"), ScriptName = "RosterAddPlayerFullname"}},
            {"V1_9__scene_add_times.sql", new OldScript {Id = new Guid("988b026f-9fed-4f27-b2c1-87a993ee3d80"), ScriptName = "SceneAddTimes"}},
            {"V1_11__added_flag_previewName_fileName_to_scenes", new OldScript {Id = new Guid("c71df282-dc28-419c-ab7a-434c5c28a763"), ScriptName = "AddedFlagAndPreviewNameToScenes"}},
            {"V1_12__added_lineupId_to_team", new OldScript {Id = new Guid("23b0d7bb-30c2-47ac-ac7b-e7394ce4b602"), ScriptName = "AddedLineupIdToTeam"}},
            {"V1_13__article_initial_table", new OldScript {Id = new Guid("95ed8f3e-0485-4247-be1e-ce713b319d23"), ScriptName = "ArticleInitialTable"}},
            {"V1_14__recieved_file_initial_table", new OldScript {Id = new Guid("46828e4b-e857-469f-ba7b-45de56f7fdce"), ScriptName = "RecievedFileInitialTable"}},
            {"V1_15__added_is_deleted_scene_id_to_recieved_files", new OldScript {Id = new Guid("4b20f924-e013-4d42-b5ed-f0957ef41e30"), ScriptName = "AddedIsDeletedSceneToRecievedFile"}},
            {"V1_16__delete_recieved_packages", new OldScript {Id = new Guid("a17cebb0-48dc-4e2b-bcdd-0ce1079a8e52"), ScriptName = "DeleteRecievedPackages"}},
            {"V1_17__added_is_hidden_to_scenes", new OldScript {Id = new Guid("a3867578-249d-4df2-b099-f41a9c3a116c"), ScriptName = "AddedIsHiddenToScene"}},
            {"V1_18__added_application_type_to_players", new OldScript {Id = new Guid("c78e12a9-932e-458c-832d-5b0c50019f8e"), ScriptName = "AddedApplicationTypeToPlayers"}},
            {"V1_19__added_send_invitation_to_players", new OldScript {Id = new Guid("26eece1b-6bc3-485b-8b7d-702db6c12909"), ScriptName = "AddedSendInvitationToPlayers"}},
            {"V1_20__adjust_scene_uids", new OldScript {Id = new Guid("63b08805-eb53-4ee3-8c1e-4bd682898f1d"), ScriptName = "AdjustSceneUids"}},
            {"V1_21__added_user_status_to_players", new OldScript {Id = new Guid("c082d4d8-a2fd-4a6c-abd0-e126c97335f9"), ScriptName = "AddedUserStatusToPlayer"}},
            {"V1_22__added_is_edited_to_Scenes", new OldScript {Id = new Guid("09071dbf-e64b-48fe-bc88-ac69d8d663f9"), ScriptName = "AddedIsEditedToScenes"}},
            {"V1_23__added_background_color", new OldScript {Id = new Guid("b4806437-462c-42a2-af38-9dae798b555a"), ScriptName = "AddedBackgroundColor"}},
            {"V1_24__players_in_line_view", new OldScript {Id = new Guid("1f55b409-b402-46f7-b532-1e40db3049e6"), ScriptName = "AddPlayersInLineView"}},
            {"V1_25__groupId_in_packages_to_null", new OldScript {Id = new Guid("f129a83d-c51e-4cc9-b24c-bd6b7468e70c"), ScriptName = "GroupIdInPackagesToNull"}},
            {"V1_26__added_ScnesInArticle", new OldScript {Id = new Guid("9cfbcb4f-d8fe-4f26-8198-1db953bcb5a1"), ScriptName = "AddSceneInArticleView"}},
            {"V1_27__added_organisation_uid_column_to_articles", new OldScript {Id = new Guid("882c9fea-fc31-4e0d-8c5d-5cdc907bbef5"), ScriptName = "AddedOrganisationUidColumnToArticle"}},
            {"V1_28__chnaged_PlayersInLine_view", new OldScript {Id = new Guid("d813cc8b-68d9-4426-9327-09e661c910be"), ScriptName = "ChangePlayersInLineView"}},
        };
        
        public void Migrate(SqliteCommand cmd)
        {
            // IF NOT EXISTS gives a fresh database an empty table, so the read and the final copy
            // below still succeed.
            cmd.CommandText = @"CREATE TABLE IF NOT EXISTS MigrationSchema ( id INTEGER PRIMARY KEY AUTOINCREMENT, script varchar(100) );";
            cmd.ExecuteNonQuery();

            var items = new List<string>();

            cmd.CommandText = @"
                SELECT script FROM MigrationSchema;
            ";
            string maxScript;
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    items.Add(reader.GetString(0));
                }
            }
            // Orders by the parsed number, not by text; as strings "V1_9__..." would outrank
            // "V1_10__...", numerically 10 wins.
            maxScript = items.OrderByDescending(x => getScriptOrderNumber(x)).FirstOrDefault();

            // An empty MigrationSchema gives null here, so nothing is recorded, but the table is
            // still moved below.
            if (maxScript != null)
            {
                cmd.CommandText = "INSERT INTO MigrationScript (Id, ScriptName) VALUES(@Id, @ScriptName)";
                foreach (var item in mapper)
                {
                    // Each entry is checked on its own against the maximum, so the dictionary's
                    // enumeration order does not matter. With a maximum of 12, entries 1 to 12 are
                    // inserted and 13 to 28 are skipped.
                    if (getScriptOrderNumber(item.Key) > getScriptOrderNumber(maxScript)) continue;

                    var value = item.Value;
                    
                    // The Guid is stored in its string form.
                    cmd.Parameters.Add(new SqliteParameter("@Id", value.Id.ToString()));
                    cmd.Parameters.Add(new SqliteParameter("@ScriptName", value.ScriptName));

                    cmd.ExecuteNonQuery();
                    
                    // Clearing here keeps the next iteration from adding a second @Id and
                    // @ScriptName to the same command.
                    cmd.Parameters.Clear();
                }
            }

            // Afterwards no MigrationSchema table exists under that name. The SELECT * copy works
            // because both tables have the same two columns in the same order.
            cmd.CommandText = @"
				CREATE TABLE _MigrationSchema ( id INTEGER PRIMARY KEY AUTOINCREMENT, script varchar(100) );
				INSERT INTO _MigrationSchema SELECT * FROM MigrationSchema;
				DROP TABLE MigrationSchema;
			";
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Extracts the order number from a legacy name. For "V1_10__levels...", the start is
        /// IndexOf("_") = 2 plus 1 = 3, the end is IndexOf("__") = 5, and Substring(3, 2) gives
        /// "10", which parses to 10. For "V1_1__..." the result is Substring(3, 1) = "1".
        /// </summary>
        public int getScriptOrderNumber(string scriptName)
        {
            var indexStart = scriptName.IndexOf("_") + "_".Length;
            var indexEnd = scriptName.IndexOf("__");

            // A name without "__", or without digits between the markers, throws here, either from
            // Substring or from int.Parse.
            return int.Parse(scriptName.Substring(indexStart, indexEnd - indexStart));
        }
    }
}
