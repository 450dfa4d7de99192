/*
 * Implements the SqliteExtensions IJsonSerializer by passing straight through to Newtonsoft's
 * JsonConvert with default settings.
 */
using System;
using Newtonsoft.Json;
using SqliteExtensions.Utilities;

namespace TELTALIA
{
    public class JsonSerializer : IJsonSerializer
    {
        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public object Deserialize(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }
    }
}
