/*
 * Encodes an AudioClip into a 128 kbps MP3 file. It reads the clip's float samples in fixed-size
 * batches, converts each sample to a 16-bit integer and streams those bytes through a LAME writer
 * whose wave format matches the clip's frequency and channel count.
 */
using System;
using System.IO;
using NAudio.Lame;
using NAudio.Wave;
using UnityEngine;

namespace TELTALIA.Utilities
{
	public class Mp3Utility
	{
		const int batchSize = 1024;

		public static void SaveAudioClip(AudioClip audioClip, string filePath)
		{
			using (var outputStream = File.Create(filePath))
			{
				using (var writer = new LameMP3FileWriter(
					outputStream,
					new WaveFormat(audioClip.frequency, 16, audioClip.channels),
					128))
				{
					WriteAudioClipData(writer, audioClip);
				}
			}
		}

		private static int WriteAudioClipData(Stream outputStream, AudioClip audioClip)
		{
			// The batch length is rounded down to whole frames, e.g. 1024 with 3 channels gives
			// 1023, so the frame offset passed to GetData stays aligned.
			float[] batch = new float[batchSize - batchSize % audioClip.channels];
			int samplesReaded = 0;
			int totalSamples = audioClip.samples * audioClip.channels;

			while (samplesReaded < totalSamples)
			{
				audioClip.GetData(batch, samplesReaded / audioClip.channels);
				// On the last pass only the samples still left are written, so the unused tail of
				// the batch is not encoded.
				ConvertAudioClipDataToInt16ByteArray2(batch, Math.Min(batch.Length, totalSamples - samplesReaded), outputStream);
				samplesReaded += batch.Length;
			}

			return totalSamples;
		}

		private static void ConvertAudioClipDataToInt16ByteArray2(float[] data, int size, Stream outputStream)
		{
			int bytesPerSample = 2;
			short maxValue = Int16.MaxValue;

			for (int i = 0; i < size; i++)
			{
				// Convert.ToInt16 rounds, e.g. 0.5 * 32767 = 16383.5 becomes 16384; a sample whose
				// scaled value falls outside the short range makes it throw OverflowException.
				outputStream.Write(BitConverter.GetBytes(Convert.ToInt16(data[i] * maxValue)), 0, bytesPerSample);
			}
		}
	}
}
