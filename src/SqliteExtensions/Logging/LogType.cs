namespace SqliteExtensions.Logging
{
    // The numbers are stored in the Log tables and used by SQL (LogMerge, FixLogForTeamTable).
    public enum LogType
    {
        Insert = 0,
        Update = 1,
        Delete = 2
    }
}
