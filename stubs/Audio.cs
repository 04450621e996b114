// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioSettings, AudioMixer), written from
// this project's calls. No sound is output: a source keeps its state and plays in audio time, which runs
// unscaled, and each sound it starts is told to Host.SoundPlayed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Keeps only a name and a length of lengthSamples divided by frequency; unlike Unity,
        /// channels and stream are ignored and no sample data is held.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };

        /// <summary>The length comes from the wav header's byte rate and the size of its data.</summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            int dataSize = BitConverter.ToInt32(wav, 40);
            return new AudioClip { name = name, length = byteRate > 0 ? (float)dataSize / byteRate : 0f };
        }
    }

    public static class AudioSettings
    {
        public static double dspTime { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] private bool playing, paused;
        [NonSerialized] private double startedAt, pausedAt, oneShotsEndAt;

        private double Position => (paused ? pausedAt : AudioSettings.dspTime) - startedAt;

        public float time => clip == null || clip.length <= 0f ? 0f : (float)(loop ? Position % clip.length : Math.Min(Position, clip.length));

        public bool isPlaying =>
            (playing && !paused && clip != null && (loop || Position < clip.length)) || oneShotsEndAt > AudioSettings.dspTime;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            startedAt = AudioSettings.dspTime;
            Host.SoundPlayed(this, clip);
        }

        public void Stop()
        {
            playing = paused = false;
            oneShotsEndAt = 0;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = AudioSettings.dspTime;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt += AudioSettings.dspTime - pausedAt;
        }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            oneShotsEndAt = Math.Max(oneShotsEndAt, AudioSettings.dspTime + clip.length);
            Host.SoundPlayed(this, clip);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps its exposed parameters, such as a group's volume in decibels.</summary>
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Accepts any name and always returns true, unlike Unity, which returns false for a
        /// parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public sealed class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; }

        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }
    }
}
