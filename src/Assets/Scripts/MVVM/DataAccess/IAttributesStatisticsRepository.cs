/*
 * Declares read-only attribute statistics queries, for one package or per day for a team, singly
 * or over a date range.
 */
using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface IAttributesStatisticsRepository
    {
        PackageAttributesStatistics GetStatisticsForPackage(Package package);
        DayAttributesStatistics GetStatisticsForDay(DateTime day, Team team);
        List<DayAttributesStatistics> GetStatisticsBetwenDates(DateTime begin, DateTime end, Team team);
    }
}
