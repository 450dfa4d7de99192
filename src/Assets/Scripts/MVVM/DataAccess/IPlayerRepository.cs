/*
 * Declares player storage keyed by Guid, with batch lookup from a list of ids, a listing that
 * excludes cloned players, and a PlayersChanged event carrying three Player arguments.
 */
using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface IPlayerRepository
    {
        event Action<Player, Player, Player> PlayersChanged;
        void Add(Player player);
        Player GetById(Guid id);
        List<Player> GetByIds(List<Guid> ids);
        void Update(Player player);
        void Remove(Player player);
        IEnumerable<Player> GetAll();
        IEnumerable<Player> GetAllNotClonedPlayers();
    }
}
