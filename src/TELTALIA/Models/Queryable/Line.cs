/*
 * Line row in which every id, including the six position columns, is a Guid string or null.
 * LineMapper converts them, and color holds LineColorMapper's text.
 */
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Line
    {
        [PrimaryKey]
        public string id { get; set; }
        public string left_defender { get; set; }
        public string right_defender { get; set; }
        public string left_wing { get; set; }
        public string right_wing { get; set; }
        public string center { get; set; }
        public string name { get; set; }
        public string goaltender { get; set; }
        public string color { get; set; }
        public string team_id { get; set; }
    }
}
