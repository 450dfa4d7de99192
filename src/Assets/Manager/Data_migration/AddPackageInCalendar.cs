/*
 * Creates PackageInCalendar, whose primary key is also a reference to Package(id), so a package
 * can have at most one calendar date.
 */
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
    [ScriptId("a4fc4965-bf92-4561-b166-804e243a71be")]
    [ScriptOrder(54)]
    public class AddPackageInCalendar : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            // The view inner-joins on that id, so only packages with a calendar row appear, each
            // shown with its date.
            cmd.CommandText = @"
                CREATE TABLE PackageInCalendar (id TEXT PRIMARY KEY NOT NULL, date DATETIME NOT NULL, 
                    FOREIGN KEY (id) REFERENCES Package(id));

                CREATE VIEW PackageInCalendarBrowse AS
                    SELECT
                        p.*,
                        pic.date
                    FROM Package p
                    INNER JOIN PackageInCalendar pic ON pic.Id = p.Id
            ";

            cmd.ExecuteNonQuery();
        }
    }
}
