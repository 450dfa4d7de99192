/*
 * A team with its id, name, players and lineup of lines; both lists stay null until set.
 */
using System;
using System.Collections.Generic;

namespace TELTALIA.Models
{
    public class Team
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<Player> Players { get; set; }
        public List<Line> Lineup { get; set; }
    }
}
