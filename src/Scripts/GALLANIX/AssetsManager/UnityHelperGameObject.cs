/*
 * Runs texture downloads as coroutines on a singleton component. LoadTextureAsync bundles the
 * texture, URL and callback into one LoadTextueArgument, because the coroutine is started by name
 * with a single argument. LoadTexture then fetches the URL, fills the texture and calls back.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GALLANIX
{
	public class UnityHelperGameObject : Singleton<UnityHelperGameObject>
	{
		public void LoadTextureAsync(Texture2D texture, string url, Action onComplete)
		{
			var loadTextueArgument = new LoadTextueArgument()
			{
				Texture = texture,
				Url = url,
				OnComplete = onComplete
			};
			// Started by method name, so renaming LoadTexture breaks this call without a compile
			// error.
			StartCoroutine("LoadTexture", loadTextueArgument);
		}

		private IEnumerator LoadTexture(LoadTextueArgument loadTextueArgument)
		{
			var www = new WWW(loadTextueArgument.Url);
			yield return www;

			// On a download error the error is logged and OnComplete is not called.
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(www.error);
				yield break;
			}

			// A null texture skips decoding but OnComplete still runs; the true argument marks the
			// texture non-readable after upload.
			if(loadTextueArgument.Texture != null)
				loadTextueArgument.Texture.LoadImage(www.bytes, true);
			
			loadTextueArgument.OnComplete();
		}
	}

	public class LoadTextueArgument
	{
		public Texture2D Texture { get; set; }
		public string Url { get; set; }
		public Action OnComplete { get; set; }
	}
}
