/*
 * Holds the GUID that records a migration script as applied; the string must parse as a GUID.
 */
using System;

namespace SqliteExtensions.DataMigration
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ScriptIdAttribute : Attribute
    {
        public Guid Id { get; private set; }

        public ScriptIdAttribute(string id)
        {
            Id = new Guid(id);
        }
    }
}
