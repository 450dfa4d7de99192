// Stand-in for the Unity engine (engine not available here): VideoPlayer holds its state and advances its
// time with the frames; nothing is decoded or shown. Prepare reads the length, size, frame count and audio
// tracks from the header of an MP4/MOV file, and completes on the next frame.
using System;
using System.IO;
using UnityEngine.PlayerLoop;

namespace UnityEngine.Video
{
    public enum VideoRenderMode { RenderTexture = 2 }
    public enum VideoSource { Url = 1 }
    public enum VideoAudioOutputMode { AudioSource = 1 }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        [NonSerialized] readonly Action _tick;
        AudioSource[] _targets = new AudioSource[8];
        bool[] _muted = new bool[8], _trackEnabled = new bool[8];
        float[] _volume = { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
        bool _preparing;

        public VideoPlayer() { _tick = Tick; }

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        public string url { get; set; } = "";
        public double time { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public ulong frameCount { get; private set; }
        public float frameRate { get; private set; }
        public double length { get; private set; }
        public uint width { get; private set; }
        public uint height { get; private set; }
        public ushort audioTrackCount { get; private set; }
        public ushort controlledAudioTrackCount { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Texture texture => targetTexture;
        public VideoRenderMode renderMode { get; set; }
        public VideoSource source { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }

        public void SetDirectAudioMute(ushort trackIndex, bool mute) => _muted[trackIndex] = mute;
        public void SetDirectAudioVolume(ushort trackIndex, float volume) => _volume[trackIndex] = volume;
        public void EnableAudioTrack(ushort trackIndex, bool enabled) => _trackEnabled[trackIndex] = enabled;
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => _targets[trackIndex] = source;
        public AudioSource GetTargetAudioSource(ushort trackIndex) => _targets[trackIndex];

        public void Prepare()
        {
            if (isPrepared || _preparing)
                return;
            _preparing = true;
            Listen();
        }

        public void Play()
        {
            if (!isPrepared)
                Prepare();
            isPlaying = true;
            Listen();
        }

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            time = 0;
        }

        void Listen()
        {
            if (!Runner.Tickers.Contains(_tick))
                Runner.Tickers.Add(_tick);
        }

        void Tick()
        {
            if (_destroyed)
            {
                Runner.Tickers.Remove(_tick);
                return;
            }
            if (_preparing)
            {
                _preparing = false;
                try
                {
                    Probe(ReadHeader());
                }
                catch (Exception e)
                {
                    isPlaying = false;
                    errorReceived?.Invoke(this, e.Message);
                    return;
                }
                isPrepared = true;
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!isPlaying)
            {
                Runner.Tickers.Remove(_tick);
                return;
            }
            // Time follows the scaled Time.deltaTime, so slowing or pausing game time slows the
            // video, while Unity's default free-running clock ignores game time.
            time += Time.deltaTime;
            if (time >= length)
            {
                time = isLooping ? 0 : length;
                isPlaying = isLooping;
                loopPointReached?.Invoke(this);
            }
        }

        /// <summary>The "moov" box of the file (the rest, the media data, is skipped).</summary>
        byte[] ReadHeader()
        {
            // Any absolute URL that is not a file, such as http, fails here and reaches
            // errorReceived on the next tick, whereas Unity streams remote URLs.
            string path = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && !uri.IsFile
                ? throw new NotSupportedException("Only local video files can be prepared here: " + url)
                : uri != null ? uri.LocalPath : url;
            using (var file = File.OpenRead(path))
            {
                var head = new byte[16];
                while (file.Read(head, 0, 8) == 8)
                {
                    long size = U32(head, 0), headSize = 8;
                    if (size == 1 && file.Read(head, 8, 8) == 8)
                    {
                        size = U32(head, 8) << 32 | U32(head, 12);
                        headSize = 16;
                    }
                    else if (size == 0)
                        size = file.Length - file.Position + 8;
                    if (size < headSize)
                        break;
                    if (head[4] == 'm' && head[5] == 'o' && head[6] == 'o' && head[7] == 'v')
                    {
                        var moov = new byte[size];
                        Array.Copy(head, moov, headSize);
                        file.Read(moov, (int)headSize, (int)(size - headSize));
                        return moov;
                    }
                    file.Seek(size - headSize, SeekOrigin.Current);
                }
            }
            throw new InvalidDataException("Not a video file this player can read: " + url);
        }

        /// <summary>Reads moov/mvhd (length), trak/tkhd (size), mdia/hdlr (track kind) and stbl/stts (frames).</summary>
        void Probe(byte[] mp4)
        {
            length = 0; width = height = 0; frameCount = 0; audioTrackCount = 0;
            Boxes(mp4, 0, mp4.Length, null);
            frameRate = length > 0 ? (float)(frameCount / length) : 0f;
        }

        void Boxes(byte[] b, long start, long end, string trackKind)
        {
            for (long pos = start; pos + 8 <= end;)
            {
                long size = U32(b, pos);
                string type = System.Text.Encoding.ASCII.GetString(b, (int)pos + 4, 4);
                long body = pos + 8;
                if (size == 1) { size = (long)(U32(b, body) << 32 | U32(b, body + 4)); body += 8; }
                else if (size == 0) size = end - pos;
                if (size < 8 || pos + size > end)
                    return;
                switch (type)
                {
                    case "moov": case "mdia": case "minf": case "stbl":
                        Boxes(b, body, pos + size, trackKind);
                        break;
                    case "trak":
                        string kind = TrackKind(b, body, pos + size);
                        if (kind == "soun")
                            audioTrackCount++;
                        Boxes(b, body, pos + size, kind);
                        break;
                    case "mvhd":
                        bool v1 = b[body] == 1;
                        long scale = U32(b, body + (v1 ? 20 : 12));
                        long duration = v1 ? (long)(U32(b, body + 24) << 32 | U32(b, body + 28)) : U32(b, body + 16);
                        length = scale > 0 ? duration / (double)scale : 0;
                        break;
                    case "tkhd":
                        if (trackKind == "vide")
                        {
                            width = (uint)(U32(b, pos + size - 8) >> 16);
                            height = (uint)(U32(b, pos + size - 4) >> 16);
                        }
                        break;
                    case "stts":
                        if (trackKind == "vide")
                            for (long i = 0, n = U32(b, body + 4); i < n; i++)
                                frameCount += (ulong)U32(b, body + 8 + i * 8);
                        break;
                }
                pos += size;
            }
        }

        static string TrackKind(byte[] b, long start, long end)
        {
            for (long i = start; i + 20 <= end; i++)
                if (b[i] == 'h' && b[i + 1] == 'd' && b[i + 2] == 'l' && b[i + 3] == 'r')
                    return System.Text.Encoding.ASCII.GetString(b, (int)i + 12, 4);
            return null;
        }

        static long U32(byte[] b, long i) => (long)b[i] << 24 | (long)b[i + 1] << 16 | (long)b[i + 2] << 8 | b[i + 3];
    }
}
