/*
 * Seeds a database that has no teams with one team named "My Team" and twelve Line rows belonging
 * to it, then logs the new Team and Line rows through LogInsertMany. The team count is checked
 * first. Any existing team, whatever its id, makes the script return without inserting or logging
 * anything. The team and line ids are fixed Guid literals, so every database seeded by this script
 * gets the same ids.
 */
using TELTALIA;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;
using SqliteExtensions.Logging;
using SqliteExtensions.SimpleOrm;
using System;
using TELTALIA.Models.Queryable;

namespace Assets.Manager.Data_migration
{
    [ScriptId("b2ff8dd4-f82b-47a4-81f7-7d2324ec6dd0")]
    [ScriptOrder(60)]
    public class AddDefaultTeamIfItDoesNotExist : IDataMigrationScript
    {
        public void Migrate(SqliteCommand cmd)
        {
            var teamId = new Guid("29a161ba-f885-4731-a776-b129b2657a7c");

            Guid[] lineIds = new Guid[]
            {
                Guid.Parse("85b0a6fa-1362-4a84-8b28-c38a3f331f62"),
                Guid.Parse("274a7cd0-c78c-4620-b91c-7194c9726d5e"),
                Guid.Parse("dffe0ac5-f0d6-423b-a3ce-dc32119b59f3"),
                Guid.Parse("841b50aa-e6fb-4879-8821-aed0a92089c3"),
                Guid.Parse("01323e89-e633-4d2d-a0d4-ca82c2da901b"),
                Guid.Parse("d9308e2c-d236-40ac-a505-46b5221e5fed"),
                Guid.Parse("cb6ad2cb-9291-4370-92fd-6347ba1dd916"),
                Guid.Parse("ce264eec-d906-41ad-882c-10761336fbd9"),
                Guid.Parse("4c5cc986-a7ec-42e1-8cb4-3bcfc47bd6a8"),
                Guid.Parse("dcc8bb8d-8dd5-4f4b-b828-56b4ac9d862d"),
                Guid.Parse("662fbedf-676f-477e-8086-0514f555cf47"),
                Guid.Parse("f44d2497-9d85-40f2-88d8-4b598fa2140a")
            };

            cmd.CommandText = "SELECT COUNT(*) FROM Team";
            // COUNT(*) comes back from ExecuteScalar as a 64-bit integer, which is why the result
            // is cast to long.
            var cnt = (long)cmd.ExecuteScalar();
            UnityEngine.Debug.Log(cnt);

            // Seeding is skipped when the count is above zero, for example when one team with some
            // other id already exists.
            if (cnt != 0)
            {
                return;
            }

            cmd.CommandText = "INSERT INTO Team (id, name) VALUES(@id, @name)";
            cmd.Parameters.Add(new SqliteParameter("@id", teamId.ToString()));
            cmd.Parameters.Add(new SqliteParameter("@name", "My Team"));
            cmd.ExecuteNonQuery();

            // The loop inserts one Line row per fixed id, all pointing at teamId, so the twelve
            // ids give twelve rows.
            for (int i = 0; i < lineIds.Length; ++i)
            {
                cmd.CommandText = "INSERT INTO Line (id, team_id) VALUES(@id, @team_id)";
                cmd.Parameters.Add(new SqliteParameter("@id", lineIds[i].ToString()));
                cmd.Parameters.Add(new SqliteParameter("@team_id", teamId.ToString()));
                cmd.ExecuteNonQuery();
            }

            var jSerializer = new JsonSerializer();
            // The inserted rows are read back as Team and Line objects for logging. The Line query
            // selects by team_id, so it returns the twelve lines inserted above.
            cmd.LogInsertMany(cmd.Query<Team>("SELECT * FROM Team WHERE id = '" + teamId.ToString() + "'"), jSerializer);
            cmd.LogInsertMany(cmd.Query<Line>("SELECT * FROM Line WHERE team_id = '" + teamId.ToString() + "'"), jSerializer);
        }
    }
}
