/*
 * Tracks two flags a coach screen binds to: whether local data has changes not yet synchronized,
 * and whether the server has newly received messages. Entering the screen clears the message flag,
 * reads the current sync state, subscribes to the synchronization service's change and completion
 * events, and asks the share service for received messages. Leaving the screen detaches those
 * handlers, so the flags only update while the screen is active.
 */
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;
using SqliteExtensions;
using SqliteExtensions.Synchronization;
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TELTALIA.ViewModels.Coach
{
    public class CoachCornerViewModel : BaseViewModel, INavigationAware
    {
        private DataAccess.IRecievedFileRepository _recievedFileRepository;
        private DataAccess.IShareService _shareService;
        private SynchronizationService _syncService;

        private bool _hasNewMessage;
        private bool _hasDataChanges;

        public bool HasDataChanges
        {
            get { return _hasDataChanges; }
            set
            {
                _hasDataChanges = value;
                NotifyPropertyChanged(nameof(HasDataChanges));
            }
        }

        public bool HasNewMessage
        {
            get { return _hasNewMessage; }
            set
            {
                _hasNewMessage = value;
                NotifyPropertyChanged(nameof(HasNewMessage));
            }
        }
        public IUSerSettings UserSettings { get; private set; }
        public Localizator Localizator { get; set; }

        public CoachCornerViewModel(DataAccess.IRecievedFileRepository recievedFileRepository,
            DataAccess.IShareService shareService, IUSerSettings userSettings,
            SynchronizationService syncService,
            Localizator localizator)
        {
            _recievedFileRepository = recievedFileRepository;
            UserSettings = userSettings;
            _shareService = shareService;
            _syncService = syncService;
            Localizator = localizator;
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // Detaching here pairs with the subscriptions in NavigateTo; without it the service's
            // events would keep this instance reachable and keep updating it after the screen is
            // left.
            _syncService.NewChanges -= onDataChanges;
            _syncService.SynchronizationCompleted -= onSynchronizationCompleted;
            navigationEnded();
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
        }

        public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            // Cleared first so a flag from an earlier visit does not linger; the callback below
            // sets it again only when the server returns at least one file.
            HasNewMessage = false;

            HasDataChanges = _syncService.HasUnsynchronizedChanges();
            _syncService.NewChanges += onDataChanges;
            _syncService.SynchronizationCompleted += onSynchronizationCompleted;
            // The request passes the user id and the id derived from the last locally received
            // file; an empty result leaves HasNewMessage false.
            _shareService
                .GetRecievedMessages(UserSettings.UserId, _recievedFileRepository.GetLastRecieved().NullOrServerFileId(),
                    filesFromServer =>
                    {
                        if (filesFromServer.Any())
                        {
                            HasNewMessage = true;
                        }
                    }, null);
        }

        /// <summary>
        /// Both handlers ignore their event arguments and re-query the service, so the flag follows
        /// the service's current state rather than the event payload.
        /// </summary>
        private void onDataChanges(ChangesSource changesSource)
        {
            HasDataChanges = _syncService.HasUnsynchronizedChanges();
        }

        private void onSynchronizationCompleted(SynchronizationCompletedResults results)
        {
            HasDataChanges = _syncService.HasUnsynchronizedChanges();
        }
    }
}
