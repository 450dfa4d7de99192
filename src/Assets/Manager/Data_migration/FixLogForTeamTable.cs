/*
 * Rewrites Team entries in the Log table. Each Insert entry that comes directly after an Insert or
 * Update for the same entity key has its Type set to 1.
 */
using TELTALIA;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Logging;
using System.Linq;

namespace Assets.Manager.Data_migration
{
    [ScriptId("c5c3ac70-8981-4084-9828-878ff29cffe7")]
    [ScriptOrder(70)]
    public class FixLogForTeamTable : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd) 
        {
            var jsonSerializer = new JsonSerializer();
            var logs = cmd.QueryLog(@"SELECT * FROM Log WHERE TableName = 'Team'", jsonSerializer);

            // Entries are grouped by EntityKey. For each Insert, the latest earlier entry by
            // OrderNumber is looked up. For example, a key logged as Insert 1, Update 2, Insert 3
            // gets entry 3 rewritten. A first Insert, or an Insert following any other type, is
            // left alone.
            foreach (var group in logs.GroupBy(x => x.EntityKey))
            {
                foreach (var teamLog in group.Where(x => x.Type == LogType.Insert))
                {
                    var prevTeamLog = group.Where(x => x.OrderNumber < teamLog.OrderNumber).OrderByDescending(x => x.OrderNumber).FirstOrDefault();                    
                    if (prevTeamLog != null && 
                        (prevTeamLog.Type == LogType.Insert || prevTeamLog.Type == LogType.Update))
                    {
                        // The command object is reused for every update, so its parameters are
                        // cleared before each one and @id is never bound twice.
                        cmd.CommandText = "UPDATE Log SET Type = 1  WHERE Id = @id";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(new SqliteParameter("@id", teamLog.Id.ToString()));
                        cmd.ExecuteNonQuery();
                    }                    
                }
            }            
        }
    }
}
