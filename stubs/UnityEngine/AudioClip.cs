// Stand-in for the Unity engine (engine not available here): AudioClip holds real sample data; AudioSource
// and Animation only hold their state (no sound, no skinning). Playing sources advance with the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public enum AudioType { OGGVORBIS = 14, WAV = 20, MPEG = 13 }

    public sealed class AudioClip : Object
    {
        float[] _data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * channels] };

        internal override Object CloneAsset()
        {
            var copy = (AudioClip)base.CloneAsset();
            copy._data = (float[])_data.Clone();
            return copy;
        }

        /// <summary>Interleaved samples from the sample frame offsetSamples on; wraps around at the end, as Unity does.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (_data.Length == 0)
                return false;
            for (int i = 0; i < data.Length; i++)
                data[i] = _data[(offsetSamples * channels + i) % _data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (_data.Length == 0)
                return false;
            for (int i = 0; i < data.Length; i++)
                _data[(offsetSamples * channels + i) % _data.Length] = data[i];
            return true;
        }
    }

    /// <summary>No microphone here: a recording is silence whose length follows the frames' time since Start.</summary>
    public static class Microphone
    {
        static AudioClip _clip;
        static float _since;

        /// <summary>
        /// The loop argument is ignored, so a recording always ends once its clip is full, unlike
        /// Unity, where a looping one goes on and wraps.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            _clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            _since = Time.time;
            return _clip;
        }

        /// <summary>A recording that doesn't loop ends once its clip is full; then the position is 0, as in Unity.</summary>
        public static bool IsRecording(string deviceName) => _clip != null && (Time.time - _since) * _clip.frequency < _clip.samples;

        public static int GetPosition(string deviceName) => IsRecording(deviceName) ? (int)((Time.time - _since) * _clip.frequency) : 0;

        public static void End(string deviceName) => _clip = null;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] readonly Action _tick;

        public AudioSource() { _tick = Tick; }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying && !Runner.Tickers.Contains(_tick))
                Runner.Tickers.Add(_tick);
        }

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        void Tick()
        {
            if (!isPlaying || _destroyed || clip == null)
            {
                Runner.Tickers.Remove(_tick);
                return;
            }
            time += Time.deltaTime;
            if (time >= clip.length)
            {
                if (loop)
                    time %= Math.Max(clip.length, 1e-6f);
                else
                    Stop();
            }
        }
    }

    [Serializable]
    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public float weight { get; set; }
        public float time { get; set; }
    }

    /// <summary>Legacy animation: states are made on first use by name (the clips themselves are not here).</summary>
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> _states = new List<AnimationState>();

        /// <summary>
        /// An unknown name makes a new state here, whereas Unity gives null.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = _states.Find(x => x.name == name);
                if (s == null)
                    _states.Add(s = new AnimationState { name = name });
                return s;
            }
        }

        public IEnumerator GetEnumerator() => _states.ToArray().GetEnumerator();

        /// <summary>
        /// fadeLength is ignored, so the weight is set at once, whereas Unity fades it.
        /// </summary>
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState s = this[animation];
            s.weight = targetWeight;
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            s.time = 0f;
        }
    }
}
