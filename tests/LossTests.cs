using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LossTests : GameTest
{
    private static int LitIcons() =>
        Find("FearIcons").transform.Cast<Transform>().Count(icon => icon.Find("Icon").GetComponent<Image>().color == Color.white);

    private void Lose(int losses)
    {
        Run("tap F");
        FramesUntil(() => Count("event: OnPlayerLoose") == losses);
    }

    [Fact]
    public void LossesRestartTheTurnAndLightFearIconsWinsPutThemOutAndOneLossTooManyEndsTheGame()
    {
        Play();
        Vector3 spawn = Heroine.position;
        Lose(1);
        Assert.Contains("event: OnTimerEnd", log);
        Assert.Equal(1, LitIcons());
        Assert.Equal(spawn, Heroine.position);

        HeroineWins(0f);
        Assert.Equal(0, LitIcons());
        Lose(2);
        Assert.Contains("event: OnGirlWin", log);
        Assert.Equal(1, LitIcons());
        Assert.Equal(2, Count("event: OnStartEnemyTurn"));

        GhostWins("Ghost_2");
        Run("tap F");
        Steer(Heroine, () => Find("Key").transform.position, () => Count("event: OnPlayerLoose") == 3);
        Assert.Contains("event: OnEnemyWin", log);
        Assert.Equal(1, LitIcons());
        Assert.Equal(spawn, Heroine.position);

        Lose(4);
        Lose(5);
        Assert.Equal(3, LitIcons());
        Assert.DoesNotContain("event: OnGameEnd", log);
        Lose(6);
        Assert.Contains("event: OnGameEnd", log);
        Run("frames 1");
        Assert.Equal("Upgrade", Host.ActiveScene);
    }
}
