/*
 * Shows the packages of one package group and keeps that list current. NavigateTo takes the group
 * from its first parameter, builds the list and subscribes to the repository's AddedPackageToGroup
 * event; NavigateFrom removes that handler. When the repository reports a package added to this
 * group, the whole list is rebuilt. AddPackageCommand only navigates to the AddPackageToGroup view
 * with the group as parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// An opened package group: its packages, and adding a package to it.
    /// </summary>
    public class PackageGroupViewModel : BaseViewModel, INavigationAware
    {
        private readonly IPackageRepository _packageRepository;
        private readonly ITextInputDialogPresenter _textInputPresenter;
        private Action<string, object[]> _requestNavigation;
        private Package _group;
        private ObservableCollection<PackageInGroupViewModel> _packages = new ObservableCollection<PackageInGroupViewModel>();

        public Package Group
        {
            get { return _group; }
            private set { _group = value; NotifyPropertyChanged(nameof(Group)); }
        }

        public ObservableCollection<PackageInGroupViewModel> Packages
        {
            get { return _packages; }
            private set { _packages = value; NotifyPropertyChanged(nameof(Packages)); }
        }

        public Localizator Localizator { get; private set; }

        public ICommand AddPackageCommand { get; private set; }

        public PackageGroupViewModel(IPackageRepository packageRepository, ITextInputDialogPresenter textInputPresenter, Localizator localizator)
        {
            _packageRepository = packageRepository;
            _textInputPresenter = textInputPresenter;
            Localizator = localizator;
            // The navigation callback is read when the command runs, so the command works only
            // after NavigateTo has stored it.
            AddPackageCommand = new BaseCommand(o => _requestNavigation("AddPackageToGroup", new object[] { Group }));
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            Group = parameters[0] as Package;
            updatePackages();
            // Subscribed after the first fill, so that fill is done directly and later additions
            // arrive through the event.
            _packageRepository.AddedPackageToGroup += packageAddedToGroup;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            _packageRepository.AddedPackageToGroup -= packageAddedToGroup;
            // navigationEnded may be null here; it is called only when given.
            navigationEnded?.Invoke();
        }

        private void packageAddedToGroup(Package package, Package group)
        {
            // Groups are compared by Id, so additions to other groups are ignored even when a
            // different object stands for this group.
            if (group.Id == Group.Id)
            {
                updatePackages();
            }
        }

        private void updatePackages()
        {
            // The list is replaced as a whole rather than changed item by item, and every item
            // gets the repository, dialog presenter and navigation callback of this view model.
            Packages = new ObservableCollection<PackageInGroupViewModel>(_packageRepository.GetPackagesInGroup(Group)
                .Select(x => new PackageInGroupViewModel(_packageRepository, _textInputPresenter, x, _requestNavigation)));
        }
    }
}
