/*
 * Wraps image handling for Unity. Coroutine starts and async texture loads are forwarded to the
 * UnityHelperGameObject singleton, while the static texture routines run synchronously on the
 * caller's Texture2D. ConvertToJpgImage chains three steps: decode, flatten transparency onto
 * white, then encode as JPG, which keeps no alpha.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GALLANIX
{
	public static class UnityHelper
	{		
		public static void StartsCoroutine(IEnumerator routine)
		{
			Singleton<UnityHelperGameObject>.Instance.StartCoroutine(routine);
		}

		public static void LoadTextureAsync(Texture2D texture, string url, Action onComplete)
		{
			Singleton<UnityHelperGameObject>.Instance.LoadTextureAsync(texture, url, onComplete);
		}

		/// <summary>
		/// Returns null for null input. LoadImage resizes the temporary 1x1 texture to the decoded
		/// image, and the texture is destroyed once it has been encoded.
		/// </summary>
		public static byte[] ConvertToJpgImage(byte[] image)
		{
			if(image != null)
			{
				var texture = new Texture2D(1, 1);
				texture.LoadImage(image);
				ApplyWhiteOnTransparentArea(texture);			
				texture.Apply();
				var jpg = texture.EncodeToJPG();
				UnityEngine.Object.Destroy(texture);
				return jpg;
			}
			return null;
		}

		/// <summary>
		/// Picks the first supported format in the order RGBAHalf, ARGB32, then the default format;
		/// the texture is 1x1 in every case.
		/// </summary>
		public static Texture2D GetEmptyTexture()
		{
            return SystemInfo.SupportsTextureFormat(TextureFormat.RGBAHalf) ? new Texture2D(1, 1, TextureFormat.RGBAHalf, false) :
                SystemInfo.SupportsTextureFormat(TextureFormat.ARGB32) ? new Texture2D(1, 1, TextureFormat.ARGB32, false) : new Texture2D(1, 1);
		}

		/// <summary>
		/// Blends each pixel that is not fully opaque toward white by its alpha and makes it
		/// opaque, e.g. red at alpha 0.25 becomes (1, 0.75, 0.75, 1). It does not call Apply, so
		/// callers must do that.
		/// </summary>
		public static void ApplyWhiteOnTransparentArea(Texture2D texture)
		{
			for (int x = 0; x < texture.width; x++)
			{
				for (int y = 0; y < texture.height; y++)
				{
					var pixelColor = texture.GetPixel(x, y);
					if(pixelColor.a < 1f)
					{
						var newColor = Color.Lerp(Color.white, pixelColor, pixelColor.a);
						newColor.a = 1f;
						texture.SetPixel(x, y, newColor);
					}
				}
			}
		}

		public static void ApplyPremultipliedAlpha(Texture2D texture)
		{
			Debug.Log("Aplying premultipled alpha");
			var width = texture.width;
			var height = texture.height;

			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					var pixelColor = texture.GetPixel(x, y);					
					texture.SetPixel(x, y, Premultiply(pixelColor));
				}
			}

			texture.Apply();
		}


		/// <summary>
		/// Scales RGB by alpha and keeps alpha, e.g. (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5).
		/// </summary>
		private static Color Premultiply(Color color)
		{
			var alpha = color.a;
			var red = color.r * alpha;
			var green = color.g * alpha;
			var blue = color.b * alpha;

			return new Color(red, green, blue, alpha);
		}
	}
}
