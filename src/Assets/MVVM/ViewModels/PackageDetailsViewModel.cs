/*
 * Mobile version of the package details screen: it rebuilds the scene list, lines, roster and
 * statistics of the selected package, and describes a single scene. The constructor only passes
 * every service on to the shared base class. `updateSelectedPackage` picks its data source from
 * `_packageSource`. A received package is read from the in-memory `_archive`. Any other package is
 * read from `_packageRepository`. `getAboutScene` makes the same choice, so received scenes are
 * never looked up in the repository.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GALLANIX.Localization;
using GALLANIX.Logging;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Helpers;
using TELTALIA.Models;
using TELTALIA.Utilities;
using SqliteExtensions.Synchronization;
namespace TELTALIA.ViewModels.Mobile
{
	public class PackageDetailsViewModel : Shared.PackageDetailsViewModel
	{
		public PackageDetailsViewModel(IPackageRepository packageRepository, ITeamRepository teamRepository, ISceneRepository sceneRepository, IArticleRepository articleRepository, IRecievedFileRepository recievedFileRepository, IPackageInCalendarRepository packageInCalendarRepository, TagRepository tagRepository, ShopService shopService, IPdfService pdfService, IPdfPresenter pdfPresnter, ICreatorPresenter creatorPresenter, IImagePresenter imagePresnter, IVideoPresenter videoPresnter, IUSerSettings userSettings, IHCVApplication application, IOptionDialogPresenter optionDialogPresenter, IWarningDialogPresenter warningDialog, IProgressPresenter progressPresenter, ISpielfeldModelSerializer modelSerializer, ILogger logger, Localizator localizator, ISceneUtilities sceneUtilities, SynchronizationService synchronizationService, SynchronizedUserSettings synchronizedUserSettings) : base(packageRepository, teamRepository, sceneRepository, articleRepository, recievedFileRepository, packageInCalendarRepository, tagRepository, shopService, pdfService, pdfPresnter, creatorPresenter, imagePresnter, videoPresnter, userSettings, application, optionDialogPresenter, warningDialog, progressPresenter, modelSerializer, logger, localizator, sceneUtilities, synchronizationService, synchronizedUserSettings)
		{
		}

		protected override void updateSelectedPackage()
		{
			// The list is cleared before the null check, so deselecting a package leaves an empty
			// scene list.
			ScenesInSelectedPackage.Clear();
			if (SelectedPackage == null)
				return;

			// Only Single and DownlodablePackage packages are rebuilt. For any other type the
			// scene list stays empty, and the lines and statistics keep their previous values.
			if (SelectedPackage.Type == PackageType.Single || SelectedPackage.Type == PackageType.DownlodablePackage)
			{
				var scenes = _packageRepository.GetAllScenesInPackage(SelectedPackage);
				// Hidden scenes are filtered out only for Single packages. A downloadable package
				// keeps its hidden scenes.
				if (SelectedPackage.Type == PackageType.Single)
					scenes = scenes.Where(x => !x.IsHidden);

				if (_packageSource == PackageSource.Recieved)
				{
					// Received packages take their scenes and team from the archive, so the
					// repository query and hidden filter above do not affect them.
					updateScenesList(_archive.Package.ScenesInPackage);
					var lineup = _archive.Package.Team;
					if (lineup != null)
					{
						// Empty lines are dropped before binding, and the first remaining line is
						// selected. If every line is empty, the selection is null.
						var lines = lineup.Lineup.Where(x => !x.IsEmpty);
						LinesInSelectedPackage = new ObservableCollection<Line>(lines);
						TeamInSelectedPackage = lineup;
						SelectedLineInPackage = LinesInSelectedPackage.FirstOrDefault();
					    PlayersInSelectedPackage = RosterHelpers.GetPlayersFromLines(lines);
					}
				}
				else
				{
					updateScenesList(scenes);
					refreshLines();
				}

				// The displayed list is written back onto the package, and the statistics are
				// computed from that same list so the two agree.
				SelectedPackage.ScenesInPackage = ScenesInSelectedPackage.ToList();
				PackageStatistics = PackageStatistics.CalculateFromScenes(ScenesInSelectedPackage);
			}
		}

		protected override string getAboutScene(Scene scene)
		{
			// For a received package the in-memory `SelectedSceneInPackage` is described and the
			// `scene` argument is ignored. Otherwise the scene is reloaded by its Id.
			if (_packageSource == PackageSource.Recieved)
				return _sceneUtilities.AboutScene(SelectedSceneInPackage);
			else
				return _sceneUtilities.AboutScene(_sceneRepository.GetById(scene.Id));
		}

	}
}
