/*
 * Turns a line row into a Line entity and back. Team and player ids are stored as strings, and
 * each player slot is resolved through a lookup the caller supplies.
 */
using System;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    public class LineMapper
    {
        /// <summary>
        /// The line with its players, found by id with getPlayer.
        /// </summary>
        public Line ToEntity(Queryable.Line queryable, Func<string, Player> getPlayer)
        {
            // Each of the six position columns is passed to getPlayer as stored, including null
            // for an empty slot, so the lookup must accept null. A malformed id or team_id string
            // makes the Guid constructor throw.
            return new Line
            {
                Id = new Guid(queryable.id),
                TeamId = queryable.team_id == null ? (Guid?)null : new Guid(queryable.team_id),
                Name = queryable.name,
                Color = LineColorMapper.FromJsonValue(queryable.color),
                Goaltender = getPlayer(queryable.goaltender),
                LeftDefender = getPlayer(queryable.left_defender),
                RightDefender = getPlayer(queryable.right_defender),
                LeftWing = getPlayer(queryable.left_wing),
                Center = getPlayer(queryable.center),
                RightWing = getPlayer(queryable.right_wing)
            };
        }

        public Queryable.Line ToQueryable(Line line)
        {
            // An empty slot (a null player) is written as a null column, so a later ToEntity hands
            // null back to getPlayer.
            return new Queryable.Line
            {
                id = line.Id.ToString(),
                team_id = line.TeamId?.ToString(),
                name = line.Name,
                color = LineColorMapper.ToJsonValue(line.Color),
                goaltender = line.Goaltender?.Id.ToString(),
                left_defender = line.LeftDefender?.Id.ToString(),
                right_defender = line.RightDefender?.Id.ToString(),
                left_wing = line.LeftWing?.Id.ToString(),
                center = line.Center?.Id.ToString(),
                right_wing = line.RightWing?.Id.ToString()
            };
        }
    }
}
