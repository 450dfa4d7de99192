/*
 * Link row whose composite key is the player id plus the team id.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class PlayerInTeam
    {
        [PrimaryKey]
        public string player_id { get; set; }
        [PrimaryKey]
        public string team_id { get; set; }
    }
}
