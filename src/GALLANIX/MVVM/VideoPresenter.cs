/*
 * Shows a video in the full-screen player; on the mobile version the screen turns to landscape
 * while it plays.
 */
using GALLANIX.Unity;
using UnityEngine;

namespace GALLANIX.MVVM
{
    /// <summary>Plays videos in the full-screen player; the mobile app turns to landscape while one plays.</summary>
    public class VideoPresenter : IVideoPresenter
    {
        private readonly FullScreenVideoPlayer _player;
        private readonly bool _isMobileVersion;

        public VideoPresenter(FullScreenVideoPlayer player, bool isMobileVersion)
        {
            _player = player;
            _isMobileVersion = isMobileVersion;
        }

        public void Show(string videoPath)
        {
            if (_isMobileVersion)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            // The action handed to the player turns the screen back to portrait; on the desktop
            // version neither step changes the orientation.
            _player.Show(videoPath, () =>
            {
                if (_isMobileVersion)
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                }
            });
        }
    }
}
