/*
 * Converts objects to JSON text and back into a given type.
 */
using System;

namespace SqliteExtensions.Utilities
{
    public interface IJsonSerializer
    {
        string Serialize(object obj);
        object Deserialize(string json, Type type);
    }
}
