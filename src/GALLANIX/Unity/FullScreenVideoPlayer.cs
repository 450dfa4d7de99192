/*
 * Loads its XAML once and starts collapsed. Show stores the close callback, makes the control
 * visible and sets the player's URL. The close button clears the URL, collapses the control and
 * then calls the stored callback.
 */
using System;
using GALLANIX.UI.UserControls;
using Noesis;
using NoesisExtensions.Controls;

namespace GALLANIX.Unity
{
    /// <summary>Plays a video over the whole app until the user closes it.</summary>
    public class FullScreenVideoPlayer : NoesisUserControl
    {
        private VideoPlayer _videoPlayer;
        private Action _onClose;

        public FullScreenVideoPlayer()
        {
            GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/FullScreenVideoPlayer/FullScreenVideoPlayer.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            Visibility = Visibility.Collapsed;
            _videoPlayer = FindName("VideoPlayer") as VideoPlayer;
            (FindName("CloseButton") as Button).Click += (clickSender, e) =>
            {
                _videoPlayer.Url = "";
                Visibility = Visibility.Collapsed;
                _onClose();
            };
        }

        public void Show(string videoPath, Action onClose)
        {
            // The callback is kept until the close button is clicked. A second Show replaces it,
            // so only the latest caller is notified.
            _onClose = onClose;
            Visibility = Visibility.Visible;
            _videoPlayer.Url = videoPath;
        }
    }
}
