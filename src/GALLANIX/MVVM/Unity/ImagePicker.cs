/*
 * Lets the user pick a PNG or JPEG file through the shared file dialog, and makes JPEG previews of
 * images, scaled down to a maximal size.
 */
using System;
using System.IO;
using GALLANIX.Logging;
using GALLANIX.UI.UserControls;
using UnityEngine;

namespace GALLANIX.MVVM.Unity
{
    public class ImagePicker : MediaFilePicker, IImagePicker
    {
        private static readonly string[] ImageExtensions = { "png", "jpg", "jpeg" };
        private readonly ILogger _logger;

        public ImagePicker(OpenFileDialog fileDialog, ILogger logger, string temporaryFolderPath) : base(fileDialog, temporaryFolderPath)
        {
            _logger = logger;
        }

        public void Show(MediaType type, Action<string> onChooseImage, Action onCancel = null)
        {
            // Every media type is picked from the files with the image extensions.
            Pick(ImageExtensions, onChooseImage, onCancel);
        }

        /// <summary>The image as JPEG, scaled down to fit the maximal size (a size below 1 doesn't limit); null if it is no image.</summary>
        public byte[] GetPreviewAsJpeg(string path, int maxWidth, int maxHeight)
        {
            // LoadImage replaces this 1x1 placeholder with the decoded image and its size, and
            // returns false if the bytes are no PNG or JPEG.
            var image = new Texture2D(1, 1);
            if (!image.LoadImage(File.ReadAllBytes(path)))
            {
                _logger.LogError("Not an image: " + path);
                return null;
            }

            // Scale starts at 1 and only ever shrinks: a 4000x3000 image with a maximum of 800x800
            // gets min(1, 0.2, 0.267) = 0.2, so a 800x600 preview.
            float scale = 1f;
            if (maxWidth > 0)
            {
                scale = Mathf.Min(scale, (float)maxWidth / image.width);
            }
            if (maxHeight > 0)
            {
                scale = Mathf.Min(scale, (float)maxHeight / image.height);
            }

            // Max(1, ...) keeps each side at least one pixel when the scale rounds it to zero.
            var preview = new Texture2D(Mathf.Max(1, (int)(image.width * scale)), Mathf.Max(1, (int)(image.height * scale)));
            for (int y = 0; y < preview.height; y++)
            {
                for (int x = 0; x < preview.width; x++)
                {
                    // Nearest-pixel sampling: at scale 0.2, preview pixel (x, y) takes source
                    // pixel (5x, 5y), and the last column 799 reads 3995, inside the 4000-pixel
                    // width.
                    preview.SetPixel(x, y, image.GetPixel((int)(x / scale), (int)(y / scale)));
                }
            }
            UnityHelper.ApplyWhiteOnTransparentArea(preview);
            return preview.EncodeToJPG();
        }
    }
}
