using System;
using GALLANIX.UI.UserControls;
using UnityEngine;
using UnityEngine.Video;

namespace GALLANIX.MVVM.Unity
{
    public class VideoPicker : MediaFilePicker, IVideoPicker
    {
        private static readonly string[] VideoExtensions = { "mp4", "mov" };

        public VideoPicker(OpenFileDialog fileDialog, string temporaryFolderPath) : base(fileDialog, temporaryFolderPath)
        {
        }

        /// <summary>
        /// Hands on the chosen video once a video player has prepared it, with a JPEG preview of the video's size
        /// (the engine stand-in decodes no frames, so the preview is black); a video longer than maxVideoDurationTime
        /// seconds is refused with the too-large message.
        /// </summary>
        public void Show(MediaType type, Action<string, byte[]> onChooseVideo, float maxVideoDurationTime)
        {
            Pick(VideoExtensions, path =>
            {
                var player = new GameObject("VideoPicker").AddComponent<VideoPlayer>();
                player.playOnAwake = false;
                player.source = VideoSource.Url;
                player.url = path;
                player.prepareCompleted += source =>
                {
                    var preview = new Texture2D((int)source.width, (int)source.height);
                    UnityEngine.Object.Destroy(source.gameObject);
                    if (source.length > maxVideoDurationTime)
                    {
                        TELTALIA.ServiceLocator.Instance.Container.Resolve<IWarningDialogPresenter>().ShowTranslated("Importing_Too_Large_File_Title", "Importing_Too_Large_File_Message");
                        return;
                    }
                    onChooseVideo(path, preview.EncodeToJPG());
                };
                player.errorReceived += (source, message) =>
                {
                    UnityEngine.Object.Destroy(source.gameObject);
                    Debug.LogError("Video can't be read: " + path + ": " + message);
                };
                player.Prepare();
            }, null);
        }
    }
}
