/*
 * Serves the app background colours from a fixed list in code rather than from the database.
 */
using System.Collections.Generic;
using System.Linq;
using TELTALIA.Models;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// The app background colours (once the table AppBackgroundColor, dropped by a migration).
    /// </summary>
    public class AppBackgroundColorRepository : IBackgroundColorRepository
    {
        public AppBackgroundColor GetById(int id)
        {
            // GetById searches a newly built list; an unknown id gives null.
            return GetAll().FirstOrDefault(x => x.Id == id);
        }

        public List<AppBackgroundColor> GetAll()
        {
            // Channels run from 0 to 1, the range ColorFactory.FromRgb takes; Default is 0.918 on
            // each channel. Every call builds new objects, so changes made to a returned colour
            // are not kept.
            return new List<AppBackgroundColor>
            {
                new AppBackgroundColor { Id = 1, Name = "Default", R = 0.918f, G = 0.918f, B = 0.918f },
                new AppBackgroundColor { Id = 2, Name = "Red", R = 0.8f, G = 0.6f, B = 0.6f },
                new AppBackgroundColor { Id = 3, Name = "Yellow", R = 0.8f, G = 0.8f, B = 0.6f },
                new AppBackgroundColor { Id = 4, Name = "Green", R = 0.6f, G = 0.8f, B = 0.6f },
                new AppBackgroundColor { Id = 5, Name = "Blue", R = 0.6f, G = 0.8f, B = 0.8f },
                new AppBackgroundColor { Id = 6, Name = "Violet", R = 0.6f, G = 0.6f, B = 0.8f },
                new AppBackgroundColor { Id = 7, Name = "Grey", R = 0.8f, G = 0.8f, B = 0.8f }
            };
        }
    }
}
