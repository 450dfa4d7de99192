using System;

namespace TELTALIA.Models
{
    /// <summary>
    /// Average attributes of the drills of a team's packages on a calendar day.
    /// </summary>
    public class DayAttributesStatistics : PackageAttributesStatistics
    {
        /// <summary>
        /// Day the averages cover; the averaged values come from PackageAttributesStatistics.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
