/*
 * Writes log entries for rows that already exist. Each table is read through Query<T>, and the
 * resulting objects are passed with one JSON serializer to LogInsertMany or LogUpdateMany. The
 * calls run in the fixed order shown. Player and Team come before PlayerInTeam and Line, Scene
 * comes before SceneTag and SceneLevel, and Package comes before SceneInPackage.
 */
using TELTALIA;
using TELTALIA.Models.Queryable;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Logging;
using SqliteExtensions.SimpleOrm;

namespace Assets.Manager.Data_migration
{
    [ScriptId("91cb419f-5cf1-4529-8863-7d23914874c5")]
    [ScriptOrder(52)]
    public class AddedExistingDataToLogTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            var jSerializer = new JsonSerializer();

            cmd.LogInsertMany(cmd.Query<Player>("SELECT * FROM Player"), jSerializer);
            cmd.LogInsertMany(cmd.Query<Team>("SELECT * FROM Team"), jSerializer);
            cmd.LogInsertMany(cmd.Query<Line>("SELECT * FROM Line"), jSerializer);
            cmd.LogInsertMany(cmd.Query<PlayerInTeam>("SELECT * FROM PlayerInTeam"), jSerializer);
            // Only Tag rows with can_be_removed = 1 are logged. Tags with 0 get no entry.
            cmd.LogInsertMany(cmd.Query<Tag>("SELECT * FROM Tag WHERE can_be_removed = 1"), jSerializer);
            // Level rows are split by the same flag: those with 0 are logged as updates and those
            // with 1 as inserts.
            cmd.LogUpdateMany(cmd.Query<Level>("SELECT * FROM Level WHERE can_be_removed = 0"), jSerializer);
            cmd.LogInsertMany(cmd.Query<Level>("SELECT * FROM Level WHERE can_be_removed = 1"), jSerializer);
            cmd.LogInsertMany(cmd.Query<Scene>("SELECT * FROM Scene"), jSerializer);
            cmd.LogInsertMany(cmd.Query<SceneTag>("SELECT * FROM SceneTag"), jSerializer);
            cmd.LogInsertMany(cmd.Query<SceneLevel>("SELECT * FROM SceneLevel"), jSerializer);
            // Packages with a NULL group_id are logged before packages that have one.
            cmd.LogInsertMany(cmd.Query<Package>("SELECT * FROM Package WHERE group_id IS NULL"), jSerializer);
            cmd.LogInsertMany(cmd.Query<Package>("SELECT * FROM Package WHERE group_id IS NOT NULL"), jSerializer);
            cmd.LogInsertMany(cmd.Query<SceneInPackage>("SELECT * FROM SceneInPackage"), jSerializer);
            cmd.LogInsertMany(cmd.Query<Article>("SELECT * FROM Article"), jSerializer);
            cmd.LogInsertMany(cmd.Query<RecievedFile>("SELECT * FROM RecievedFile"), jSerializer);
            cmd.LogInsertMany(cmd.Query<FileContent>("SELECT * FROM FileContent"), jSerializer);
        }
    }
}
