/*
 * Wraps one Package for the package list and exposes four commands to the view. Dropping a scene
 * or a team is accepted only on single packages, and a scene is refused if the repository already
 * lists it in the package. Showing details navigates by package type. Renaming opens a text input
 * dialog and saves the new name. All changes go through IPackageRepository, and all navigation
 * goes through the callback given at construction.
 */
using System;
using System.Linq;
using System.Windows.Input;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Shared
{
    /// <summary>
    /// A package (or group) in the package list: scenes and a team are dropped onto it, it opens its details (or group) and it is renamed.
    /// </summary>
    public class PackageItemViewModel : BaseViewModel
    {
        protected readonly IPackageRepository _packageRepository;
        private readonly ITextInputDialogPresenter _textInputPresenter;
        private readonly Action<string, object[]> _requestNavigation;

        public Package Package { get; private set; }

        public ICommand AddSceneCommand { get; private set; }
        public ICommand AddTeamCommand { get; private set; }
        public ICommand ShowDetailsCommand { get; private set; }
        public ICommand RenameCommand { get; private set; }

        public PackageItemViewModel(IPackageRepository packageRepository, ITextInputDialogPresenter textInputPresenter, Package package, Action<string, object[]> requestNavigation)
        {
            _packageRepository = packageRepository;
            _textInputPresenter = textInputPresenter;
            _requestNavigation = requestNavigation;
            Package = package;

            AddSceneCommand = new RelayCommand(execute_AddScene, canExecute_AddScene);
            AddTeamCommand = new RelayCommand(execute_AddTeam, canExecute_AddTeam);
            ShowDetailsCommand = new BaseCommand(execute_ShowDetails);
            RenameCommand = new BaseCommand(execute_Rename);
        }

        private void execute_AddScene(object o)
        {
            // PackageHelper builds the new scene list from the dropped scene and the package's
            // current scenes, and the whole list is then written back in one update.
            var scenes = PackageHelper.AddSceneToPackage(o as Scene, Package, _packageRepository.GetAllScenesInPackage(Package));
            _packageRepository.UpdateSceneInPackage(Package, scenes);
        }

        private bool canExecute_AddScene(object o)
        {
            var scene = o as Scene;
            // Each check queries the repository. For example, a scene with Id 7 is refused when
            // the package already holds a scene with Id 7, and any scene is refused on a group
            // package.
            return scene != null && Package.Type == PackageType.Single
                && !_packageRepository.GetAllScenesInPackage(Package).Any(x => x.Id == scene.Id);
        }

        private void execute_AddTeam(object o)
        {
            _packageRepository.AddTeamToPackage(Package, o as Team);
        }

        private bool canExecute_AddTeam(object o)
        {
            // Group packages reject teams as well as scenes.
            return o is Team && Package.Type == PackageType.Single;
        }

        private void execute_ShowDetails(object o)
        {
            // The package itself is passed as the only navigation parameter to either view.
            _requestNavigation(Package.Type == PackageType.Group ? "PackageGroup" : "PackageDetails", new object[] { Package });
        }

        private void execute_Rename(object o)
        {
            // The current name prefills the dialog, and null is passed as the third argument. The
            // name is changed and saved only when the dialog calls back with text.
            _textInputPresenter.Show(Package.Name, text =>
            {
                Package.Name = text;
                _packageRepository.Update(Package);
            }, null);
        }
    }
}
