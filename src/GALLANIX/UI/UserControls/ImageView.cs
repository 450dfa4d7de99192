using System.IO;
using GALLANIX.MVVM;
using Noesis;
using UnityEngine;

namespace GALLANIX.UI.UserControls
{
    /// <summary>Shows a picture over the app until the user closes it.</summary>
    public class ImageView : NoesisUserControl, IImagePresenter
    {
        private Noesis.Image _image;

        public ImageView()
        {
            Noesis.GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/ImageView/ImageView.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            // Hidden until Show is called.
            Visibility = Visibility.Collapsed;
            _image = FindName("Image") as Noesis.Image;
            (FindName("CloseButton") as Button).Click += (clickSender, e) =>
            {
                Visibility = Visibility.Collapsed;
                // Clearing the source releases the shown picture from the view.
                _image.Source = null;
            };
        }

        public void Show(string imagePath)
        {
            Show(File.ReadAllBytes(imagePath));
        }

        public void Show(byte[] img)
        {
            // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded PNG or
            // JPG.
            var texture = new Texture2D(1, 1);
            texture.LoadImage(img);
            _image.Source = new TextureSource(texture);
            Visibility = Visibility.Visible;
        }
    }
}
