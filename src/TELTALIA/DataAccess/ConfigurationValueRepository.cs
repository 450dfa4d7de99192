/*
 * Reads and writes ConfigurationValue rows on the raw connection through the SimpleOrm extensions.
 * Values are mapped between the model's Key and Value and the row's key and value fields.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using SqliteExtensions.SimpleOrm;
using TELTALIA.Models;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// The remote app configuration cached in the user's database. Written directly, not synchronized: every
    /// client gets it from the server (and may save it while a synchronization runs).
    /// </summary>
    public class ConfigurationValueRepository
    {
        private SqliteConnection _connection;

        public ConfigurationValueRepository(SqliteConnection connection)
        {
            _connection = connection;
        }

        public IEnumerable<ConfigurationValue> GetAll()
        {
            // ToList materialises the mapped models before they are returned.
            return _connection.Query<Queryable.ConfigurationValue>("SELECT * FROM ConfigurationValue")
                .Select(x => new ConfigurationValue { Key = x.key, Value = x.value }).ToList();
        }

        public void Save(IEnumerable<ConfigurationValue> toInsert, IEnumerable<ConfigurationValue> toUpdate)
        {
            // The inserts and the updates share one transaction. If either throws, Commit is
            // skipped and disposing the transaction rolls both back.
            using (var transaction = _connection.BeginTransaction())
            {
                using (var command = _connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    // Neither argument may be null, because Select is called on both.
                    command.InsertMany(toInsert.Select(toQueryable).ToList());
                    command.UpdateMany(toUpdate.Select(toQueryable).ToList());
                }
                transaction.Commit();
            }
        }

        private static Queryable.ConfigurationValue toQueryable(ConfigurationValue value)
        {
            return new Queryable.ConfigurationValue { key = value.Key, value = value.Value };
        }
    }
}
