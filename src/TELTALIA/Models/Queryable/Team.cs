/*
 * Team row keyed by id, with its name and the value of original_team_id.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Team
    {
        [PrimaryKey]
        public string id { get; set; }
        public string name { get; set; }
        public string original_team_id { get; set; }
    }
}
