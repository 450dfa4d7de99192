/*
 * Lets the user pick one of all stored teams and adds it to a package. NavigateTo takes the
 * package from its first parameter, reloads the team list from the repository and clears the
 * selection, so every visit starts with nothing chosen. The add command is enabled only while a
 * team is selected; running it stores the team with the package through the repository and then
 * navigates away, handing the chosen team back as the navigation parameter.
 */
using System;
using System.Collections.ObjectModel;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// Picks one of the teams for a package; the package's lines are then those of the team.
    /// </summary>
    public class AddTeamViewModel : BaseViewModel, INavigationAware
    {
        private readonly IPackageRepository _packageRepository;
        private readonly ITeamRepository _teamRepository;
        private Action<string, object[]> _requestNavigation;
        private Package _package;
        private ObservableCollection<Team> _teams;
        private Team _selectedTeam;

        public ObservableCollection<Team> Teams
        {
            get { return _teams; }
            private set { _teams = value; NotifyPropertyChanged(nameof(Teams)); }
        }

        public Team SelectedTeam
        {
            get { return _selectedTeam; }
            set { _selectedTeam = value; NotifyPropertyChanged(nameof(SelectedTeam)); }
        }

        public Localizator Localizator { get; private set; }

        public RelayCommand AddTeamCommand { get; private set; }

        public AddTeamViewModel(IPackageRepository packageRepository, ITeamRepository teamRepository, Localizator localizator)
        {
            _packageRepository = packageRepository;
            _teamRepository = teamRepository;
            Localizator = localizator;
            // The command can run only with a selected team, so execute_AddTeam never passes a
            // null team.
            AddTeamCommand = new RelayCommand(execute_AddTeam, o => SelectedTeam != null, this);
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // The first parameter must be there; if it is not a Package, the cast gives null and
            // that null is what gets passed to AddTeamToPackage.
            _package = parameters[0] as Package;
            Teams = new ObservableCollection<Team>(_teamRepository.GetAll());
            // Clearing the selection keeps a team chosen on an earlier visit from being added and
            // starts the command disabled.
            SelectedTeam = null;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        private void execute_AddTeam(object o)
        {
            _packageRepository.AddTeamToPackage(_package, SelectedTeam);
            // The selected team is handed back so the view navigated to can see which team was
            // added.
            _requestNavigation("AnyView", new object[] { SelectedTeam });
        }
    }
}
