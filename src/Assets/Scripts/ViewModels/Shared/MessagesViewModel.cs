/*
 * Lists files received from other users and keeps that list in step with a local repository and
 * the share service. On navigation it first shows what is stored locally, then asks the server for
 * files newer than the last one received, stores them and rebuilds the list; Refresh repeats only
 * the server step. Each rebuild recreates every item view model from the repository and subscribes
 * to its property changes, so bulk delete becomes available as soon as an item is selected.
 * Deletions go through a yes/no dialog and also rebuild the list, and leaving the screen saves the
 * user settings.
 */
using TELTALIA.DataAccess;
using GALLANIX;
using GALLANIX.MVVM;
using TELTALIA.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.ComponentModel;
using GALLANIX.Localization;
using TELTALIA.Helpers;


namespace TELTALIA.ViewModels.Shared
{
    public class MessagesViewModel : BaseViewModel, INavigationAware
    {
        IRecievedFileRepository _recievedFileRepository;
        IUSerSettings _userSettings;
        IShareService _shareService;
        IOptionDialogPresenter _optionDialog;

        ObservableCollection<MessageItemViewModel> _messages;
        MessageItemViewModel _selectedMessage;
        string _connectionMessage;
        bool _connectingToServer;

        public IUSerSettings Settings
        {
            get { return _userSettings; }
            private set
            {
                _userSettings = value;
                NotifyPropertyChanged("Settings");
            }
        }

        public ObservableCollection<MessageItemViewModel> Messages
        {
            get { return _messages; }
            private set
            {
                _messages = value;
                NotifyPropertyChanged("Messages");
            }
        }

        public MessageItemViewModel SelectedMessage
        {
            get { return _selectedMessage; }
            set
            {
                _selectedMessage = value;
                NotifyPropertyChanged("SelectedMessage");
            }
        }

        public bool ConnectingToServer
        {
            get { return _connectingToServer; }
            private set
            {
                _connectingToServer = value;
                NotifyPropertyChanged("ConnectingToServer");
            }
        }

        public string ConnectionMessage
        {
            get { return _connectionMessage; }
            set
            {
                _connectionMessage = value;
                NotifyPropertyChanged("ConnectionMessage");
            }
        }

        public Localizator Localizator { get; private set; }


        /// <summary>
        /// Typed as RelayCommand rather than ICommand because UpdateCanExecute is called on it
        /// after selections and deletions.
        /// </summary>
        public RelayCommand DeleteCommand { get; private set; }
        public ICommand DeleteSelectedMessageCommand { get; private set; }

        public ICommand RefreshCommand { get; private set; }

        public MessagesViewModel(IRecievedFileRepository recievedFileRepository, IShareService shareService, IUSerSettings userSettings,
            IOptionDialogPresenter optionDialog, Localizator localizator)
        {
            _recievedFileRepository = recievedFileRepository;
            _userSettings = userSettings;
            _shareService = shareService;
            _optionDialog = optionDialog;
            Localizator = localizator;

            DeleteCommand = new RelayCommand(execute_Delete, canExecute_Delete);
            DeleteSelectedMessageCommand = new RelayCommand(execute_DeleteSelectedMessage, canExecute_DeleteSelectedMessage, this);
            RefreshCommand = new BaseCommand(execute_Refresh);

            // The backing field is set directly, so construction raises no change notification;
            // this one collection instance is then only cleared and refilled.
            _messages = new ObservableCollection<MessageItemViewModel>();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // The user settings are persisted whenever this screen is left.
            Settings.Save();
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            // The local list appears at once; the server request then adds anything new.
            ConnectionMessage = null;
            UpdateMessageList();
            getMessagesFromServer();
        }

        void execute_Refresh(object o)
        {
            getMessagesFromServer();
        }

        /// <summary>
        /// Removes every selected item only after the user confirms; the other two dialog outcomes
        /// are null and do nothing. The list is then rebuilt from the repository, which clears all
        /// selections, and the command is re-evaluated so it is disabled again.
        /// </summary>
        void execute_Delete(object o)
        {
            _optionDialog.Show(Localizator.GetTranslationByKey("Delete_Imported_Files_Title"),
                Localizator.GetTranslationByKey("Delete_Imported_Files_Message"),
                Localizator.GetTranslationByKey("Yes_Text"), Localizator.GetTranslationByKey("No_Text"), () => {
                    foreach (var item in Messages)
                    {
                        if (item.IsSelected)
                        {
                            _recievedFileRepository.Remove(item.File);
                        }
                    }
                    UpdateMessageList();
                    DeleteCommand.UpdateCanExecute();
                }, null, null);

        }

