/*
 * View model for choosing a single package to add to a group package. NavigateTo must run first:
 * it takes the group from parameters[0], stores the navigation callback, and loads the top
 * packages of type Single. The add command is enabled only once SelectedPackage is set; it passes
 * the group and the selection to the repository and then requests navigation to "AnyView".
 */
using GALLANIX.Localization;
using GALLANIX.MVVM;
using Zenject;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace TELTALIA
{
    public class AddPackageToGroupViewModel : BaseViewModel
    {
        #region Fields
        IPackageRepository _packageRepository;
        ObservableCollection<Package> _packages;
        Package _packageGroup;
        Package _selectedPackage;

        System.Windows.Input.ICommand _addPackageCommand;
        System.Action<string, object[]> _navigationRequest;
        #endregion

        #region Properties
        public ObservableCollection<Package> Packages
        {
            get { return _packages; }
            set
            {
                _packages = value;
                NotifyPropertyChanged("Packages");
            }
        }

        public Package SelectedPackage
        {
            get { return _selectedPackage; }
            set
            {
                _selectedPackage = value;
                NotifyPropertyChanged("SelectedPackage");
            }
        }

        public Localizator Localizator { get; set; }

        public System.Windows.Input.ICommand AddPackageCommand
        {
            get { return _addPackageCommand; }
        }
        #endregion

        #region Constructors
        public AddPackageToGroupViewModel(IPackageRepository packageRepository, Localizator localizator)
        {
            _packageRepository = packageRepository;
            Localizator = localizator;

            _addPackageCommand = new RelayCommand(execute_AddPackage, canExecute_AddPackage, this);
        }
        #endregion

        #region Methods
        void execute_AddPackage(object o)
        {
            _packageRepository.AddPackageToGroup(_packageGroup, SelectedPackage);
            // Calling this before NavigateTo would throw, since the callback is set only there.
            _navigationRequest("AnyView", null);
        }

        /// <summary>
        /// Enables the add command only after the user has picked a package.
        /// </summary>
        bool canExecute_AddPackage(object o)
        {
            if (SelectedPackage != null)
                return true;
            return false;
        }
        #endregion

        #region INavigationAware implementation

        public void NavigateFrom(System.Action navigationEnded)
        {
            // A null callback is simply skipped.
            if (navigationEnded != null)
                navigationEnded();
        }

        public void RequestNavigateFrom(System.Action navigateFrom)
        {
            if (navigateFrom != null)
                navigateFrom();
        }

        public void NavigateTo(System.Action<string, object[]> navigationRequest, params object[] parameters)
        {
            // The "as" cast yields null if the first parameter isn't a Package, and an empty
            // parameters array throws IndexOutOfRangeException.
            _packageGroup = parameters[0] as Package;
            _navigationRequest = navigationRequest;

            // Only packages of type Single are offered, so a group can't be added into another
            // group from this list.
            Packages = new ObservableCollection<Package>(_packageRepository.GetTopPackages().Where(x => x.Type == PackageType.Single));
        }
        #endregion
    }
}
