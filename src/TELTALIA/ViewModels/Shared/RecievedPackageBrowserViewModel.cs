/*
 * Lists the downloaded received files and navigates to the package details of one of them. Each
 * NavigateTo stores the navigation callback and replaces the list with a fresh repository query
 * ordered by sent time, so the list is reloaded on every visit. ShowPackageDetailsCommand depends
 * on that stored callback, so it must not run before the first navigation.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Shared
{
    /// <summary>
    /// The recieved packages that were downloaded, newest first; one opens in the package details.
    /// </summary>
    public class RecievedPackageBrowserViewModel : BaseViewModel, INavigationAware
    {
        private readonly IRecievedFileRepository _recievedFileRepository;
        private Action<string, object[]> _requestNavigation;
        private ObservableCollection<RecievedFile> _recievedFiles = new ObservableCollection<RecievedFile>();

        public ObservableCollection<RecievedFile> RecievedFiles
        {
            get { return _recievedFiles; }
            private set { _recievedFiles = value; NotifyPropertyChanged(nameof(RecievedFiles)); }
        }

        public Localizator Localizator { get; private set; }

        public ICommand ShowPackageDetailsCommand { get; private set; }

        public RecievedPackageBrowserViewModel(IRecievedFileRepository recievedFileRepository, Localizator localizator)
        {
            _recievedFileRepository = recievedFileRepository;
            Localizator = localizator;
            // The command parameter is cast to RecievedFile. Anything else is passed on as null as
            // the single navigation parameter.
            ShowPackageDetailsCommand = new BaseCommand(o => _requestNavigation("PackageDetails", new object[] { o as RecievedFile }));
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // A new collection is assigned instead of refilling the old one, so the setter's
            // change notification makes the view rebind to the new list.
            RecievedFiles = new ObservableCollection<RecievedFile>(_recievedFileRepository.GetAllDownloadedPackageBySentTime());
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // A null callback is skipped.
            navigationEnded?.Invoke();
        }
    }
}
