namespace Assets.Manager.Data_migration
{
    using SqliteExtensions.DataMigration;
    using Mono.Data.Sqlite;

    // The organisation a drill was published to (ArticleBrowserViewModel sets it), 0 for none, as on Articles.
    [ScriptId("30f684e1-34a3-4e56-a556-b1c2a8920f9c")]
    [ScriptOrder(83)]
    public class AddedOrganisationUidToScene : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            cmd.CommandText = "ALTER TABLE Scene ADD COLUMN organisation_uid INTEGER DEFAULT 0";
            cmd.ExecuteNonQuery();
        }
    }
}
