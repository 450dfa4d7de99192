/*
 * Backs a player edit screen. NavigateTo takes the player to edit, loads the position and
 * stick-side choices, reloads an existing player or creates a blank one, and builds a checkable
 * team list. Any change to the player, a team check or a selection marks the form dirty and
 * re-evaluates the save command. Saving copies the selections onto the player, sets invitation and
 * status from the email, adds or updates the player, syncs team membership and navigates away.
 * Deleting asks for confirmation first.
 */
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.Utilities;
using GALLANIX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;

public class EditPlayerViewModel : BaseViewModel
{
    private TELTALIA.DataAccess.IPlayerRepository _playerRepository;
    private ITeamRepository _teamRepository;
    private ObservableCollection<SelectableItem<TELTALIA.Models.Team>> _playerTeams;
    private List<EnumItem<PlayerPosition>> _playerpositions;
    private EnumItem<PlayerPosition> _selectedPlayerPosition;
    private List<EnumItem<StickSide>> _stickSides;
    private EnumItem<StickSide> _selectedStickSide;
    private RelayCommand _savePlayerCommand;
    private Package _packageToEdit;
    private TELTALIA.Models.Player _player;
    private IOptionDialogPresenter _dialogPresenter;
    private EnumUtilities _enumUtilities;
    private ICommand _deletePlayerCommand;
    /// <summary>
    /// Email of the player as passed to NavigateTo, used at save time to detect an email change. It
    /// is empty for new players.
    /// </summary>
    private string _originalPlayerEmail;
    /// <summary>
    /// Dirty flag. It only gates saving for players with an empty Id, because existing players can
    /// always be saved.
    /// </summary>
    private bool _playerHasChanged = false;
    private Action _close;
    private Action<string, object[]> _navigationRequest;

    public Player Player
    {
        get { return _player; }
        set
        {
            _player = value;
            NotifyPropertyChanged("Player");
        }
    }

    public ObservableCollection<SelectableItem<TELTALIA.Models.Team>> Teams
    {
        get { return _playerTeams; }
        set
        {
            _playerTeams = value;
            NotifyPropertyChanged("Teams");
        }
    }

    public List<EnumItem<PlayerPosition>> PlayerPositions
    {
        get { return this._playerpositions; }
        set
        {
            this._playerpositions = value;
            NotifyPropertyChanged("PlayerPositions");
        }
    }

    public EnumItem<PlayerPosition> SelectedPlayerPosition
    {
        get => _selectedPlayerPosition;
        set
        {
            this._selectedPlayerPosition = value;
            // A null selection, as when no matching enum item was found, leaves the dirty flag
            // untouched.
            if (_selectedPlayerPosition != null)
            {
                _playerHasChanged = true;
                _savePlayerCommand.UpdateCanExecute();
            }

            NotifyPropertyChanged("SelectedPlayerPosition");
        }
    }

    public List<EnumItem<StickSide>> StickSides
    {
        get { return this._stickSides; }
        set
        {
            this._stickSides = value;
            NotifyPropertyChanged("StickSides");
        }
    }

    public EnumItem<StickSide> SelectedStickSide
    {
        get { return this._selectedStickSide; }
        set
        {
            this._selectedStickSide = value;
            if (_selectedStickSide != null)
            {
                _playerHasChanged = true;
                _savePlayerCommand.UpdateCanExecute();
            }

            NotifyPropertyChanged("SelectedStickSide");
        }
    }

    public GALLANIX.Localization.Localizator Localizator { get; set; }

    public ICommand DeletePlayerCommand
    {
        get { return this._deletePlayerCommand; }
    }

    public ICommand SavePlayerCommand => _savePlayerCommand;

    public EditPlayerViewModel(IPlayerRepository playerRepository, ITeamRepository teamRepository,
        IOptionDialogPresenter dialogPresenter, GALLANIX.Localization.Localizator localizator, EnumUtilities enumUtilities)
    {
        this._playerRepository = playerRepository;
        this._teamRepository = teamRepository;
        this._dialogPresenter = dialogPresenter;
        Localizator = localizator;
        _enumUtilities = enumUtilities;

        _deletePlayerCommand = new RelayCommand(execute_DeletePlayer, canExecute_DeletePlayer, this);
        _savePlayerCommand = new RelayCommand(execute_SavePlayer, canExecute_SavePlayer, this);
        Teams = new ObservableCollection<SelectableItem<Team>>();
    }

    public void NavigateFrom(Action navigationEnded)
    {
    }

    public void RequestNavigateFrom(Action navigateFrom)
    {
    }

