/*
 * Stores four volume levels in a ScriptableObject asset and copies them to and from PlayerPrefs
 * under fixed keys; Load falls back to the same defaults as the field initializers.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameSettings", menuName = "Settings/GameSettings")]
public class GameSettings : ScriptableObject
{
    /// <summary>
    /// Range only limits inspector editing; values set from code or loaded from PlayerPrefs are not
    /// clamped.
    /// </summary>
    [Range(0f, 1f)]
    public float masterVolume = 0.8f;

    [Range(0f, 1f)]
    public float musicVolume = 0.7f;

    [Range(0f, 1f)]
    public float sfxVolume = 0.8f;

    [Range(0f, 1f)]
    public float uiVolume = 0.9f;

    public void Save()
    {
        PlayerPrefs.SetFloat("MasterVolume", masterVolume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        PlayerPrefs.SetFloat("SFXVolume", sfxVolume);
        PlayerPrefs.SetFloat("UIVolume", uiVolume);
        // Writes the preferences to disk now rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public void Load()
    {
        masterVolume = PlayerPrefs.GetFloat("MasterVolume", 0.8f);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.7f);
        sfxVolume = PlayerPrefs.GetFloat("SFXVolume", 0.8f);
        uiVolume = PlayerPrefs.GetFloat("UIVolume", 0.9f);
    }
}
