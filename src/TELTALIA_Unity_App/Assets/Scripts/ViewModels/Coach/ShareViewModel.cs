/*
 * Lets a coach send a scene or package to checked players, checked teams or a typed email address.
 * NavigateTo takes the attachment as its first parameter, resets every input and result field, and
 * reloads teams (with their players) and players from the repositories. The send command chains
 * three asynchronous service calls: it reserves a file id, uploads an archive built from the
 * attachment through the main-thread scheduler, and sends the message to the collected addresses.
 * Each failure callback clears WaitingResponse and sets ErrorMessage. IsSelectionValid and
 * getAllEmails both read CurrentSelection together with the checked items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using Zenject;

namespace TELTALIA.ViewModels.Coach 
{
	public class ShareViewModel : BaseViewModel, INavigationAware 
	{
		#region Fields
		
		private ISceneRepository _sceneRepository;
		private IPackageRepository _packageRepository;
		private ITeamRepository _teamRepository;
		private IPlayerRepository _playerRepository;
		private IPackageInCalendarRepository _packageInCalendarRepository;
		private IShareService _shareService;
		private IUSerSettings _userSettings;
		private IHCVApplication _application;
		
		/// <summary>
		/// Holds either a Scene or a Package; NavigateTo rejects anything else, and the send and
		/// archive code branch on its runtime type.
		/// </summary>
		private object _attachment;
		private TypeSelection _currentSelection;
		private ObservableCollection<SelectableItem<Player>> _players;
		private ObservableCollection<SelectableItem<Team>> _teams;
		/// <summary>
		/// Filled by the SendMessage success callback with the addresses the server reports as sent
		/// or failed; NavigateTo resets both arrays to empty.
		/// </summary>
		private string[] _sentToAdress;
		private string[] _failedSendingToAdress;
		private string _email;
		private string _message;
		private string _progressMessage;
		private string _errorMessage;
		/// <summary>
		/// Set true when a send starts, and set false by whichever completion or failure callback
		/// ends it.
		/// </summary>
		private bool _waitingResponse;

		#endregion
		
		#region Properties

		public object Attachment 
		{
			get
			{
				return _attachment;
			}
			set
			{
				_attachment = value;
				NotifyPropertyChanged("Attachment");
			}
		}

		/// <summary>
		/// Current selection for the share.
		/// </summary>
		public TypeSelection CurrentSelection 
		{
			get
			{
				return _currentSelection;
			}
			set
			{
				_currentSelection = value;
				NotifyPropertyChanged("CurrentSelection");
			}
		}
		
		/// <summary>
		/// Available players of the club to share with.
		/// </summary>
		public ObservableCollection<SelectableItem<Player>> Players 
		{
			get
			{
				return _players;
			}
			set
			{
				_players = value;
				NotifyPropertyChanged("Players");
			}
		}
		
		/// <summary>
		/// Available teams of the club to share with.
		/// </summary>
		public ObservableCollection<SelectableItem<Team>> Teams 
		{
			get
			{
				return _teams;
			}
			set
			{
				_teams = value;
				NotifyPropertyChanged("Teams");
			}
		}

		/// <summary>
		/// Message to be sent with the attachment.
		/// </summary>
		public string Message 
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
				NotifyPropertyChanged("Message");
			}
		}
		
		/// <summary>
		/// Email address of the reciever if none is selected from the database.
		/// </summary>
		public string Email {
			get
			{
				return _email;
			}
			set
			{
				_email = value;
				NotifyPropertyChanged("Email");
			}
		}
		
		/// <summary>
		/// Checks if the selection is valid.
		/// </summary>
		public bool IsSelectionValid 
		{
			get
			{
				return isSelectionValid();	
			}
		}

		public string[] SentToAdress 
		{
			get
			{
				return _sentToAdress;
			}
			set
			{
				_sentToAdress = value;
				NotifyPropertyChanged("SentToAdress");
			}
		}

		public string[] FailedSendingToAdress 
		{
			get
			{
				return _failedSendingToAdress;
			}
			set
			{
				_failedSendingToAdress = value;
				NotifyPropertyChanged("FailedSendingToAdress");
			}
		}

		/// <summary>
		/// Error message when there is no connection to the server and another if there is an error on the server.
		/// </summary>
		public string ErrorMessage 
		{
			get
			{
				return _errorMessage;
			}
			private set
			{
				_errorMessage = value;
				NotifyPropertyChanged("ErrorMessage");
			}
		}

		/// <summary>
		/// Give information to the user about where we are in the process of sharing.
		/// </summary>
		public string ProgressMessage 
		{
			get
			{
				return _progressMessage;
			}
			set
			{
				_progressMessage = value;
				NotifyPropertyChanged("ProgressMessage");
			}
		}

		/// <summary>
		/// Indicates if the ViewModel should not be accessible by the user.
		/// </summary>
		public bool WaitingResponse 
		{
			get
			{
				return _waitingResponse;
			}
			private set
			{
				_waitingResponse = value;
				NotifyPropertyChanged("WaitingResponse");
			}
		}

		public Localizator Localizator { get; private set; }
		
		#endregion
				
		#region Constructor
		
		public ShareViewModel(
			ISceneRepository sceneRepository,
			IPackageRepository packageRepository,
			ITeamRepository teamRepository,
			IPlayerRepository playerRepository,
			IPackageInCalendarRepository packageInCalendarRepository,
			IShareService shareService,
			IHCVApplication application,
			IUSerSettings userSettings,
			Localizator localizator) 
		{
			_sceneRepository = sceneRepository;
			_packageRepository = packageRepository;
			_teamRepository = teamRepository;
			_playerRepository = playerRepository;
			_packageInCalendarRepository = packageInCalendarRepository;
			_shareService = shareService;
			_userSettings = userSettings;
			_application = application;
			Localizator = localizator;
			SendCommand = new BaseCommand(execute_Send);	
			
			// In this class the two collections are created once and then only cleared and
			// refilled, so bindings keep the same instances.
			_teams = new ObservableCollection<SelectableItem<Team>>();
			_players = new ObservableCollection<SelectableItem<Player>>();
		}
		
		#endregion
		
		#region Navigation
		
		public void NavigateFrom(Action navigationEnded) 
		{
			
		}

		public void RequestNavigateFrom(Action navigateFrom) 
		{
			
		}

		public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters) 
		{
			// parameters must hold at least one element; an empty array throws
			// IndexOutOfRangeException before the type check.
			if(!(parameters[0] is Scene) && !(parameters[0] is Package))
				throw new ArgumentException("The first parameter must be of type Scene or Package");
				
			Attachment = parameters[0];
			Email = "";
			Message = "";
			Teams.Clear();
			Players.Clear();
			ErrorMessage = "";
			FailedSendingToAdress = new string[0];
			SentToAdress = new string[0];
			CurrentSelection = TypeSelection.None;
			
			// Each team's Players list is filled here so getAllEmails can later expand a checked
			// team into its players' addresses without another repository call.
			foreach(Team team in _teamRepository.GetAll()) {
				team.Players = new List<Player>(_teamRepository.GetAllPlayersInTeam(team));
				Teams.Add(new SelectableItem<Team>(team));
			}
			
			foreach(Player player in _playerRepository.GetAll())
				Players.Add(new SelectableItem<Player>(player));
		}
		
		#endregion
		
		#region Commands
		
		public ICommand SendCommand { get; private set; }
		
		#endregion
		
		#region Command Methods
		
		/// <summary>
		/// Send the selected attachment to the selected users.
		/// </summary>
		/// <param name="o">Not used.</param>
		private void execute_Send(object o) 
		{
			WaitingResponse = true;
			ProgressMessage = Localizator.GetTranslationByKey("Connecting_To_Server_Message");

			// The reserve callback receives the file id that both the upload and the message use.
			_shareService.ReserveSpace(fileId => 
			{
				ProgressMessage = Localizator.GetTranslationByKey("Preparing_Shared_File_For_Upload_Message");

				MainThreadTaskScheduler.ScheduleTask(() => 
				{
					// createArchive writes the archive into the temporary folder, and the opened
					// stream is handed to the upload.
					FileStream stream = File.OpenRead(createArchive());
					
					ProgressMessage = Localizator.GetTranslationByKey("Uploading_Shared_File_Message");

					_shareService.UploadFileToReservedSpace(fileId, stream, 
						() => 
						{
							string attachmentName = "";
							// Package is the default; a Scene whose Type is not Animation, Picture
							// or Video keeps this default.
							RecievedFileType type = RecievedFileType.Package;

							if(Attachment is Package) {
								attachmentName = (Attachment as Package).Name;
								type = RecievedFileType.Package;
							}

							if(Attachment is Scene) {
								Scene scene = Attachment as Scene;
								attachmentName = scene.Name;
								if(scene.Type == SceneType.Animation)
									type = RecievedFileType.Animation;
								if(scene.Type == SceneType.Picture)
									type = RecievedFileType.Picture;
								if(scene.Type == SceneType.Video)
									type = RecievedFileType.Video;
							}

							// The address list is built when the upload finishes, from the
							// selection at that moment, not from the selection at the time Send
							// was pressed.
							_shareService.SendMessage(Message, getAllEmails(), _userSettings.UserId, _userSettings.Email, attachmentName, type, fileId,
							                          (sentTo, failed) => 
							{
								SentToAdress = sentTo;
								FailedSendingToAdress = failed;
								WaitingResponse = false;
							},
							                          (code, message) => 
							{
								WaitingResponse = false;
								// A 503 code is shown as no internet connection and any other code
								// as a server error; the upload and reserve failures use the same
								// mapping.
								if(code == 503)
									ErrorMessage = Localizator.GetTranslationByKey("No_Internet_Connection_Message");
								else
									ErrorMessage = Localizator.GetTranslationByKey("Server_Error_Message");
							});
						}, 
						(code, message) => 
						{
							WaitingResponse = false;
							if(code == 503)
								ErrorMessage = Localizator.GetTranslationByKey("No_Internet_Connection_Message");
							else
							ErrorMessage = Localizator.GetTranslationByKey("Server_Error_Message");
						}, null);

				}, 100);
			}, (code, message) => {
				WaitingResponse = false;
				if(code == 503)
					ErrorMessage = Localizator.GetTranslationByKey("No_Internet_Connection_Message");
				else
					ErrorMessage = Localizator.GetTranslationByKey("Server_Error_Message");
			});
		}
		
		#endregion
		
		#region Methods

		/// <summary>
		/// Returns true for Player or Team only when at least one item is checked, and for Other
		/// when Email is not null or empty; None is never valid. Email text is not checked for
		/// format.
		/// </summary>
		private bool isSelectionValid() 
		{
			if(CurrentSelection == TypeSelection.Player) 
			{
				bool found = false;
				
				foreach(var player in Players)
					if(player.IsChecked)
						found = true;
				
				if(found)
					return true;
				
				return false;
			}
			else if(CurrentSelection == TypeSelection.Team) 
			{
				bool found = false;
				
				foreach(var team in Teams)
					if(team.IsChecked)
						found = true;
				
				if(found)
					return true;
				
				return false;
			}
			else if(CurrentSelection == TypeSelection.Other) 
			{
				if(string.IsNullOrEmpty(Email))
					return false;
				
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Get all the emails adress for the reciever if Email, Team or Player is selected.
		/// </summary>
		private string[] getAllEmails() 
		{
			// Duplicates are kept, so a player in two checked teams gets the address twice; None
			// yields an empty array.
			var allEmail = new List<string>();
			if(_currentSelection == TypeSelection.Other) 
			{
				allEmail.Add(Email);
			}
			if(_currentSelection == TypeSelection.Player) 
			{
				foreach(var player in Players) 
				{
					if(player.IsChecked) {
						allEmail.Add(player.Item.Email);
					}
				}
			}
			if(_currentSelection == TypeSelection.Team) 
			{
				foreach(var team in Teams) 
				{
					if(team.IsChecked) 
					{
						foreach(var player in team.Item.Players) 
						{
							allEmail.Add(player.Email);
						}
					}
				}
			}
			
			return allEmail.ToArray();
		}

		/// <summary>
		/// Creates an archive file to be sent to the server.
		/// </summary>
		/// <returns>The file path of the archive.</returns>
		private string createArchive() 
		{
			// Path.GetRandomFileName gives every send its own archive file in the temporary
			// folder.
			string archivePath = _application.TemporaryFolderPath+"/"+Path.GetRandomFileName();
			
			if(Attachment is Scene) 
			{
				Scene scene = Attachment as Scene;
				
				HockeyArchive archive = new HockeyArchive();
				// The archived copy is a clone with Id set to Guid.Empty and Uid set to 0, so the
				// stored scene keeps its identifiers; its paths are still looked up with the
				// original scene.
				Scene sceneInArchive = scene.Clone();
				sceneInArchive.Id = Guid.Empty;
				sceneInArchive.Uid = 0;
				archive.Scene = sceneInArchive;
				archive.SetSceneFilePath(sceneInArchive, _sceneRepository.GetFilePath(scene));
				archive.SetScenePreviewPath(sceneInArchive, _sceneRepository.GetPreviewPath(scene));

				string audioCommentPath = _sceneRepository.GetAudioCommentPath(scene);
				// The audio comment is optional and is only registered when the repository returns
				// a path.
				if(audioCommentPath != null)
					archive.SetAudioCommentPath(sceneInArchive, audioCommentPath);
				
				archive.Compress(archivePath);
			}
			
			if(Attachment is Package) 
			{
				Package package = Attachment as Package;

				HockeyArchive archive = new HockeyArchive();
				// Unlike the scene branch, this branch changes the package object itself:
				// ScenesInPackage, Team, the team's players and its lineup are filled from the
				// repositories before it goes into the archive.
				var scenesInPackage = _packageRepository.GetAllScenesInPackage(package);
				package.ScenesInPackage = new List<SceneInPackage>(scenesInPackage);
				Team team = _packageRepository.GetTeamInPackage(package);
				if(team != null) 
				{
					package.Team = team;
					package.Team.Players = new List<Player>(_teamRepository.GetAllPlayersInTeam(team));
					if(package.Team.Players == null) package.Team.Players = new List<Player>();
					package.Team.Lineup = new List<Line>(_teamRepository.GetAllLinesInTeam(package.Team));
				}

				archive.Package = package;

				// The calendar entry is looked up by the package id; when there is none,
				// archive.Date is left as it is.
				PackageInCalendar packageInCalendar = _packageInCalendarRepository.GetById(package.Id);
				if(packageInCalendar != null)
				{
					archive.Date = packageInCalendar.Date;
				}

				// Each scene in the package has its file path, preview path and optional audio
				// comment registered, keyed by its SceneInPackage entry.
				foreach(var sceneInPackage in package.ScenesInPackage) 
				{
					archive.SetSceneFilePath(sceneInPackage, _sceneRepository.GetFilePath(sceneInPackage));
					archive.SetScenePreviewPath(sceneInPackage, _sceneRepository.GetPreviewPath(sceneInPackage));
					string audioCommentPath = _sceneRepository.GetAudioCommentPath(sceneInPackage);
					if(audioCommentPath != null)
						archive.SetAudioCommentPath(sceneInPackage, audioCommentPath);
				}
					
				archive.Compress(archivePath);
			}
			
			// NavigateTo makes sure Attachment is a Scene or a Package, so one of the two branches
			// has compressed to this path.
			return archivePath;
		}
		
		#endregion

		#region Subclasses

		/// <summary>
		/// None means nothing has been chosen yet; Team, Player and Other pick which source
		/// isSelectionValid and getAllEmails read.
		/// </summary>
		public enum TypeSelection 
		{
			None, Team, Player, Other
		}

		#endregion
	}
}