    public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
    {
        // parameters[0] must be a Player. Its position and stick side seed the selections even
        // when a blank player is created below.
        var player = parameters[0] as Player;
        PlayerPositions = _enumUtilities.GetEnumList<PlayerPosition>();
        SelectedPlayerPosition = PlayerPositions.FirstOrDefault(x => x.Item == player.Position);
        StickSides = _enumUtilities.GetEnumList<StickSide>();
        SelectedStickSide = StickSides.FirstOrDefault(x => x.Item == player.StickSide);

        // Reset after the selection setters above, because those setters mark the form dirty.
        // Without this reset, opening a new player would enable saving at once.
        _playerHasChanged = false;
        if (player.Id == Guid.Empty)
        {
            Player = new Player();
            _originalPlayerEmail = "";
        }
        else
        {
            // An existing player is reloaded by Id, so edits act on the repository's copy. The
            // original email, however, is taken from the passed object.
            Player = this._playerRepository.GetById(player.Id);
            _originalPlayerEmail = player.Email;
        }

        // Subscribed after the reset, so loading the player does not count as a change.
        Player.PropertyChanged += propertyForEditedPlayerChanged;

        _navigationRequest = navigationRequest;
        Teams.Clear();
        foreach (var team in _teamRepository.GetAll())
        {
            // Teams start checked only for an existing player that the repository reports as a
            // member. For a new player every team starts unchecked.
            if (player.Id != Guid.Empty && _teamRepository.TeamContainsPlayer(team, Player))
            {
                var selectableTeam = new SelectableItem<Team>(team, true);
                // Checking or unchecking a team also marks the form dirty.
                selectableTeam.PropertyChanged += propertyForEditedPlayerChanged;
                Teams.Add(selectableTeam);
            }
            else
            {
                var selectableTeam = new SelectableItem<Team>(team, false);
                selectableTeam.PropertyChanged += propertyForEditedPlayerChanged;
                Teams.Add(selectableTeam);
            }
        }
    }

    #region Player delete command

    private void execute_DeletePlayer(object o)
    {
        // Only the Yes callback removes the player and navigates. The message is formatted with
        // the player's first and last name.
        this._dialogPresenter.Show(Localizator.GetTranslationByKey("Delete_Player_Title"),
            String.Format(Localizator.GetTranslationByKey("Delete_Player_Message"), Player.FirstName, Player.LastName),
            Localizator.GetTranslationByKey("Yes_Text"), Localizator.GetTranslationByKey("No_Text"), () =>
            {
                _playerRepository.Remove(Player);
                _navigationRequest("AnyView", new object[] { Player });
            }, null, null);
    }

    /// <summary>
    /// Deleting needs a loaded player with a non-empty Id.
    /// </summary>
    private bool canExecute_DeletePlayer(object o)
    {
        if (this.Player == null)
            return false;
        if (Player.Id == Guid.Empty)
            return false;

        return true;
    }

    #endregion

    #region Player save command

    private void execute_SavePlayer(object o)
    {
        // Captured before any changes, because the Id decides between Add and Update.
        var isNewUser = this.Player.Id == Guid.Empty; 
        
        this.Player.Position = this.SelectedPlayerPosition.Item;
        this.Player.StickSide = this.SelectedStickSide.Item;
        // Trimmed so that surrounding spaces neither count as an email nor as a change. For
        // example, an original "x" and an input " x " compare equal below, and the status is kept.
        this.Player.Email = Player.Email == null ? null : Player.Email.Trim();
        
        if (isNewUser)
        {
            // New players always get the invitation flag. Their status depends only on whether an
            // email was given.
            this.Player.SendInvitation = true;
            
            if (String.IsNullOrEmpty(this.Player.Email))
            {
                this.Player.UserStatus = UserStatus.InvalidEmail;
            }
            else
            {
                this.Player.UserStatus = UserStatus.SearchingForUser;
            }
            
            this._playerRepository.Add(this.Player);
        }
        else
        {
            // For existing players: clearing the email resets the application type and marks the
            // status invalid. Adding an email where there was none starts a search. Changing the
            // email also resets the application type. An unchanged email keeps both values. The
            // comparison is case-sensitive.
            if (String.IsNullOrEmpty(Player.Email))
            {
                Player.ApplicationType = ApplicationType.None;
                Player.UserStatus = UserStatus.InvalidEmail;
                
            }
            else if (string.IsNullOrEmpty(_originalPlayerEmail))
            {
                Player.UserStatus = UserStatus.SearchingForUser;
            }
            else if (!this.Player.Email.Equals(_originalPlayerEmail))
            {
                Player.ApplicationType = ApplicationType.None;
                this.Player.UserStatus = UserStatus.SearchingForUser;
            }
            
            
            this._playerRepository.Update(this.Player);
        }

        // Runs after Add or Update. Every listed team is synced: checked teams get the player
        // added if missing, and unchecked teams have the player removed if present.
        foreach (var selectedTeam in this._playerTeams)
        {
            if (selectedTeam.IsChecked)
            {
                this._teamRepository.AddPlayerToTeamIfNeded(selectedTeam.Item, this.Player);
            }

            if (!selectedTeam.IsChecked)
            {
                this._teamRepository.RemovePlayerToTeamIfExists(selectedTeam.Item, this.Player);
            }
        }

        _navigationRequest("AnyView", new object[] { Player });
    }

    /// <summary>
    /// Existing players can always be saved. A player with an empty Id can be saved only once
    /// something has changed.
    /// </summary>
    private bool canExecute_SavePlayer(object o)
    {
        if (this.Player == null)
            return false;
        if (Player.Id != Guid.Empty)
            return true;
        if (!_playerHasChanged)
            return false;

        return true;
    }
    #endregion
    
    /// <summary>
    /// Shared by the player and every team item, so a property change on either marks the form
    /// dirty.
    /// </summary>
    private void propertyForEditedPlayerChanged(object sender, PropertyChangedEventArgs args)
    {
        _playerHasChanged = true;
        _savePlayerCommand.UpdateCanExecute();
    }
}
