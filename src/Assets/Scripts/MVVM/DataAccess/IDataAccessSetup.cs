/*
 * Declares control of a per-user SQLite connection, with a DatabaseChanged event and an
 * IsDatabaseSetup flag.
 */
using Mono.Data.Sqlite;
using System;

namespace TELTALIA.DataAccess
{
    public interface IDataAccessSetup
    {
        event Action DatabaseChanged;
        SqliteConnection DatabaseConnection { get; }
        bool IsDatabaseSetup { get; }
        void SetupDatabaseForUser(int userId);
        void CloseDatabase();
    }
}
