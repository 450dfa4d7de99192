using System.IO;
using System.Linq;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using GALLANIX.Unity;
using Noesis;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;
using Zenject;
using Button = Noesis.Button;
using Path = System.IO.Path;
using Point = Noesis.Point;

namespace TELTALIA.Tests
{
    /// <summary>The root XAML with UIBindingInstaller's presenters, each used through its control.</summary>
    public class DialogTests : TestEnvironment
    {
        private readonly DiContainer _container;
        private readonly FrameworkElement _root;

        public DialogTests()
        {
            _container = Compose(true);
            _root = AddGui(_container).Content;
        }

        public override void Dispose()
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            base.Dispose();
        }

        [Fact]
        public void OptionDialogRunsTheChosenButtonOrDiscardsOnAClickBesideIt()
        {
            var dialog = _container.Resolve<IOptionDialogPresenter>();
            var box = (DialogBox)dialog;
            string chosen = null;
            dialog.Show("Delete", "Sure?", "Yes", "No", () => chosen = "left", () => chosen = "right", () => chosen = "discard");
            Assert.Equal("YES", Find<Button>(box, "LeftButton").Content);
            Find<Button>(box, "RightButton").PerformClick();
            Assert.Equal("right", chosen);
            Assert.Equal(Visibility.Collapsed, box.Visibility);

            dialog.Show("Delete", "Sure?", "Yes", "No", () => chosen = "left", () => chosen = "right", () => chosen = "discard");
            Find<UIElement>(box, "Container").RaiseEvent(new MouseButtonEventArgs(UIElement.MouseDownEvent, new Point(700, 100)));
            Assert.Equal("discard", chosen);
            Assert.Equal(Visibility.Collapsed, box.Visibility);
        }

        [Fact]
        public void WarningDialogShowsTranslatedTextAndRunsTheDiscardActionWhenClosed()
        {
            var warning = _container.Resolve<IWarningDialogPresenter>();
            var dialog = (WarningDialog)warning;
            bool discarded = false;
            warning.ShowTranslated("Yes_Text", "Cancel_Text_CV_UI_UserControls_OpenFileDialog", () => discarded = true);
            Assert.Equal("Yes", Find<TextBlock>(dialog, "Title").Text);
            Assert.Equal("Cancel", Find<TextBlock>(dialog, "Text").Text);
            Find<Button>(dialog, "CloseButton").PerformClick();
            Assert.True(discarded);
            Assert.Equal(Visibility.Collapsed, dialog.Visibility);

            warning.Show("Outdated", "Update the app", false);
            Assert.Equal(Visibility.Visible, dialog.Visibility);
            Assert.Equal(Visibility.Collapsed, Find<Button>(dialog, "CloseButton").Visibility);
        }

        [Fact]
        public void TextInputDialogHandsOnTheTypedTextOrCancels()
        {
            var input = _container.Resolve<ITextInputDialogPresenter>();
            var dialog = (TextInputDialog)input;
            string text = null;
            bool canceled = false;
            Assert.Equal("Cancel", Find<Button>(dialog, "CancelButton").Content);
            input.Show("New tag", t => text = t, () => canceled = true);
            Find<TextBox>(dialog, "Input").Text = "POWERPLAY";
            Find<Button>(dialog, "OkButton").PerformClick();
            Assert.Equal("POWERPLAY", text);
            Assert.False(canceled);

            input.Show("New tag", t => text = t, () => canceled = true);
            Assert.Equal("", Find<TextBox>(dialog, "Input").Text);
            Find<Button>(dialog, "CancelButton").PerformClick();
            Assert.True(canceled);
            Assert.Equal(Visibility.Collapsed, dialog.Visibility);
        }

        [Fact]
        public void ProgressDialogShowsReportsAndCancelsTheOperation()
        {
            var progress = _container.Resolve<IProgressPresenter>();
            var dialog = (ProgressDialog)progress;
            bool stopped = false, canceled = false;
            progress.Show(new ProgresPresenterOptions { Title = "Downloading", CanBeCanceled = true }, (token, report, completed) =>
            {
                token.Register(done => { stopped = true; done(); });
                token.Canceled += () => canceled = true;
                report.Report("Connecting");
            });
            Assert.Equal("Connecting", Find<TextBlock>(dialog, "Text").Text);
            Find<Button>(dialog, "CancelButton").PerformClick();
            Assert.True(stopped && canceled);
            Assert.Equal(Visibility.Collapsed, dialog.Visibility);

            progress.Show(new ProgresPresenterOptions { Title = "Uploading" }, (token, report, completed) =>
            {
                Assert.Equal(Visibility.Collapsed, Find<Button>(dialog, "CancelButton").Visibility);
                completed();
            });
            Assert.Equal(Visibility.Collapsed, dialog.Visibility);
        }

