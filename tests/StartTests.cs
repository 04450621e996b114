/*
 * Checks startup: after a restart the services are reachable, the coins saved under
 * "Upgrade_coins" are loaded, the Menu scene is open, and the menu theme begins between frame 170
 * and frame 190.
 */
using UnityEngine;
using UnityEngine.Audio;

public class StartTests : GameTest
{
    [Fact]
    public void StartRegistersTheServicesLoadsProgressAndOpensTheMenuWithItsMusicLater()
    {
        PlayerPrefs.SetInt("Upgrade_coins", 7);
        PlayerPrefs.Save();
        Restart();

        Assert.NotNull(Service<ColorPaletteManager>());
        Assert.NotNull(Service<LocalizationManager>());
        Assert.NotNull(Service<AudioSettingsManager>());
        Assert.NotNull(Service<MusicAudioManager>());
        Assert.NotNull(Service<SFXAudioManager>());
        Assert.NotNull(Service<UIAudioManager>());
        Assert.Equal(7, Service<ProgressManager>().gameConfig.coins);
        Assert.Equal("Menu", Host.ActiveScene);

        Run("frames 170");
        Assert.DoesNotContain("sound: menu_theme", log);
        Run("frames 20");
        Assert.Contains("sound: menu_theme", log);
    }
}
