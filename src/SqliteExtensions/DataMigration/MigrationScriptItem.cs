/*
 * Reads a migration script's id and order from its class attributes once, at construction, so that
 * DataMigrator can sort and record it.
 */
using System;

namespace SqliteExtensions.DataMigration
{
    public class MigrationScriptItem
    {
        public Guid ScriptId { get; private set; }
        public int Order { get; private set; }
        public IDataMigrationScript MigrationScript { get; private set; }

        public MigrationScriptItem(IDataMigrationScript migrationScript)
        {
            var type = migrationScript.GetType();
            MigrationScript = migrationScript;
            // The script type must carry [ScriptId]; the attribute is cast and read without a null
            // check.
            ScriptId = ((ScriptIdAttribute)Attribute.GetCustomAttribute(type, typeof(ScriptIdAttribute))).Id;
            var order = (ScriptOrderAttribute)Attribute.GetCustomAttribute(type, typeof(ScriptOrderAttribute));
            Order = order == null ? 0 : order.Order;
        }
    }
}
