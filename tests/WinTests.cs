/*
 * Plays through to the win. Coins and a Timer cost are saved first so the reset on winning can be
 * seen. After two stages an Exit room is placed at (0, 10) and walked into. Winning resets
 * progress, the Win scene offers both comics, and the reset holds after a restart.
 */
using UnityEngine;
using Client.SceneManagment;

public class WinTests : GameTest
{
    [Fact]
    public void TheWinRoomOfALaterStageWinsTheGameResetsProgressAndItsScreenOpensEitherComic()
    {
        PlayerPrefs.SetInt("Upgrade_coins", 9);
        PlayerPrefs.SetInt("UpgradeCost_Timer", 7);
        PlayerPrefs.Save();
        Restart();
        Play();
        float wait = PlayFirstStage();
        Pick("Corridor");
        Host.PointAt(new Vector2(10f, 0f));
        Run("frames 2", "tap R", "tap Mouse0", "frames 10");
        HeroineWins(wait);
        HeroineWins(GhostWins("Ghost_4") + 3.5f);
        Assert.Equal(2, Count("event: OnGameStageEnded"));

        Transform cam = Find("MainCamera").transform;
        // Holding W for 300 frames moves the camera up to a y between 9 and 10, near where the
        // Exit room will go.
        Run("press W", "frames 300", "release W");
        Assert.InRange(cam.position.y, 9f, 10f);

        Pick("Exit");
        Host.PointAt(new Vector2(0f, 10f));
        Run("frames 2", "tap Mouse0", "frames 10", "tap F", "frames 150");
        Steer(Heroine, () => new Vector3(0f, 10f, 0f), () => Count("event: OnWin") == 1);
        Assert.Contains("sound: sfx_GlobalWin", log);
        Assert.True(Service<ProgressManager>().IsNewGameData());
        // The saved Timer cost of 7 is back to 3, as part of the progress reset.
        Assert.Equal(3, Service<ProgressManager>().upgradeListConfig.Upgrades.Find(u => u.type == UpgradeType.Timer).cost);
        Run("frames 1");
        Assert.Equal("Win", Host.ActiveScene);

        Run("click BadEnding", "frames 1");
        Assert.Equal("ComicBad", Host.ActiveScene);
        Assert.Contains("event: OnComicStart", log);
        // StartComicWin brings back a screen with GoodEnding, which opens ComicGood.
        SceneLoader.StartComicWin();
        Run("frames 2", "click GoodEnding", "frames 1");
        Assert.Equal("ComicGood", Host.ActiveScene);
        Restart();
        Assert.True(Service<ProgressManager>().IsNewGameData());
    }
}
