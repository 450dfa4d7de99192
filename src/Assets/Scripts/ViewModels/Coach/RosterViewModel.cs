/*
 * Backs a coach's roster screen: it loads the teams and shows either every non-cloned player or
 * the players of one selected team, re-sorted by the chosen criterion, with commands to create,
 * edit and delete teams, create players, open lineups and send invitations. NavigateTo must run
 * first, because it stores the navigation callback that the commands and the EditedPlayer setter
 * invoke, loads Teams, chooses team or all-players mode and subscribes to player changes.
 * NavigateFrom removes that subscription again. The SelectedTeam and DisplayAllPlayers setters
 * exclude each other, and each rebuilds Players, which then reapplies ListSorting. Player records
 * are also checked against the existing users the utility service reports, and their invitation
 * status and application type are updated and saved.
 */
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace TELTALIA.ViewModels.Coach
{
    public class RosterViewModel : BaseViewModel
    {
        /// <summary>
        /// None keeps the order the repository returned. Each other value pairs one Player property
        /// with a direction, and updateSorting applies it.
        /// </summary>
        public enum PlayerSorting
        {
            None,
            NameAscending,
            NameDescending,
            NumberAscending,
            NumberDescending,
            PositionAscending,
            PositionDescending,
            StickSideAscending,
            StickSideDescending,
            MailAscending,
            MailDescending,
            PhoneAscending,
            PhoneDescending,
        }

        private IOptionDialogPresenter _dialogPresenter;
        private ITextInputDialogPresenter _textInputDialog;
        private IWarningDialogPresenter _warningDialog;
        private readonly Configuration _configuration;
        private ITeamRepository _teamRepository;
        private IPlayerRepository _playerRepository;
        private ILineRepository _lineRepository;
        private UtilityService _utilityService;
        private IUSerSettings _userSettings;

        /// <summary>
        /// Reloads and sorts replace this with a new collection and raise a Players change. Only
        /// the no-team branch of updatePlayerList clears it in place.
        /// </summary>
        private ObservableCollection<Player> _players;
        private ObservableCollection<Team> _teams;
        private Team _selectedTeam;
        private Player _editedPlayer;
        private bool _displayAllPlayers;

        private ICommand _createNewPlayerCommand;
        private ICommand _createNewTeamCommand;
        private ICommand _deleteSelectedTeamCommand;
        private ICommand _editSelectedTeamCommand;
        private ICommand _goToLinupsCommand;
        private ICommand _refreshTeamsCommand;
        private ICommand _sendInvitationCommand;
        private ICommand _showAllPlayers;

        private PlayerSorting _listSorting;

        /// <summary>
        /// Assigned in NavigateTo, so NavigateTo must have been called before the EditedPlayer
        /// setter or any navigating command runs.
        /// </summary>
        private Action<string, object[]> _navigateAway;

        public ObservableCollection<Player> Players
        {
            get => _players;
            set
            {
                _players = value;
                NotifyPropertyChanged(nameof(Players));
            }
        }

        public ObservableCollection<Team> Teams
        {
            get => _teams;
            set
            {
                _teams = value;
                NotifyPropertyChanged(nameof(Teams));
            }
        }

        /// <summary>
        /// Setting true clears SelectedTeam and loads all non-cloned players. SelectedTeam's setter
        /// does nothing for null, so the two setters do not recurse. Setting false changes no list
        /// and only notifies.
        /// </summary>
        public bool DisplayAllPlayers
        {
            get => _displayAllPlayers;
            set
            {
                _displayAllPlayers = value;
                if (value)
                {
                    SelectedTeam = null;
                    updatePlayerList();
                }
                NotifyPropertyChanged(nameof(DisplayAllPlayers));
            }
        }

        /// <summary>
        /// The field is assigned before the reload so that updatePlayerList reads the new team. For
        /// a non-null team, DisplayAllPlayers is forced off, which in that setter only notifies,
        /// and then that team's players are loaded. Assigning null leaves Players as it was.
        /// </summary>
        public Team SelectedTeam
        {
            get => _selectedTeam;
            set
            {
                _selectedTeam = value;
                if (value != null)
                {
                    DisplayAllPlayers = false;
                    updatePlayerList();
                }
                NotifyPropertyChanged(nameof(SelectedTeam));
            }
        }

        /// <summary>
        /// Assigning a non-null player, for example from a list selection, immediately navigates to
        /// the "EditPlayer" view with that player. Assigning null only notifies.
        /// </summary>
        public Player EditedPlayer
        {
            get => _editedPlayer;
            set
            {
                _editedPlayer = value;
                if (_editedPlayer != null)
                {
                    _navigateAway("EditPlayer", new object[] { EditedPlayer });
                }
                NotifyPropertyChanged(nameof(EditedPlayer));
            }
        }

        /// <summary>
        /// Reorders the current Players at once, so a binding that changes the sort sees the result
        /// without a reload.
        /// </summary>
        public PlayerSorting ListSorting
        {
            get => _listSorting;
            set
            {
                _listSorting = value;
                updateSorting();
                NotifyPropertyChanged(nameof(ListSorting));
            }
        }

        public Localizator Localizator { get; set; }

        public ICommand CreateNewPlayerCommand => _createNewPlayerCommand;

        public ICommand CreateNewTeamCommand => _createNewTeamCommand;

        public ICommand DeleteSelectedTeamCommand => _deleteSelectedTeamCommand;

        public ICommand EditSelectedTeamCommand => _editSelectedTeamCommand;

        public ICommand GoToLineupsCommand => _goToLinupsCommand;

        public ICommand RefreshTeamsCommand => _refreshTeamsCommand;

        public ICommand SendInvitationCommand => _sendInvitationCommand;

        /// <summary>
        /// Teams are not loaded here but in NavigateTo, and Players starts empty. Plain BaseCommand
        /// is used for actions that are always available. RelayCommand pairs the team-dependent
        /// actions with their canExecute predicates.
        /// </summary>
        public RosterViewModel(ITeamRepository teamRepository,
                               IPlayerRepository playerRespository,
                               ILineRepository lineRepository,
                               UtilityService utilityService,
                               IUSerSettings userSettings,
                               IOptionDialogPresenter dialogPresenter,
                               ITextInputDialogPresenter textInputDialog,
                               IWarningDialogPresenter warningDialog,
                               Localizator localizator,
                               Configuration configuration)
        {
            _teamRepository = teamRepository;
            _playerRepository = playerRespository;
            _lineRepository = lineRepository;
            _utilityService = utilityService;
            _userSettings = userSettings;
            _dialogPresenter = dialogPresenter;
            _textInputDialog = textInputDialog;
            _warningDialog = warningDialog;
            this.Localizator = localizator;
            _configuration = configuration;

            _selectedTeam = null;
            _listSorting = PlayerSorting.None;
            _players = new ObservableCollection<Player>();
            _createNewPlayerCommand = new BaseCommand(execute_CreateNewPlayer);
            _createNewTeamCommand = new BaseCommand(execute_CreateNewTeam);
            _deleteSelectedTeamCommand = new RelayCommand(execute_DeleteSelectedTeam, canExecute_DeleteSelectedTeam, this);
            _goToLinupsCommand = new RelayCommand(execute_GoToLineup, canExecute_GoToLineup, this);
            _refreshTeamsCommand = new BaseCommand(execute_RefreshTeams);
            _sendInvitationCommand = new RelayCommand(execute_SendInvitation, canExecute_SendInvitation, this);
            _editSelectedTeamCommand = new RelayCommand(execute_EditSelectedTeam, canExecute_EditSelectedTeam, this);
        }

        /// <summary>
        /// When the first parameter is a Team, the selection uses the instance from the freshly
        /// loaded Teams with the same Id, so the selected item is a member of the bound list. If no
        /// team matches, SelectedTeam stays null and Players is not reloaded.
        /// </summary>
        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _navigateAway = navigateAway;
            Teams = new ObservableCollection<Team>(_teamRepository.GetAll());

            if (parameters.Length > 0 && parameters[0] is Team)
            {
                Team selectedTeam = parameters[0] as Team;
                this.SelectedTeam = Teams.FirstOrDefault(x => x.Id.Equals(selectedTeam.Id));
            }
            else
            {
                DisplayAllPlayers = true;
            }

            // Subscribed after the initial list is built, and removed again in NavigateFrom.
            _playerRepository.PlayersChanged += playersChangedEventHnadler;

            // Runs the existing-user check once over every non-cloned player when the screen is
            // entered. Later checks cover only players reported by PlayersChanged.
            checkForExistingEmails(_playerRepository.GetAllNotClonedPlayers().ToList());
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
        }

        /// <summary>
        /// Unsubscribes before calling the callback, so no change event reaches this view model
        /// after navigation has ended.
        /// </summary>
        public void NavigateFrom(Action navigationEnded)
        {
            _playerRepository.PlayersChanged -= playersChangedEventHnadler;

            navigationEnded();
        }

        /// <summary>
        /// Opens the same "EditPlayer" route as the EditedPlayer setter, but with a new empty
        /// Player.
        /// </summary>
        private void execute_CreateNewPlayer(object o)
        {
            _navigateAway("EditPlayer", new object[] { new Player() });
        }

        private void execute_CreateNewTeam(object o)
        {
            // Only an expired coach is limited, and the count is taken from the loaded Teams. For
            // example, with MaxNumberOfCreatedTeams of 3 and three teams listed, the purchase
            // screen opens with the translated message and no dialog is shown. Other user rights
            // skip the check.
            if (_userSettings.UserRight == UserRight.ExpiredCoach)
            {
                if (Teams.Count >= _configuration.CoachLimitedConfiguration.MaxNumberOfCreatedTeams)
                {
                    _navigateAway("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Exceeded_Number_Of_Allowed_Teams") });
                    return;
                }
            }

            // The callback receives the entered name. The team is stored first, then twelve new
            // lines are stored and linked to it, in that order, so the link refers to records that
            // already exist.
            _textInputDialog.Show(Localizator.GetTranslationByKey("Create_New_Team_Title"),
                                    delegate (string text)
                                    {
                                        Team team = new Team()
                                        {
                                            Name = text
                                        };

                                        _teamRepository.Add(team);

                                        List<Line> lines = new List<Line>(12);

                                        for (int i = 0; i < 12; i++)
                                        {
                                            lines.Add(new Line());
                                        }

                                        _lineRepository.Add(lines);

                                        _teamRepository.UpdateLinesInTeam(team, lines);

                                        Teams.Add(team);
                                        // Selecting the new team switches the screen to team mode
                                        // and loads its players.
                                        SelectedTeam = team;
                                    });
        }

        private void execute_DeleteSelectedTeam(object o)
        {
            // Every step runs only after the user confirms. SelectedTeam is used three times
            // inside the callback.
            _dialogPresenter.Show(Localizator.GetTranslationByKey("Delete_Team_Title"),
                                  string.Format(Localizator.GetTranslationByKey("Delete_Team_Message"), SelectedTeam.Name),
                                  Localizator.GetTranslationByKey("Yes_Text"),
                                  Localizator.GetTranslationByKey("No_Text"),
                                  delegate ()
                                  {
                                      Teams.Remove(SelectedTeam);

                                      // The team's lines are fetched and removed while
                                      // SelectedTeam still holds the team. Clearing it earlier
                                      // would pass null to these repository calls.
                                      _lineRepository.Remove(_teamRepository.GetAllLinesInTeam(SelectedTeam));
                                      _teamRepository.Remove(SelectedTeam);

                                      // Clearing the selection happens last. The null branch of
                                      // the setter does not reload Players.
                                      SelectedTeam = null;
                                  });
        }

        /// <summary>
        /// Deleting is allowed only in team mode with a team selected.
        /// </summary>
        private bool canExecute_DeleteSelectedTeam(object o)
        {
            if (_displayAllPlayers) return false;
            if (_selectedTeam == null) return false;
            return true;
        }

        private void execute_EditSelectedTeam(object o)
        {
            _navigateAway("EditTeam", new object[] { SelectedTeam });
        }

        /// <summary>
        /// Uses the same condition as deletion: team mode with a selected team.
        /// </summary>
        private bool canExecute_EditSelectedTeam(object o)
        {
            if (_displayAllPlayers) return false;
            if (_selectedTeam == null) return false;
            return true;
        }

        private void execute_GoToLineup(object o)
        {
            _navigateAway("LineupsView", new object[] { SelectedTeam });
        }

        /// <summary>
        /// Checks only the selection. Turning DisplayAllPlayers on already sets SelectedTeam to
        /// null.
        /// </summary>
        private bool canExecute_GoToLineup(object o)
        {
            if (SelectedTeam != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reloads the teams and re-finds the current selection by Id among them. If it is found,
        /// the screen stays in team mode and the team's players are reloaded through the
        /// SelectedTeam setter. Otherwise SelectedTeam is set to null, which does nothing, and
        /// DisplayAllPlayers = true reloads all players.
        /// </summary>
        private void execute_RefreshTeams(object o)
        {
            var teams = _teamRepository.GetAll();
            bool displayAllPlayers = true;
            Team selectedTeam = null;
            if (this.SelectedTeam != null)
            {
                selectedTeam = teams.FirstOrDefault(x => x.Id.Equals(this.SelectedTeam.Id));
                if (selectedTeam != null)
                {
                    displayAllPlayers = false;
                }
            }
            // The new teams are assigned before the selection, so the selected instance belongs to
            // the bound list.
            this.Teams = new ObservableCollection<Team>(teams);
            this.SelectedTeam = selectedTeam;
            this.DisplayAllPlayers = displayAllPlayers;
        }

        /// <summary>
        /// The command parameter must be a Player; any other value is ignored. A player with no
        /// email gets the invalid-email warning and no request is sent.
        /// </summary>
        private void execute_SendInvitation(object o)
        {
            if (o is Player)
            {
                Player player = o as Player;

                if (string.IsNullOrEmpty(player.Email))
                {
                    _warningDialog.Show(Localizator.GetTranslationByKey("Invalid_Email_Title"),
                                          Localizator.GetTranslationByKey("Invalid_Email_Message"));
                    return;
                }

                // A "sending" notice with an empty message is shown before the asynchronous
                // request starts.
                _warningDialog.Show(Localizator.GetTranslationByKey("Sending_Invitation_Title"), "");

                // On success the player is marked Invited, its SendInvitation flag is cleared, the
                // change is saved and a confirmation is shown. On failure the message from the
                // service is shown and the integer code is not used.
                _utilityService.SendInvitation(player.Email, _userSettings.UserId,
                    delegate ()
                    {
                        player.SendInvitation = false;
                        player.UserStatus = UserStatus.Invited;
                        _playerRepository.Update(player); _warningDialog.Show(Localizator.GetTranslationByKey("Invitation_Sent_Title").ToUpper(),
                                              Localizator.GetTranslationByKey("Invitation_Sent_Message"));
                    },
                    delegate (int code, string message)
                    {
                        _warningDialog.Show(Localizator.GetTranslationByKey("Problem_Sending_Invitation_Title"),
                                              message);
                    });
            }
        }

        private bool canExecute_SendInvitation(object o)
        {
            return true;
        }

        /// <summary>
        /// The handler may be raised off the main thread, so the work is queued through
        /// MainThreadTaskScheduler. The list is always reloaded. Only inserted or updated players
        /// are re-checked, because a deleted player needs no status check.
        /// </summary>
        private void playersChangedEventHnadler(Player inserted, Player updated, Player deleted)
        {
            MainThreadTaskScheduler.ScheduleTask(delegate ()
            {
                updatePlayerList();

                if (inserted != null)
                {
                    checkForExistingEmails(new List<Player>() { inserted });
                }
                if(updated != null)
                {
                    checkForExistingEmails(new List<Player>() { updated });
                }
            }, 1);
        }

        /// <summary>
        /// In all-players mode the list holds every non-cloned player. In team mode it holds the
        /// selected team's players, or it is cleared in place when no team is selected. The result
        /// is then re-sorted.
        /// </summary>
        private void updatePlayerList()
        {
            if (DisplayAllPlayers)
            {
                Players = new ObservableCollection<Player>(_playerRepository.GetAllNotClonedPlayers());
            }
            else
            {
                if (SelectedTeam == null)
                {
                    Players.Clear();
                }
                else
                {
                    Players = new ObservableCollection<Player>(_teamRepository.GetAllPlayersInTeam(SelectedTeam));
                }
            }
            updateSorting();
        }

        /// <summary>
        /// Each case builds a new collection from a stable LINQ ordering, so players with equal
        /// keys keep their loaded order. Name sorting uses FirstName only. None falls to the
        /// default case and keeps the repository order.
        /// </summary>
        private void updateSorting()
        {
            switch (ListSorting)
            {
                case PlayerSorting.NameAscending:
                    Players = new ObservableCollection<Player>(Players.OrderBy(x => x.FirstName));
                    break;
                case PlayerSorting.NameDescending:
                    Players = new ObservableCollection<Player>(Players.OrderByDescending(x => x.FirstName));
                    break;
                case PlayerSorting.NumberAscending:
                    Players = new ObservableCollection<Player>(Players.OrderBy(x => x.Number));
                    break;
                case PlayerSorting.NumberDescending:
                    Players = new ObservableCollection<Player>(Players.OrderByDescending(x => x.Number));
                    break;
                case PlayerSorting.PositionAscending:
                    Players = new ObservableCollection<Player>(Players.OrderBy(x => x.Position));
                    break;
                case PlayerSorting.PositionDescending:
                    Players = new ObservableCollection<Player>(Players.OrderByDescending(x => x.Position));
                    break;
                case PlayerSorting.StickSideAscending:
                    Players = new ObservableCollection<Player>(Players.OrderBy(x => x.StickSide));
                    break;
                case PlayerSorting.StickSideDescending:
                    Players = new ObservableCollection<Player>(Players.OrderByDescending(x => x.StickSide));
                    break;
                case PlayerSorting.MailAscending:
                    Players = new ObservableCollection<Player>(Players.OrderBy(x => x.Email));
                    break;
                case PlayerSorting.MailDescending:
                    Players = new ObservableCollection<Player>(Players.OrderByDescending(x => x.Email));
                    break;
                case PlayerSorting.PhoneAscending:
                    Players = new ObservableCollection<Player>(Players.OrderBy(x => x.Phone));
                    break;
                case PlayerSorting.PhoneDescending:
                    Players = new ObservableCollection<Player>(Players.OrderByDescending(x => x.Phone));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only non-empty emails are sent to the service. In the callback each player is matched by
        /// comparing emails lower-cased and with whitespace removed, so addresses that differ only
        /// in letter case or spaces still match.
        /// </summary>
        private void checkForExistingEmails(List<Player> players)
        {
            var allEmails = players.Where(x => !string.IsNullOrEmpty(x.Email)).Select(x => x.Email).ToArray();

            _utilityService.GetExistingUsers(allEmails,
            delegate (IEnumerable<UtilityService.ExistingUser> response)
            {
                var users = new List<UtilityService.ExistingUser>(response);

                foreach (Player p in players)
                {
                    // A player with a null Email gets no match and is handled as having no
                    // existing user.
                    var user = p.Email == null ? null : users.Find(x => (x.Email.ToLower()).RemoveWhitespace() == (p.Email.ToLower()).RemoveWhitespace());

                    // With no matching user, a status of InvalidEmail (with a non-empty email),
                    // SearchingForUser or ExistingUser becomes CanBeInvited. The last two also
                    // reset ApplicationType to None. Any other status, for example Invited, is
                    // left unchanged.
                    if (user == null)
                    {
                        bool needUpdate = false;

                        if (p.UserStatus == UserStatus.InvalidEmail &&
                            !string.IsNullOrEmpty(p.Email))
                        {
                            p.UserStatus = UserStatus.CanBeInvited;
                            needUpdate = true;
                        }
                        if (p.UserStatus == UserStatus.SearchingForUser)
                        {
                            p.UserStatus = UserStatus.CanBeInvited;
                            p.ApplicationType = ApplicationType.None;
                            needUpdate = true;
                        }
                        if (p.UserStatus == UserStatus.ExistingUser)
                        {
                            p.UserStatus = UserStatus.CanBeInvited;

                            p.ApplicationType = ApplicationType.None;
                            needUpdate = true;
                        }
                        if (needUpdate)
                        {
                            // After saving, the new values are copied onto the entry in Players
                            // with the same Id, because the displayed list may hold different
                            // Player instances than the list that was checked. Any exception is
                            // caught and the loop moves on to the next player.
                            try
                            {
                                _playerRepository.Update(p);
                                Player playerToUpdate = Players.FirstOrDefault(x => x.Id == p.Id);
                                if (playerToUpdate != null)
                                {
                                    playerToUpdate.UserStatus = p.UserStatus;
                                    playerToUpdate.ApplicationType = p.ApplicationType;
                                }
                            }
                            catch(Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        // With a matching user, work is done only when the application types
                        // differ. A user with a non-None application type marks the player
                        // ExistingUser, and the user's application type is copied onto the player.
                        if (p.ApplicationType != user.ApplicationType)
                        {
                            bool needUpdate = false;
                            if (user.ApplicationType != ApplicationType.None &&
                                p.UserStatus != UserStatus.ExistingUser)
                            {
                                p.UserStatus = UserStatus.ExistingUser;
                                needUpdate = true;
                            }
                            if (p.ApplicationType != user.ApplicationType)
                            {
                                p.ApplicationType = user.ApplicationType;
                                needUpdate = true;
                            }
                            if (needUpdate)
                            {
                                // The save and the copy onto the displayed entry work as in the
                                // branch above, and exceptions are likewise ignored.
                                try
                                {
                                    _playerRepository.Update(p);
                                    Player playerToUpdate = Players.FirstOrDefault(x => x.Id == p.Id);
                                    if (playerToUpdate != null)
                                    {
                                        playerToUpdate.UserStatus = p.UserStatus;
                                        playerToUpdate.ApplicationType = p.ApplicationType;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }, null);
        }
    }
}
