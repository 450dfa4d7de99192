using System;

namespace TELTALIA.Models.Queryable
{
    // Row of the view PackageInCalendarBrowse.
    public class PackageInCalendarBrowse : Package
    {
        public DateTime date { get; set; }
        public string original_team_id { get; set; }
    }
}
