/*
 * Loads an audio file from disk into an AudioClip synchronously. It picks the decoder from the
 * file extension, then blocks the calling thread until Unity's web request has finished.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

namespace TELTALIA.Utilities
{
	public class AudioUtilities
	{
		public static AudioClip LoadAudioClipFromFile(string path)
		{
			// A null path, or one that Uri.TryCreate rejects, returns null without starting a
			// request; only the second case is logged.
			if (path == null)
				return null;

			Uri uri;
			if (!Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out uri))
			{
				Debug.LogError("Could not convert the path " + path + " to an Uri.");
				return null;
			}

			AudioClip clip = null;

			// The extension check is an exact, case-sensitive match, so "clip.OGG" or any unknown
			// extension is requested as WAV.
			var audioType = AudioType.WAV;
			if (Path.GetExtension(path) == ".ogg")
				audioType = AudioType.OGGVORBIS;
			if (Path.GetExtension(path) == ".mp3")
				audioType = AudioType.MPEG;

			using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(uri.AbsoluteUri, audioType))
			{
				uwr.SendWebRequest();
				
				// Polls every 5 ms, so the caller waits for the whole load.
				while (!uwr.isDone)
				{
					Thread.Sleep(5);
				}
				
				if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.ProtocolError || uwr.result == UnityWebRequest.Result.DataProcessingError)
				{
					// On failure the error is logged and null is returned.
					Debug.LogError(uwr.error ?? "");
				}
				else
				{
					clip = DownloadHandlerAudioClip.GetContent(uwr);
				}
			}

			return clip;
		}
	}
}
