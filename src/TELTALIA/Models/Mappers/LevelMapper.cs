/*
 * Converts levels between entity and row, storing the two flags as 0 or 1 integers. Static helpers
 * translate the old keys of the initial levels to their fixed ids and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Levels; the initial levels, once known by a key (in old databases and archives), have fixed ids.
    /// </summary>
    public class LevelMapper : IEntityMapper<Level, Queryable.Level>
    {
        /// <summary>
        /// Keys compare case-sensitively under the default comparer; these eight entries are the
        /// only levels that have a key.
        /// </summary>
        private static readonly Dictionary<string, Guid> legacyKeys = new Dictionary<string, Guid>
        {
            { "PROF", new Guid("3dfddc7b-f307-4b88-a2d2-8c7572da1950") },
            { "SEMIPRO", new Guid("874f78ed-4c5e-4f02-80d9-8ffaf0349a79") },
            { "ELITE", new Guid("5d3c68c7-49a0-4865-953a-a65f331f6384") },
            { "NOVICE", new Guid("b994a12f-d098-4fdb-bfb7-e5048acc6401") },
            { "MINI", new Guid("37454757-581a-459a-b912-5c3d32c5104c") },
            { "MOSKITO", new Guid("f23fb079-04b4-430c-9dba-e60693ce643c") },
            { "PICCOLO", new Guid("514ea842-1731-432b-8e83-fcfa2e91f943") },
            { "BAMBINI", new Guid("bfaa8584-0a0b-4864-a1ea-2f8168a083e0") }
        };

        public static bool IsLegacyKey(string key)
        {
            // Null-safe, so callers can check with it before calling GetGuidFromKey.
            return key != null && legacyKeys.ContainsKey(key);
        }

        public static Guid GetGuidFromKey(string key)
        {
            // Throws KeyNotFoundException for an unknown key and ArgumentNullException for null.
            return legacyKeys[key];
        }

        /// <summary>
        /// The key of an initial level, null for another level.
        /// </summary>
        public static string GetKeyFromGuid(Guid id)
        {
            // Searches the eight entries in turn; a Guid not in the table gives null.
            return legacyKeys.Where(x => x.Value == id).Select(x => x.Key).FirstOrDefault();
        }

        public Level ToEntity(Queryable.Level queryable)
        {
            return new Level
            {
                Id = new Guid(queryable.id),
                Name = queryable.name,
                CanBeRemoved = queryable.can_be_removed != 0,
                CanBeRenamed = queryable.can_be_renamed != 0
            };
        }

        public Queryable.Level ToQueryable(Level level)
        {
            return new Queryable.Level
            {
                id = level.Id.ToString(),
                name = level.Name,
                can_be_removed = level.CanBeRemoved ? 1 : 0,
                can_be_renamed = level.CanBeRenamed ? 1 : 0
            };
        }
    }
}
