/*
 * Converts tags between entity and row, using the name as identity. It also reports which legacy
 * keys exist and the fixed id each one has.
 */
using System;
using System.Collections.Generic;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Tags (Tag2, known by name); the initial tags of old databases, once known by a key, have fixed ids.
    /// </summary>
    public class TagMapper : IEntityMapper<Tag2, Queryable.Tag2>
    {
        /// <summary>
        /// The dictionary uses the default ordinal, case-sensitive comparer, so "passing" is not a
        /// legacy key.
        /// </summary>
        private static readonly Dictionary<string, Guid> legacyKeys = new Dictionary<string, Guid>
        {
            { "PASSING", new Guid("74b4319f-7ef0-47a8-b8ca-ba4d4b17fae5") },
            { "SHOOTING", new Guid("6a7252a2-ba8a-4c64-b4f4-b4270a8c0d0c") },
            { "SKATING", new Guid("f5a6f36e-e369-4e95-9a75-1b2fcdb5d0f7") },
            { "STICK_HANDLING", new Guid("5e6ae777-b51c-410a-9030-9a294ed8aea6") },
            { "TACTICS", new Guid("0a9e429c-ea67-4c00-a07e-b38562da2de2") },
            { "WARMUP", new Guid("aacef6b3-b348-4d49-8fe4-41f1249005c1") }
        };

        /// <summary>
        /// Returns false for null rather than throwing.
        /// </summary>
        public static bool IsLegacyKey(string key)
        {
            return key != null && legacyKeys.ContainsKey(key);
        }

        /// <summary>
        /// Indexes the dictionary directly, so an unknown key throws KeyNotFoundException and null
        /// throws ArgumentNullException; call IsLegacyKey first.
        /// </summary>
        public static Guid GetGuidFromKey(string key)
        {
            return legacyKeys[key];
        }

        public Tag2 ToEntity(Queryable.Tag2 queryable)
        {
            // The three flag columns count any nonzero value as true, and ToQueryable writes them
            // back as 1 or 0.
            return new Tag2(queryable.name)
            {
                SynonymOf = queryable.synonym_of,
                CanBeRemoved = queryable.can_be_removed != 0,
                CanBeRenamed = queryable.can_be_renamed != 0,
                Visible = queryable.visible != 0
            };
        }

        public Queryable.Tag2 ToQueryable(Tag2 tag)
        {
            return new Queryable.Tag2
            {
                name = tag.Name,
                synonym_of = tag.SynonymOf,
                can_be_removed = tag.CanBeRemoved ? 1 : 0,
                can_be_renamed = tag.CanBeRenamed ? 1 : 0,
                visible = tag.Visible ? 1 : 0
            };
        }
    }
}
