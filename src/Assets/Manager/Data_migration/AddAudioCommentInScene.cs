/*
 * Rebuilds the Scene table to add an audio_comment_id column between file_id and is_hidden. It
 * copies every row into a temporary _Scene table, drops Scene, recreates Scene with the wider
 * schema, and copies the rows back with NULL in the new column. All four statements run in one
 * batch through a single ExecuteNonQuery call.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("64f35238-e682-457a-907c-7d7736fb420f")]
    [ScriptOrder(58)]
    public class AddAudioCommentInScene : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // The copy and recreate are needed because SQLite's ALTER TABLE ADD always puts a new
            // column at the end of the table. The rebuild keeps COLLATE NOCASE on id in both
            // tables. No statement drops _Scene, so it stays in the database, and running this
            // batch a second time would fail at CREATE TABLE _Scene.
            cmd.CommandText = @"
                CREATE TABLE _Scene
                        ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT, owner TEXT, description TEXT, 
                        keypoints TEXT, fitness INTEGER, technics INTEGER, tactics INTEGER, fun INTEGER, 
                        defense INTEGER, offense INTEGER, goalie INTEGER, type TEXT, flags INTEGER, preview_id TEXT, 
                        file_id TEXT, is_hidden INTEGER, is_edited INTEGER);

                INSERT INTO _Scene 
                        (id, name, owner, description, keypoints, fitness, technics, tactics, 
                        fun, defense, offense, goalie, type, flags, preview_id, file_id, is_hidden, is_edited)
                    SELECT id, name, owner, description, keypoints, fitness, technics, tactics, 
                        fun, defense, offense, goalie, type, flags, preview_id, file_id, is_hidden, is_edited
                        FROM Scene; 


                DROP TABLE Scene;

                CREATE TABLE Scene
                        ( id TEXT PRIMARY KEY NOT NULL COLLATE NOCASE, name TEXT, owner TEXT, description TEXT, 
                        keypoints TEXT, fitness INTEGER, technics INTEGER, tactics INTEGER, fun INTEGER, 
                        defense INTEGER, offense INTEGER, goalie INTEGER, type TEXT, flags INTEGER, preview_id TEXT, 
                        file_id TEXT,  audio_comment_id TEXT, is_hidden INTEGER, is_edited INTEGER);

                INSERT INTO Scene 
                        (id, name, owner, description, keypoints, fitness, technics, tactics, 
                        fun, defense, offense, goalie, type, flags, preview_id, file_id, audio_comment_id, is_hidden, is_edited)
                    SELECT id, name, owner, description, keypoints, fitness, technics, tactics, 
                        fun, defense, offense, goalie, type, flags, preview_id, file_id, NULL, is_hidden, is_edited
                        FROM _Scene;  
            ";

            // The statements run in the order written. An error in one throws before any later
            // statement runs.
            cmd.ExecuteNonQuery();
        }
    }
}
