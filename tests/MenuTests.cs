/*
 * Drives the main menu and its settings through Run commands named after UI objects. Sounds are
 * checked through the log, scene changes through Host.ActiveScene, and settings through the mixer,
 * PlayerPrefs and Screen. Label reads the TMP_Text child named Text of a button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MenuTests : GameTest
{
    private static string Label(string button) => Find(button).transform.Find("Text").GetComponent<TMP_Text>().text;

    [Fact]
    public void MenuButtonsSoundLocalizePlayChangeTrackAndQuit()
    {
        Assert.Equal("Play", Label("PlayButton"));
        Assert.Equal("Exit", Label("QuitButton"));
        Run("hover PlayButton");
        Assert.Contains("sound: ui_hover", log);
        Run("click PlayButton", "frames 1");
        Assert.Contains("sound: ui_click", log);
        Assert.Equal("Game", Host.ActiveScene);
        Assert.Contains("sound: game_track_1", log);

        // From the game, MenuButton pauses and PauseMenuButton returns to the menu; there
        // NextTrackButton moves the music on to the second game track.
        Run("frames 200", "click MenuButton", "click PauseMenuButton", "frames 2", "click NextTrackButton", "frames 30");
        Assert.Contains("sound: game_track_2", log);
        Run("click QuitButton");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void VolumeSlidersSetTheMixerAndPrefsAndKeepTheirValuesOnTheNextStart()
    {
        AudioMixer mixer = Service<MusicAudioManager>().GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer;
        Run("slider MasterVolume 5", "slider SFXVolume 3");
        // A slider value v reaches the mixer as 20 * log10(v / 10) decibels: 5 gives 20 *
        // log10(0.5), about -6.02 dB; the comparison holds to three decimal places.
        Assert.True(mixer.GetFloat("MasterVolume", out float master));
        Assert.Equal(20f * Mathf.Log10(0.5f), master, 3);
        // The slider addressed as SFXVolume drives the mixer's UIVolume parameter and saves 0.3
        // under the SFXVolume key; after the restart the slider object named UIVolume shows 3.
        mixer.GetFloat("UIVolume", out float ui);
        Assert.Equal(20f * Mathf.Log10(0.3f), ui, 3);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SFXVolume"), 3);
        Assert.Contains("sound: ui_volume", log);

        Restart();
        Assert.Equal(5f, Find("MasterVolume").GetComponent<Slider>().value);
        Assert.Equal(3f, Find("UIVolume").GetComponent<Slider>().value);
        // The music slider was never moved and reads 7.
        Assert.Equal(7f, Find("MusicVolume").GetComponent<Slider>().value);
    }

    [Fact]
    public void FullscreenToggleSwitchesTheScreenModeWithItsSounds()
    {
        // The first click leaves full screen for a window; the second goes back to
        // FullScreenWindow.
        Run("click FullscreenToggle");
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Contains("sound: ui_click", log);
        Run("click FullscreenToggle");
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
    }

    [Fact]
    public void LanguageDropdownSwitchesEveryLabel()
    {
        // Option 1 switches to Russian and option 0 back to English; the labels change at once,
        // with no restart.
        Run("dropdown LanguageDropdown 1");
        Assert.True(Service<LocalizationManager>().IsRussian());
        Assert.Equal("Играть", Label("PlayButton"));
        Assert.Equal("Следующий трек", Label("NextTrackButton"));
        Run("dropdown LanguageDropdown 0");
        Assert.Equal("Play", Label("PlayButton"));
    }
}
