/*
 * Stores players through the shared SynchronizationService and PlayerMapper, raising
 * PlayersChanged after each add, update or remove with the player in the matching argument slot.
 * Updates keep the stored notes column. Removal drops the player's team memberships first. One
 * query separates roster players from players who exist only in teams copied for the calendar.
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

    public class PlayerRepository : IPlayerRepository
    {
        private SynchronizationService _syncService;
        private PlayerMapper _mapper;

        /// <summary>Added, updated, removed player (the others null).</summary>
        public event Action<Player, Player, Player> PlayersChanged;

        public PlayerRepository(SynchronizationService syncService)
        {
            _syncService = syncService;
            _mapper = new PlayerMapper();
        }

        public void Add(Player player)
        {
            player.Id = Guid.NewGuid();
            _syncService.Insert(_mapper.ToQueryable(player));
            PlayersChanged?.Invoke(player, null, null);
        }

        public Player GetById(Guid id)
        {
            return query("SELECT * FROM Player WHERE id = @id", new { id = id.ToString() }).FirstOrDefault();
        }

        public List<Player> GetByIds(List<Guid> ids)
        {
            // A set makes each membership check cheap and collapses duplicate ids; every player is
            // still loaded and filtered in memory rather than in SQL.
            var idSet = new HashSet<Guid>(ids);
            return GetAll().Where(x => idSet.Contains(x.Id)).ToList();
        }

        public void Update(Player player)
        {
            var queryable = _mapper.ToQueryable(player);
            // The notes column is copied from the stored row, so Update never changes notes,
            // whatever the entity holds. getRow uses First, so updating a player with no stored
            // row throws.
            queryable.notes = getRow(player.Id).notes;
            _syncService.Update(queryable);
            PlayersChanged?.Invoke(null, player, null);
        }

        /// <summary>
        /// Removes the player from its teams and from the roster.
        /// </summary>
        public void Remove(Player player)
        {
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                // PlayerInTeam rows are deleted before the player row, so no membership is left
                // pointing at a missing player.
                _syncService.DeleteMany(_syncService.Query<Queryable.PlayerInTeam>("SELECT * FROM PlayerInTeam WHERE player_id = @player_id", new { player_id = player.Id.ToString() }));
                _syncService.Delete(getRow(player.Id));
            });
            PlayersChanged?.Invoke(null, null, player);
        }

        public IEnumerable<Player> GetAll()
        {
            return query("SELECT * FROM Player", null);
        }

        /// <summary>
        /// The players of the roster: in no team or in a roster team (not only in teams copied for the calendar).
        /// </summary>
        public IEnumerable<Player> GetAllNotClonedPlayers()
        {
            // Example: a player whose only team has an original_team_id pointing at another team
            // is left out; if the same player is also in a team with a null original_team_id, or
            // one whose id equals its original_team_id, the player is included.
            return query(@"
                SELECT * FROM Player
                WHERE id NOT IN (SELECT player_id FROM PlayerInTeam)
                OR id IN (
                    SELECT pit.player_id FROM PlayerInTeam pit
                    INNER JOIN Team t ON t.id = pit.team_id
                    WHERE t.original_team_id IS NULL OR t.id = t.original_team_id)", null);
        }

        private Queryable.Player getRow(Guid id)
        {
            return _syncService.Query<Queryable.Player>("SELECT * FROM Player WHERE id = @id", new { id = id.ToString() }).First();
        }

        private List<Player> query(string sql, object parameters)
        {
            // A null parameter object is replaced with an empty one before it reaches Query.
            return _syncService.Query<Queryable.Player>(sql, parameters ?? new object()).Select(x => _mapper.ToEntity(x)).ToList();
        }
    }
}
