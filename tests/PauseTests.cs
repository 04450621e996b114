/*
 * Checks both ways of pausing during play and the way back to the main menu through the pause
 * menu.
 */
using UnityEngine;

public class PauseTests : GameTest
{
    [Fact]
    public void EscapeAndTheMenuButtonPauseTheGameAndThePauseMenuLeadsBackToTheMainMenu()
    {
        Play();
        Run("tap Escape");
        Assert.NotNull(Find("PauseMenu"));
        Assert.Null(Find("GamePanel"));
        Assert.Equal(0f, Time.timeScale);
        Run("tap Escape");
        Assert.Null(Find("PauseMenu"));
        Assert.Equal(1f, Time.timeScale);

        Run("click MenuButton");
        Assert.Equal(0f, Time.timeScale);
        // Counted beforehand so that only the play after returning to the menu is measured.
        int menuMusic = Count("sound: menu_theme");
        Run("click PauseMenuButton", "frames 1");
        Assert.Equal("Menu", Host.ActiveScene);
        Run("frames 200");
        Assert.Equal(menuMusic + 1, Count("sound: menu_theme"));
    }
}
