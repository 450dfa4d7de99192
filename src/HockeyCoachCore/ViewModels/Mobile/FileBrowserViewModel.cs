/*
 * Mobile version of the shared file browser view model. It passes every dependency straight to the
 * base class and changes only how a scene is deleted. After the user confirms, a purchased scene
 * is hidden and kept in the repository, while any other scene is removed. Either way the scene
 * leaves the visible list and the selection is cleared.
 */
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;
using TELTALIA.Utilities;
using Scene = TELTALIA.Models.Scene;

namespace TELTALIA.ViewModels.Mobile
{
    public class FileBrowserViewModel : Shared.FileBrowserViewModel
    {
        public FileBrowserViewModel(ISceneRepository sceneRepository, LevelRepository levelRepository,
            TagRepository tagRepository, IPackageRepository packageRepository, IArticleRepository articleRepository, ShopService shopService,
            IUSerSettings userSettings, IHCVApplication application, ICreatorPresenter creatorPresenter,
            IImagePresenter imagePrsenter, IVideoPresenter videoPresenter, IOptionDialogPresenter dialogPreseter,
            IWarningDialogPresenter warningDialog, IProgressPresenter progressPresenter, FileUtilities fileUtilities,
            Localizator localizator, ISceneUtilities sceneUtilities, IPdfService pdfService, IPdfPresenter pdfPresenter) 
            
            : base(sceneRepository, levelRepository, tagRepository, packageRepository, articleRepository, shopService, userSettings, application, creatorPresenter,
                  imagePrsenter, videoPresenter, dialogPreseter, warningDialog, progressPresenter, fileUtilities, localizator, sceneUtilities, pdfService, pdfPresenter)
        {
        }

        /// <summary>
        /// Delete a scene in the filelist
        /// </summary>
        protected override void execute_DeleteScene(object o)
        {
            // The lambda is the action passed along with the Yes/No labels, so nothing below runs
            // until the dialog calls it. The scene stays as it is while the user has not answered.
            _dialogPresneter.Show("Delete file", "Are you sure that you want to delete this file?",
                "Yes", "No", () =>
                {
                // A bitwise test, so a scene that has Purchased set alongside other flags still
                // counts as purchased. Such scenes are only marked hidden and saved, which keeps
                // the record in the repository.
                if ((SelectedScene.Flags & SceneFlags.Purchased) == SceneFlags.Purchased)
                {
                    SelectedScene.IsHidden = true;
                    _sceneRepository.Update(SelectedScene);
                }
                else
                {
                    _sceneRepository.Remove(SelectedScene);
                }

                    // The scene is removed from Scenes before SelectedScene is cleared because
                    // this line and both branches above read SelectedScene; clearing it first
                    // would pass null to them.
                    Scenes.Remove(SelectedScene);
                    SelectedScene = null;
                }, null, null);
           
        }
          
    }
}
