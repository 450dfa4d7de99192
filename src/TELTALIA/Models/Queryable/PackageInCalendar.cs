/*
 * Calendar row holding a date, keyed by the id string.
 */
using System;
using SqliteExtensions.SimpleOrm;

namespace TELTALIA.Models.Queryable
{
    public class PackageInCalendar
    {
        [PrimaryKey]
        public string id { get; set; }
        public DateTime date { get; set; }
    }
}
