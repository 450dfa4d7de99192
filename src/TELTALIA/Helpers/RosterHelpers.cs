using System.Collections.Generic;
using System.Linq;
using TELTALIA.Models;

namespace TELTALIA.Helpers
{
    public static class RosterHelpers
    {
        /// <summary>
        /// Every player placed in the lines, each once, in the order of the lines.
        /// </summary>
        public static List<Player> GetPlayersFromLines(IEnumerable<Line> lines)
        {
            return lines
                .SelectMany(x => new[] { x.Goaltender, x.LeftDefender, x.RightDefender, x.LeftWing, x.Center, x.RightWing })
                .Where(x => x != null)
                .GroupBy(x => x.Id)
                .Select(x => x.First())
                .ToList();
        }
    }
}
