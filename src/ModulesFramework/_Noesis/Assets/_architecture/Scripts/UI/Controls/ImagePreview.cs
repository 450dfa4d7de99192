/*
 * A Noesis Image control that shows a picture fetched from a URL. Loading the control or changing
 * ImageUrl schedules a load on the main thread. The load fills a Unity texture asynchronously,
 * wraps its native handle as a Noesis texture and sets that as Source. ImageStatus reports each
 * stage. The Unity texture is created on Loaded and destroyed on Unloaded.
 */
using System;
using System.Runtime.InteropServices;
using NoesisExtensions.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

namespace NoesisExtensions.Controls
{
  public class ImagePreview : Noesis.Image
  {
    /// <summary>
    /// The change callback reloads the image each time ImageUrl changes.
    /// </summary>
    public static Noesis.DependencyProperty ImageUrlProperty = Noesis.DependencyProperty.Register(
      "ImageUrl",
      typeof(string),
      typeof(ImagePreview),
      new Noesis.FrameworkPropertyMetadata("", imageUrlChanged));

    public static Noesis.DependencyProperty ImageStatusProperty = Noesis.DependencyProperty.Register(
      "ImageStatus",
      typeof(ImageStatus),
      typeof(ImagePreview),
      new Noesis.FrameworkPropertyMetadata(null));

    /// <summary>
    /// Created in OnLoaded and destroyed in OnUnloaded; loadImage fills it in place.
    /// </summary>
    private Texture2D _texture;
    private Noesis.Texture _noesisTexture;

    [DllImport("Noesis", EntryPoint = "Noesis_WrapTexture")]
    private static extern IntPtr Noesis_WrapTexture(IntPtr texture, int width, int height, int numLevels);

    public string ImageUrl
    {
      get { return (string) GetValue(ImageUrlProperty); }
      set { SetValue(ImageUrlProperty, value); }
    }

    public ImageStatus ImageStatus
    {
      get { return (ImageStatus) GetValue(ImageStatusProperty); }
      private set
      {
        SetValue(ImageStatusProperty, value);
      }
    }

    public ImagePreview()
    {
      Loaded += OnLoaded;
      Unloaded += OnUnloaded;
    }

    protected void OnLoaded(object sender, Noesis.RoutedEventArgs args)
    {
      // Each Loaded event starts from a fresh empty texture that the URL load then fills.
      _texture = UnityHelper.GetEmptyTexture() as Texture2D;
      ImageStatus = ImageStatus.UrlNotSet;
      loadImage(ImageUrl);
    }

    protected void OnUnloaded(object sender, Noesis.RoutedEventArgs args)
    {
      Object.Destroy(_texture);
      _texture = null;
      _noesisTexture = null;
    }

    private void loadImage(string imageUrl)
    {
      TaskScheduler.Instance.RunOnMainThread(() =>
      {
        // A null or empty URL clears the picture and counts as loaded, not failed.
        if (string.IsNullOrEmpty(imageUrl))
        {
          Source = null;
          ImageStatus = ImageStatus.Loaded;
          return;
        }

        ImageStatus = ImageStatus.Loading;

        UnityHelper.LoadTextureAsync(_texture,
          new Uri(imageUrl).AbsoluteUri,
          () =>
          {
            // Skips the update if the control was unloaded during the download, since OnUnloaded
            // sets _texture to null.
            if (_texture != null)
            {
              _noesisTexture = CreateNoesisTextureFromTexture2D(_texture);
              Source = new Noesis.TextureSource(_noesisTexture);
              ImageStatus = ImageStatus.Loaded;
            }
          },
          error =>
          {
            ImageStatus = ImageStatus.Failed;
          });
      });
    }

    private static void imageUrlChanged(object sender, Noesis.DependencyPropertyChangedEventArgs args)
    {
      var imagePreview = (sender as ImagePreview);
      imagePreview.loadImage(args.NewValue as string);
    }

    static Noesis.Texture CreateNoesisTextureFromTexture2D(Texture2D texture)
    {
      // Hands Noesis the Unity texture's native handle, size and mip count, so it wraps the
      // existing GPU texture.
      var noesisTexturePtr = Noesis_WrapTexture(texture.GetNativeTexturePtr(),
        texture.width,
        texture.height,
        texture.mipmapCount);
      return new Noesis.Texture(noesisTexturePtr, true);
    }
  }
}
