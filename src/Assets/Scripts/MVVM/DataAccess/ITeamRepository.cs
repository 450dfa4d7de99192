/*
 * Declares team storage keyed by Guid or looked up by name, plus links between teams and players
 * and the Line objects of each team. Membership changes go through AddPlayerToTeamIfNeded and
 * RemovePlayerToTeamIfExists, lines are set as a batch through UpdateLinesInTeam, and Clone
 * returns a Team.
 */
using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface ITeamRepository
    {
        void Add(Team team);
        Team GetById(Guid id);
        Team GetByName(string name);
        void Update(Team team);
        void Remove(Team team);
        IEnumerable<Team> GetAll();
        bool TeamContainsPlayer(Team team, Player player);
        IEnumerable<Player> GetAllPlayersInTeam(Team team);
        void AddPlayerToTeamIfNeded(Team team, Player player);
        void RemovePlayerToTeamIfExists(Team team, Player player);
        IEnumerable<Line> GetAllLinesInTeam(Team team);
        void UpdateLinesInTeam(Team team, IEnumerable<Line> lines);
        int GetNumberOfTeams();
        Team Clone(Team team);
    }
}
