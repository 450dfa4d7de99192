/*
 * Holds the server's UTC time parsed from a findAll log download response.
 */
using SqliteExtensions.Logging;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public class FindAllResponse
    {
        public DateTime UtcTime { get; set; }
        public List<Log> Logs { get; set; }
    }
}
