namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;

    /// <summary>
    /// Adds a nullable animation_id text column to Scene; existing rows get NULL, since no default
    /// is given.
    /// </summary>
    [ScriptId("e6894c0a-157d-4418-8cc6-0c9101e2ebe9")]
    [ScriptOrder(75)]
    public class AddedAnimationIdToScene : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = @"
                ALTER TABLE Scene
                  ADD animation_id TEXT;
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
