/*
 * Fetches the bytes at a URL in a coroutine on the TaskScheduler object. The bytes then go to a
 * callback or are loaded into a texture. For each call, either onComplete or onError runs, not
 * both.
 */
using System;
using System.Collections;
using UnityEngine;

namespace NoesisExtensions.Utilities
{
    /// <summary>Textures and files loaded from a URL in coroutines run by the TaskScheduler.</summary>
    public static class UnityHelper
    {
        public static Texture GetEmptyTexture()
        {
            return GALLANIX.UnityHelper.GetEmptyTexture();
        }

        public static void LoadTextureAsync(Texture2D texture, string url, Action onComplete, Action<string> onError)
        {
            LoadFileFromUrlAsync(url, data =>
            {
                // A null texture still gets onComplete; the downloaded bytes are then ignored.
                if (texture != null)
                {
                    texture.LoadImage(data);
                }
                onComplete();
            }, onError);
        }

        public static void LoadFileFromUrlAsync(string url, Action<byte[]> onComplete, Action<string> onError)
        {
            TaskScheduler.Instance.StartCoroutine(loadFile(url, onComplete, onError));
        }

        private static IEnumerator loadFile(string url, Action<byte[]> onComplete, Action<string> onError)
        {
            var www = new WWW(url);
            // The coroutine resumes once the request finishes. A non-empty error string means the
            // request failed.
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                onError(www.error);
            }
            else
            {
                onComplete(www.bytes);
            }
        }
    }
}
