using UnityEngine;
using UnityEngine.Audio;

namespace Client
{
    /// <summary>
    /// Keeps the four volumes (0..1) in GameSettings and applies them to the mixer in decibels.
    /// </summary>
    public class AudioSettingsManager : MonoBehaviour
    {
        private GameSettings settings;
        private AudioMixer mixer;

        public void Initialize(GameSettings gameSettings, AudioMixer audioMixer)
        {
            settings = gameSettings;
            mixer = audioMixer;
            settings.Load();

            Apply("MasterVolume", settings.masterVolume);
            Apply("MusicVolume", settings.musicVolume);
            Apply("SFXVolume", settings.sfxVolume);
            Apply("UIVolume", settings.uiVolume);
            Debug.Log("[AudioSettingsManager] Initialized");
        }

        public float GetMasterVolume() => settings.masterVolume;
        public float GetMusicVolume() => settings.musicVolume;
        public float GetSFXVolume() => settings.sfxVolume;
        public float GetUIVolume() => settings.uiVolume;

        public void SetMasterVolume(float value) => Set(ref settings.masterVolume, "MasterVolume", value);
        public void SetMusicVolume(float value) => Set(ref settings.musicVolume, "MusicVolume", value);
        public void SetSFXVolume(float value) => Set(ref settings.sfxVolume, "SFXVolume", value);
        public void SetUIVolume(float value) => Set(ref settings.uiVolume, "UIVolume", value);

        /// <summary>
        /// Keeps the volume in the settings, saves them, and applies it to the mixer.
        /// </summary>
        private void Set(ref float volume, string parameter, float value)
        {
            volume = value;
            settings.Save();
            Apply(parameter, value);
        }

        /// <summary>
        /// 0..1 to decibels, e.g. 1 gives 0 dB and 0.5 about -6 dB; at or near 0 it is -80 dB.
        /// </summary>
        private void Apply(string parameter, float value)
        {
            float db = value <= 0.0001f ? -80f : 20f * Mathf.Log10(value);
            mixer.SetFloat(parameter, db);
        }
    }
}
