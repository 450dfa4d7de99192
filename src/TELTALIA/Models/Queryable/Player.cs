/*
 * Player row: enums are text columns, send_invitation holds the 1 or 0 that PlayerMapper writes,
 * and notes is a column PlayerMapper leaves unread and unset.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Player
    {
        [PrimaryKey]
        public string id { get; set; }
        public int player_number { get; set; }
        public int block { get; set; }
        public string stickside { get; set; }
        public string position { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string application_type { get; set; }
        public int send_invitation { get; set; }
        public string user_status { get; set; }
        public string notes { get; set; }
    }
}
