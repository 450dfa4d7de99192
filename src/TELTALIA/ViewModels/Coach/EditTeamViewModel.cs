/*
 * Renames a team through a working copy of its name. NavigateTo takes the team from its first
 * parameter and copies its name; the save command is enabled only while that name is not empty or
 * whitespace, and running it writes the name onto the team, updates it in the repository and
 * navigates away with the team as the parameter.
 */
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// Renames a team; the team keeps its name until saved.
    /// </summary>
    public class EditTeamViewModel : BaseViewModel, INavigationAware
    {
        private readonly ITeamRepository _teamRepository;
        private Action<string, object[]> _requestNavigation;
        private Team _team;
        private string _name;

        public Team Team
        {
            get { return _team; }
            private set { _team = value; NotifyPropertyChanged(nameof(Team)); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; NotifyPropertyChanged(nameof(Name)); }
        }

        public Localizator Localizator { get; private set; }

        public RelayCommand SaveCommand { get; private set; }

        public EditTeamViewModel(ITeamRepository teamRepository, Localizator localizator)
        {
            _teamRepository = teamRepository;
            Localizator = localizator;
            // An empty name or one of spaces only, such as "  ", keeps the command disabled.
            SaveCommand = new RelayCommand(execute_Save, o => !string.IsNullOrWhiteSpace(Name), this);
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // The first parameter must be a Team, since its name is read right after.
            Team = parameters[0] as Team;
            Name = Team.Name;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        private void execute_Save(object o)
        {
            // The name is set on the team before Update, so the repository stores the new name.
            Team.Name = Name;
            _teamRepository.Update(Team);
            _requestNavigation("AnyView", new object[] { Team });
        }
    }
}