        [Fact]
        public void ImagePickerHandsOnACopyOfTheFileChosenInTheFileDialogAndAScaledPreview()
        {
            var image = new Texture2D(40, 20);
            var path = Path.Combine(Folder, "logo.png");
            File.WriteAllBytes(path, image.EncodeToPNG());
            var picker = _container.Resolve<IImagePicker>();
            string chosen = null;
            picker.Show(MediaType.Library, p => chosen = p);

            var fileDialog = (OpenFileDialog)_root.FindName("FileDialog");
            choose(fileDialog, path);
            Assert.Equal(Visibility.Collapsed, fileDialog.Visibility);
            Assert.StartsWith(_container.Resolve<IHCVApplication>().TemporaryFolderPath, chosen);
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(chosen));

            var preview = new Texture2D(1, 1);
            Assert.True(preview.LoadImage(picker.GetPreviewAsJpeg(chosen, -1, 10)));
            Assert.Equal(new[] { 20, 10 }, new[] { preview.width, preview.height });
        }

        /// <summary>Opens the folders down to the file, selects it and presses Open.</summary>
        private static void choose(OpenFileDialog fileDialog, string path)
        {
            Assert.Equal(Visibility.Visible, fileDialog.Visibility);
            var item = (TreeViewItem)((TreeView)fileDialog.FindName("foldersItem")).Items[0];
            while (((OpenFileDialog.FileDescription)item.Header).Path != path)
            {
                item.IsExpanded = true;
                item = item.Items.OfType<TreeViewItem>().First(i => (path + "/").StartsWith(((OpenFileDialog.FileDescription)i.Header).Path + "/")
                    || ((OpenFileDialog.FileDescription)i.Header).Path == path);
            }
            item.IsSelected = true;
            ((Button)fileDialog.FindName("OpenButton")).PerformClick();
        }

        [Fact]
        public void VideoPickerAndVideoPresenterPrepareAndPlayTheChosenVideo()
        {
            var path = Path.Combine(Folder, "drill.mp4");
            File.WriteAllBytes(path, Mp4(640, 360, 90, 30));
            string chosen = null;
            byte[] preview = null;
            _container.Resolve<IVideoPicker>().Show(MediaType.Library, (p, jpeg) => { chosen = p; preview = jpeg; }, 45);
            choose((OpenFileDialog)_root.FindName("FileDialog"), path);
            Runner.Frame(0.1f);
            var texture = new Texture2D(1, 1);
            Assert.True(texture.LoadImage(preview));
            Assert.Equal(640, texture.width);

            var player = (FullScreenVideoPlayer)_root.FindName("FullScreenVideoPlayer");
            var video = (NoesisExtensions.Controls.VideoPlayer)player.FindName("VideoPlayer");
            _container.Resolve<IVideoPresenter>().Show(chosen);
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            Eventually(() => Assert.Equal(NoesisExtensions.Controls.VideoStatus.Prepared, video.VideoStatus));
            Assert.Equal(3.0, video.VideoLength, 3);
            Runner.Frame(0.5f);
            Assert.True(video.CurrentTime > 0);
            ((Button)player.FindName("CloseButton")).PerformClick();
            Assert.Equal(Visibility.Collapsed, player.Visibility);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        }

        [Fact]
        public void VideoPickerRefusesAVideoLongerThanAllowedWithTheTooLargeMessage()
        {
            var path = Path.Combine(Folder, "game.mp4");
            File.WriteAllBytes(path, Mp4(640, 360, 46 * 30, 30));
            string chosen = null;
            _container.Resolve<IVideoPicker>().Show(MediaType.Library, (p, jpeg) => chosen = p, 45);
            choose((OpenFileDialog)_root.FindName("FileDialog"), path);
            Runner.Frame(0.1f);
            Assert.Null(chosen);
            Assert.Equal("The video may have at most 15 MB and 45 seconds.", Find<TextBlock>((WarningDialog)_root.FindName("WarningDialog"), "Text").Text);
        }

        [Fact]
        public void ImageViewWindowsAndModalViewsShowOverTheAppAndClose()
        {
            var imageView = (ImageView)_root.FindName("ImageView");
            _container.Resolve<IImagePresenter>().Show(new Texture2D(8, 4).EncodeToPNG());
            Assert.Equal(8, ((TextureSource)Find<Noesis.Image>(imageView, "Image").Source).UnityTexture.width);
            Find<Button>(imageView, "CloseButton").PerformClick();
            Assert.Equal(Visibility.Collapsed, imageView.Visibility);

            var window = new Border();
            var windows = _container.Resolve<IWindowContentPresenter>();
            windows.Open(window);
            var windowContainer = (ContentControl)_root.FindName("WindowContainer");
            Assert.True(window.IsLoaded && windowContainer.Visibility == Visibility.Visible);
            windows.Close();
            Assert.False(window.IsLoaded || windowContainer.Visibility == Visibility.Visible);

            var modals = _container.Resolve<IModalViewPresenter>();
            var modalContainer = (Grid)_root.FindName("ModalContainer");
            modals.Show(window);
            Assert.True(window.IsLoaded && modalContainer.Visibility == Visibility.Visible);
            modals.Remove(window);
            Assert.False(window.IsLoaded || modalContainer.Visibility == Visibility.Visible);
        }
    }
}
