/*
 * Stores teams, their player memberships and their lines in SQLite tables through the
 * synchronization service, and maps the rows to Team, Player and Line entities. A roster team is
 * written with original_team_id equal to its own id. Roster queries filter on originalTeams, so
 * copies made by Clone stay out of GetAll and GetByName, while GetById still finds them. Remove,
 * UpdateLinesInTeam and Clone each run their several writes inside one
 * ExecuteInTransactionIfAlreadyExists call. The private helpers getRow, queryLines and query are
 * shared by the public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqliteExtensions.Synchronization;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Teams with their players (PlayerInTeam) and lines. A team copied for a package on the calendar keeps the id
    /// of its roster team in original_team_id; the roster shows the original teams only.
    /// </summary>
    public class TeamRepository : ITeamRepository
    {
        /// <summary>
        /// Matches a roster team: a row with no original_team_id, or a row pointing at itself. A
        /// clone has a fresh id but keeps its source's original_team_id, so it fails both tests.
        /// </summary>
        private const string originalTeams = "(original_team_id IS NULL OR id = original_team_id)";

        private SynchronizationService _syncService;
        private PlayerMapper _playerMapper;
        private LineMapper _lineMapper;

        public TeamRepository(SynchronizationService syncService)
        {
            _syncService = syncService;
            _playerMapper = new PlayerMapper();
            _lineMapper = new LineMapper();
        }

        public void Add(Team team)
        {
            // Overwrites any id already on the caller's Team, so the passed entity carries the new
            // id afterwards.
            team.Id = Guid.NewGuid();
            // original_team_id points at the row's own id, which is what originalTeams selects.
            _syncService.Insert(new Queryable.Team { id = team.Id.ToString(), name = team.Name, original_team_id = team.Id.ToString() });
        }

        public Team GetById(Guid id)
        {
            // No originalTeams filter here, so clones are found as well as roster teams; null when
            // no row matches.
            return query("SELECT * FROM Team WHERE id = @id", new { id = id.ToString() }).FirstOrDefault();
        }

        public Team GetByName(string name)
        {
            // Only roster teams are searched; when several share the name the first row returned
            // wins, and null means none.
            return query("SELECT * FROM Team WHERE name = @name AND " + originalTeams, new { name = name }).FirstOrDefault();
        }

        public void Update(Team team)
        {
            // The full row is read back so that columns other than name, such as original_team_id,
            // are written unchanged; getRow throws when the id has no row.
            var queryable = getRow(team.Id);
            queryable.name = team.Name;
            _syncService.Update(queryable);
        }

        public void Remove(Team team)
        {
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                // Memberships go first, then lines, then the team row itself.
                _syncService.DeleteMany(_syncService.Query<Queryable.PlayerInTeam>("SELECT * FROM PlayerInTeam WHERE team_id = @team_id", new { team_id = team.Id.ToString() }));
                _syncService.DeleteMany(queryLines(team.Id));
                _syncService.Delete(getRow(team.Id));
            });
        }

        public IEnumerable<Team> GetAll()
        {
            return query("SELECT * FROM Team WHERE " + originalTeams, null);
        }

        public int GetNumberOfTeams()
        {
            // Loads and maps every roster team just to count them.
            return GetAll().Count();
        }

        public bool TeamContainsPlayer(Team team, Player player)
        {
            return getPlayerInTeam(team, player) != null;
        }

        public IEnumerable<Player> GetAllPlayersInTeam(Team team)
        {
            return _syncService.Query<Queryable.Player>(@"
                SELECT p.* FROM PlayerInTeam pit
                INNER JOIN Player p ON p.id = pit.player_id
                WHERE pit.team_id = @team_id", new { team_id = team.Id.ToString() })
                .Select(x => _playerMapper.ToEntity(x)).ToList();
        }

        public void AddPlayerToTeamIfNeded(Team team, Player player)
        {
            // Check first, then insert, so a pair that is already present isn't inserted a second
            // time.
            if (!TeamContainsPlayer(team, player))
            {
                _syncService.Insert(new Queryable.PlayerInTeam { team_id = team.Id.ToString(), player_id = player.Id.ToString() });
            }
        }

        public void RemovePlayerToTeamIfExists(Team team, Player player)
        {
            // A pair that doesn't exist is a no-op.
            var playerInTeam = getPlayerInTeam(team, player);
            if (playerInTeam != null)
            {
                _syncService.Delete(playerInTeam);
            }
        }

        /// <summary>
        /// The lines in the order they were added, with their players.
        /// </summary>
        public IEnumerable<Line> GetAllLinesInTeam(Team team)
        {
            // All players are loaded once into a dictionary keyed by id, ignoring case, so each
            // line position is a lookup rather than a query.
            var players = _syncService.Query<Queryable.Player>("SELECT * FROM Player")
                .ToDictionary(x => x.id, x => _playerMapper.ToEntity(x), StringComparer.OrdinalIgnoreCase);
            // The resolver returns null for a null id or an id with no Player row, so such a
            // position comes back empty.
            return queryLines(team.Id)
                .Select(x => _lineMapper.ToEntity(x, id => id != null && players.ContainsKey(id) ? players[id] : null))
                .ToList();
        }

        /// <summary>
        /// Makes the lines the lineup of the team: they are saved in the team, its other lines are removed.
        /// </summary>
        public void UpdateLinesInTeam(Team team, IEnumerable<Line> lines)
        {
            // Materialized once because the lines are enumerated twice below.
            var linesList = lines.ToList();
            foreach (var line in linesList)
            {
                // Mutates the caller's Line objects: each now carries this team's id, including
                // lines that came from another team.
                line.TeamId = team.Id;
            }
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                // Example: stored lines A, B, C and new list B, D. A and C are deleted, then B and
                // D are passed to UpdateMany.
                var ids = new HashSet<Guid>(linesList.Select(x => x.Id));
                _syncService.DeleteMany(queryLines(team.Id).Where(x => !ids.Contains(new Guid(x.id))).ToList());
                _syncService.UpdateMany(linesList.Select(x => _lineMapper.ToQueryable(x)).ToList());
            });
        }

        /// <summary>
        /// A copy of the team with its players and a copy of its lines, kept apart from the roster (for a package on the calendar).
        /// </summary>
        public Team Clone(Team team)
        {
            // getRow throws when team.Id has no row.
            var clone = getRow(team.Id);
            // Example: cloning roster team R, whose original_team_id is R, gives a row pointing at
            // R; cloning that clone again still points at R. A source with a null original_team_id
            // gets its own id here.
            clone.original_team_id = clone.original_team_id ?? clone.id;
            // The new id is set only after original_team_id has been taken from the old one.
            clone.id = Guid.NewGuid().ToString();
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                _syncService.Insert(clone);
                var playersInTeam = _syncService.Query<Queryable.PlayerInTeam>("SELECT * FROM PlayerInTeam WHERE team_id = @team_id", new { team_id = team.Id.ToString() });
                // Memberships are copied with only team_id changed, so the clone has the same
                // players.
                playersInTeam.ForEach(x => x.team_id = clone.id);
                _syncService.InsertMany(playersInTeam);
                var lines = queryLines(team.Id);
                // Each copied line gets a fresh id, so the source team's line rows keep theirs and
                // stay untouched.
                lines.ForEach(x => { x.id = Guid.NewGuid().ToString(); x.team_id = clone.id; });
                _syncService.InsertMany(lines);
            });
            // The returned entity has the clone's id and the source's name.
            return toEntity(clone);
        }

        private Queryable.Team getRow(Guid id)
        {
            // First throws InvalidOperationException when no row has the id.
            return _syncService.Query<Queryable.Team>("SELECT * FROM Team WHERE id = @id", new { id = id.ToString() }).First();
        }

        private Queryable.PlayerInTeam getPlayerInTeam(Team team, Player player)
        {
            return _syncService.Query<Queryable.PlayerInTeam>("SELECT * FROM PlayerInTeam WHERE team_id = @team_id AND player_id = @player_id",
                new { team_id = team.Id.ToString(), player_id = player.Id.ToString() }).FirstOrDefault();
        }

        private List<Queryable.Line> queryLines(Guid teamId)
        {
            // ORDER BY rowid yields the lines in the order they were inserted, which
            // GetAllLinesInTeam relies on.
            return _syncService.Query<Queryable.Line>("SELECT * FROM Line WHERE team_id = @team_id ORDER BY rowid", new { team_id = teamId.ToString() });
        }

        private List<Team> query(string sql, object parameters)
        {
            // A null parameters object is replaced by an empty one; GetAll passes null.
            return _syncService.Query<Queryable.Team>(sql, parameters ?? new object()).Select(toEntity).ToList();
        }

        private static Team toEntity(Queryable.Team queryable)
        {
            // Only id and name are mapped; original_team_id isn't part of the entity.
            return new Team { Id = new Guid(queryable.id), Name = queryable.name };
        }
    }
}