        /// <summary>
        /// Enabled while at least one item is selected; an empty list gives false.
        /// </summary>
        bool canExecute_Delete(object o)
        {
            for (int i = 0; i < Messages.Count; i++)
            {
                if (Messages[i].IsSelected)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes the single SelectedMessage after confirmation. Each of the three dialog outcomes
        /// clears SelectedMessage, so the command becomes disabled whatever the user picks.
        /// </summary>
        void execute_DeleteSelectedMessage(object o)
        {
            _optionDialog.Show(Localizator.GetTranslationByKey("Delete_Imported_File_Title"),
                Localizator.GetTranslationByKey("Delete_Imported_File_Message"),
                Localizator.GetTranslationByKey("Yes_Text"), Localizator.GetTranslationByKey("No_Text"), () => {
                    _recievedFileRepository.Remove(SelectedMessage.File);
                    UpdateMessageList();
                    SelectedMessage = null;
                }, () => {
                    SelectedMessage = null;
                }, () => {
                    SelectedMessage = null;
                });

        }

        bool canExecute_DeleteSelectedMessage(object o)
        {
            if (SelectedMessage != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any property change on any item, not only IsSelected, re-evaluates whether bulk delete
        /// is available.
        /// </summary>
        void messageItem_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            DeleteCommand.UpdateCanExecute();
        }

        /// <summary>
        /// Virtual, so subclasses can replace the text; the file name is upper-cased into the
        /// localized message.
        /// </summary>
        protected virtual string getFileDownloadedMessage(RecievedFile recievedFile)
        {
            return string.Format(Localizator.GetTranslationByKey("Importd_File_Succesfully_Message"), recievedFile.FileName.ToUpper());
        }

        void getMessagesFromServer()
        {
            // The id of the newest stored file, taken through
            // RecievedFileHelper.NullOrServerFileId, tells the server where to continue. It is
            // captured here and compared again when the response arrives.
            long? fromServerFileId = RecievedFileHelper.NullOrServerFileId(_recievedFileRepository.GetLastRecieved());

            ConnectingToServer = true;
            ConnectionMessage = null;
            _shareService.GetRecievedMessages(_userSettings.UserId, fromServerFileId, (filesFromServer) => {
                // The batch is stored only if the newest stored file is still the one seen when
                // the request was sent; if other files were added in between, this response is
                // dropped rather than added on top of them.
                if (fromServerFileId == (RecievedFileHelper.NullOrServerFileId(_recievedFileRepository.GetLastRecieved()))) {
                    ConnectingToServer = false;
                    ConnectionMessage = null;
                    foreach (var item in filesFromServer) {

                        // Each incoming file is stamped with the current UTC Unix time as its
                        // received date.
                        item.RecievedDate = DateTimeHelper.ToUnixTimeStampFromUtc(DateTime.UtcNow);

                        // An expiration earlier than the send time is replaced by the send time
                        // plus 14 days (1,209,600 seconds). For example, SentDate 1,000,000 with
                        // ExpirationDate 0 becomes 2,209,600.
                        if(item.ExpirationDate < item.SentDate)
                        {
                            TimeSpan timeSpan = new TimeSpan(14, 0, 0, 0);
                            item.ExpirationDate = item.SentDate + (long)timeSpan.TotalSeconds;
                        }
                    }
                    _recievedFileRepository.AddRange(filesFromServer);

                    UpdateMessageList();
                }
            }, (code, message) => {
                // Both branches set the same no-connection text, so to the user a 503 looks the
                // same as any other failure code.
                ConnectingToServer = false;
                if (code == 503) {
                    ConnectionMessage = Localizator.GetTranslationByKey("No_Internet_Connection_Message");
                }
                else {
                    ConnectionMessage = Localizator.GetTranslationByKey("No_Internet_Connection_Message");
                }
            });
            // Runs as soon as the request starts, not when it finishes; a successful response
            // rebuilds the list with fresh, unselected items.
            DeleteCommand.UpdateCanExecute();
        }

        /// <summary>
        /// Rebuilds the list from the repository's non-deleted entries, newest sent first,
        /// discarding the previous item view models.
        /// </summary>
        public void UpdateMessageList()
        {
            Messages.Clear();
            foreach (var recievedFile in _recievedFileRepository.GetAllNotDeletedBySentTimeDescending())
            {
                //Checks if a imported package has expired to clean up the hard drive space
                if (recievedFile.IsDownloaded && recievedFile.FileType == RecievedFileType.Package 
                    && recievedFile.HasExpired && recievedFile.IsDownloaded)
                {
                    _recievedFileRepository.RemoveDownoadedPackage(recievedFile);
                }

                var messageItem = new MessageItemViewModel(recievedFile, Localizator);
                // This subscription is what lets item selection enable or disable DeleteCommand.
                messageItem.PropertyChanged += messageItem_PropertyChanged;
                Messages.Add(messageItem);
            }
        }
    }
}
