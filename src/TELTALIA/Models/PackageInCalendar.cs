using System;

namespace TELTALIA.Models
{
    /// <summary>
    /// A package put on a calendar day (a copy of the package with a copy of the team).
    /// </summary>
    public class PackageInCalendar : Package
    {
        public DateTime Date { get; set; }
        /// <summary>The roster team the package's team was copied from.</summary>
        public Guid OriginalteamId { get; set; }
    }
}
