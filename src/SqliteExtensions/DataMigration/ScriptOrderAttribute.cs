/*
 * Position of a migration script: lower orders run first, and scripts without this attribute count
 * as 0.
 */
using System;

namespace SqliteExtensions.DataMigration
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ScriptOrderAttribute : Attribute
    {
        public int Order { get; private set; }

        public ScriptOrderAttribute(int order)
        {
            Order = order;
        }
    }
}
