// Stand-in for the Unity engine (engine not available here): decodes WAV in code and MP3 with the mpglib
// decoder of Debian's libmp3lame0 (hip_* functions), for DownloadHandlerAudioClip. Other formats: not decoded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    internal static class AudioDecoder
    {
        internal static AudioClip Decode(byte[] bytes, AudioType type)
        {
            switch (type)
            {
                case AudioType.WAV: return Wav(bytes);
                case AudioType.MPEG: return Mp3(bytes);
                // Every format other than WAV and MPEG throws here. Unity also decodes formats
                // such as Ogg Vorbis.
                default: throw new NotSupportedException("Audio type " + type + " can't be decoded here.");
            }
        }

        static AudioClip Wav(byte[] bytes)
        {
            var r = new BinaryReader(new MemoryStream(bytes));
            if (new string(r.ReadChars(4)) != "RIFF")
                throw new InvalidDataException("Not a WAV file.");
            r.ReadInt32();
            r.ReadChars(4);
            int format = 1, channels = 1, rate = 44100, bits = 16;
            while (r.BaseStream.Position + 8 <= bytes.Length)
            {
                string id = new string(r.ReadChars(4));
                int size = r.ReadInt32();
                long next = r.BaseStream.Position + size + (size & 1);
                if (id == "fmt ")
                {
                    format = r.ReadInt16();
                    channels = r.ReadInt16();
                    rate = r.ReadInt32();
                    r.ReadInt32();
                    r.ReadInt16();
                    bits = r.ReadInt16();
                }
                else if (id == "data")
                {
                    size = (int)Math.Min(size, bytes.Length - r.BaseStream.Position);
                    int count = size / (bits / 8);
                    var data = new float[count - count % channels];
                    for (int i = 0; i < data.Length; i++)
                        data[i] = format == 3 ? r.ReadSingle()
                            : bits == 8 ? (r.ReadByte() - 128) / 128f
                            : bits == 16 ? r.ReadInt16() / 32768f
                            : bits == 24 ? ((r.ReadByte() | r.ReadByte() << 8 | (sbyte)r.ReadByte() << 16) / 8388608f)
                            : r.ReadInt32() / 2147483648f;
                    return Clip(data, channels, rate);
                }
                r.BaseStream.Position = next;
            }
            throw new InvalidDataException("WAV file without data.");
        }

        static AudioClip Clip(float[] interleaved, int channels, int rate)
        {
            AudioClip clip = AudioClip.Create("clip", interleaved.Length / channels, channels, rate, false);
            clip.SetData(interleaved, 0);
            return clip;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct Mp3Data
        {
            public int header_parsed, stereo, samplerate, bitrate, mode, mode_ext, framesize;
            public UIntPtr nsamp;
            public int totalframes, framenum;
        }

        const string Lame = "libmp3lame.so.0";
        [DllImport(Lame)] static extern IntPtr hip_decode_init();
        [DllImport(Lame)] static extern int hip_decode_exit(IntPtr hip);
        [DllImport(Lame)] static extern int hip_decode1_headers(IntPtr hip, byte[] mp3, UIntPtr len, short[] left, short[] right, ref Mp3Data data);

        static AudioClip Mp3(byte[] bytes)
        {
            IntPtr hip = hip_decode_init();
            try
            {
                var left = new short[8192];
                var right = new short[8192];
                var info = new Mp3Data();
                var samples = new List<float>();
                int channels = 0, rate = 0, pos = 0;
                var chunk = new byte[4096];
                int len = 0;
                while (true)
                {
                    int n = hip_decode1_headers(hip, chunk, (UIntPtr)len, left, right, ref info);
                    if (n < 0)
                        throw new InvalidDataException("MP3 data can't be decoded.");
                    if (info.header_parsed != 0 && channels == 0)
                    {
                        channels = info.stereo;
                        rate = info.samplerate;
                    }
                    for (int i = 0; i < n; i++)
                    {
                        samples.Add(left[i] / 32768f);
                        if (channels == 2)
                            samples.Add(right[i] / 32768f);
                    }
                    if (n > 0 || len > 0)
                    {
                        len = 0;
                        continue;
                    }
                    if (pos >= bytes.Length)
                        break;
                    len = Math.Min(chunk.Length, bytes.Length - pos);
                    Buffer.BlockCopy(bytes, pos, chunk, 0, len);
                    pos += len;
                }
                if (channels == 0)
                    throw new InvalidDataException("No MP3 frames found.");
                return Clip(samples.ToArray(), channels, rate);
            }
            finally
            {
                hip_decode_exit(hip);
            }
        }
    }
}
