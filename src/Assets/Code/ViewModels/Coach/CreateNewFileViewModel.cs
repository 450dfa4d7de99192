/*
 * Offers three commands that start a new animation, picture or video by opening the edit view with
 * a fresh Scene. The navigation callback is stored by NavigateTo, so the commands depend on it
 * having run. For animations and videos, a user whose right is ExpiredCoach and who already has at
 * least the configured maximum of custom scenes of that type is sent to the license purchase
 * window with a translated message instead. Pictures have no such check.
 */
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using System;
using System.Windows.Input;
using UnityEngine;

namespace TELTALIA.ViewModels.Coach
{
    public class CreateNewFileViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by NavigateTo and invoked by every command, so it must be assigned before any
        /// command executes.
        /// </summary>
        private Action<string, object[]> _navigateAway;
        private readonly ISceneRepository _sceneRepositroy;
        private readonly Configuration _configuration;
        private readonly IUSerSettings _userSettings;

        public Localizator Localizator { get; private set; }
        public ICommand CreateNewAnimationCommand { get; private set; }
        public ICommand CreateNewPictureCommand { get; private set; }
        public ICommand CreateNewVideoCommand { get; private set; }

        public CreateNewFileViewModel(Localizator localizator, ISceneRepository sceneRepositroy, Configuration configuration, IUSerSettings userSettings)
        {
            Localizator = localizator;
            _sceneRepositroy = sceneRepositroy;
            _configuration = configuration;
            _userSettings = userSettings;

            CreateNewAnimationCommand = new BaseCommand(execute_CreateNewAnimation);
            CreateNewPictureCommand = new BaseCommand(execute_CreateNewPicture);
            CreateNewVideoCommand = new BaseCommand(execute_CreateNewVideo);
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _navigateAway = navigateAway;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        private void execute_CreateNewAnimation(object o)
        {
            // Example: with MaxNumberOfCreatedDrills at 5, an expired coach with 5 custom
            // animations goes to the purchase window and one with 4 reaches the editor; any other
            // user right skips the count query because && short-circuits.
            if (_userSettings.UserRight == UserRight.ExpiredCoach
                && _sceneRepositroy.GetCustomSceneCount(SceneType.Animation) >= _configuration.CoachLimitedConfiguration.MaxNumberOfCreatedDrills)
            {
                _navigateAway("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Exceeded_Number_Of_Allowed_Drill") });
            }
            else
            {
                // The argument array matches the picture and video branches except that the
                // Scene's Type is left at its default value.
                _navigateAway("EditFileView", new object[] { new Scene(), null, null, true});
            }
        }

        private void execute_CreateNewPicture(object o)
        {
            _navigateAway("EditFileView", new object[] { new Scene() { Type = SceneType.Picture }, null, null, true });
        }

        private void execute_CreateNewVideo(object o)
        {
            // Same rule as for animations, but counted against video scenes and the separate
            // MaxNumberOfCreatedVideos limit.
            if (_userSettings.UserRight == UserRight.ExpiredCoach
                && _sceneRepositroy.GetCustomSceneCount(SceneType.Video) >= _configuration.CoachLimitedConfiguration.MaxNumberOfCreatedVideos)
            {
                _navigateAway("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Exceeded_Number_Of_Allowed_Videos") });
            }
            else
            {
                _navigateAway("EditFileView", new object[] { new Scene() { Type = SceneType.Video }, null, null, true });
            }
        }
    }
}
