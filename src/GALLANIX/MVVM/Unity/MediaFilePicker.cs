using System;
using System.IO;
using GALLANIX.UI.UserControls;
using Visibility = Noesis.Visibility;

namespace GALLANIX.MVVM.Unity
{
    /// <summary>
    /// Picks a media file with the file dialog (the desktop has no camera or gallery: every media type browses the files)
    /// and hands on a copy of it in the temporary folder.
    /// </summary>
    public abstract class MediaFilePicker
    {
        private readonly OpenFileDialog _fileDialog;
        private readonly string _temporaryFolderPath;

        protected MediaFilePicker(OpenFileDialog fileDialog, string temporaryFolderPath)
        {
            _fileDialog = fileDialog;
            _temporaryFolderPath = temporaryFolderPath;
        }

        protected void Pick(string[] extensions, Action<string> onChoose, Action onCancel)
        {
            _fileDialog.AllowedFileExtensions = extensions;
            _fileDialog.OpenFile = path =>
            {
                Directory.CreateDirectory(_temporaryFolderPath);
                var copy = Path.Combine(_temporaryFolderPath, Guid.NewGuid().ToString("N") + Path.GetExtension(path));
                File.Copy(path, copy);
                onChoose(copy);
            };
            _fileDialog.Cancel = () =>
            {
                _fileDialog.Visibility = Visibility.Collapsed;
                onCancel?.Invoke();
            };
            _fileDialog.Refresh();
            _fileDialog.Visibility = Visibility.Visible;
        }
    }
}
