/*
 * Declares PDF export into a given file path: a team lineup, a package in full or compact layout,
 * and a single drill in normal or large text; all date arguments are nullable.
 */
using TELTALIA.Models;
using System;

namespace TELTALIA
{
    public interface IPdfService
    {
        void LineupToPdf(string filePath, Team team);
        void PackageToPdf(string filePath, Package package, DateTime? dateTime, HockeyArchive archive);
        void PackageToPdfCompact(string filePath, Package package, DateTime? dateTime, HockeyArchive archive);
        void SingleDrillToPdf(string filePath, Scene drill, DateTime? dateTime);
        void SingleDrillToPdfLargeText(string filePath, Scene drill, DateTime? dateTime);

    }
}
