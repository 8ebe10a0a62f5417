// Stand-in for UnityEngine (AudioModule): AudioClip, AudioSource, AudioListener. No sound is made; playback is timed by Time.time.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        int samplesValue, channelsValue = 1, frequencyValue = 44100;

        AudioClip() { }

        public int samples => samplesValue;
        public int channels => channelsValue;
        public int frequency => frequencyValue;
        public float length => frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samplesValue = lengthSamples, channelsValue = channels, frequencyValue = frequency };

        // A placeholder for a missing clip: silent, lengthSeconds long (1 s by default).
        public static AudioClip CreateBlank(string name, float lengthSeconds = 1f)
            => Create(name, (int)Math.Round(lengthSeconds * 44100), 1, 44100, false);
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float volumeValue = 1;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startTime, pausedAt;

        public AudioClip clip { get => clipValue; set => clipValue = value; }
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        // Playing until the clip's length has passed (forever when looping); a disabled or inactive source is silent.
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clipValue == null || !isActiveAndEnabled) return false;
                return loop || Time.time - startTime < clipValue.length;
            }
        }

        public float time
        {
            get
            {
                if (!playing || clipValue == null) return 0;
                float t = (paused ? pausedAt : Time.time) - startTime;
                return loop && clipValue.length > 0 ? t % clipValue.length : Mathf.Min(t, clipValue.length);
            }
            set { startTime = (paused ? pausedAt : Time.time) - value; }
        }

        public void Play()
        {
            if (clipValue == null) return;
            playing = true;
            paused = false;
            startTime = Time.time;
        }
        /// <summary>
        /// Unity reads delay as a number of samples at 44.1 kHz and starts playback that much
        /// later; this stub ignores it and starts at once.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay)
        {
            Play();
            startTime += delay;
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startTime += Time.time - pausedAt;
        }

        // One-shots mix over the source without changing its clip or state.
        public void PlayOneShot(AudioClip clip) { }
        /// <summary>
        /// Unity plays the clip once, scaled by volumeScale, over the source; here nothing is
        /// played and nothing is timed.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
}
