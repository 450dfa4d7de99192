/*
 * Note row: date is a DateTime, ids are strings, and NoteMapper writes Guid.Empty's string when
 * there is no team.
 */
using System;
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class Note
    {
        [PrimaryKey]
        public string id { get; set; }
        public DateTime date { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string team_id { get; set; }
        public string color { get; set; }
    }
}
