/*
 * Checks how losses are counted as lit fear icons across both kinds of turn, and how the game ends
 * after too many. LitIcons counts the children of FearIcons whose Icon image is white; log and
 * Count read the event names the game raises.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LossTests : GameTest
{
    private static int LitIcons() =>
        Find("FearIcons").transform.Cast<Transform>().Count(icon => icon.Find("Icon").GetComponent<Image>().color == Color.white);

    [Fact]
    public void LossesRestartTheTurnAndLightFearIconsWinsPutThemOutAndOneLossTooManyEndsTheGame()
    {
        Play();
        Vector3 spawn = Heroine.position;
        LoseTurn();
        // Running out of time on the heroine's turn lights one icon and puts her back at her spawn
        // point.
        Assert.Contains("event: OnTimerEnd", log);
        Assert.Equal(1, LitIcons());
        Assert.Equal(spawn, Heroine.position);

        HeroineWins(0f);
        // A heroine win puts every lit icon out.
        Assert.Equal(0, LitIcons());
        // This loss falls on the ghost's turn: it is logged as a girl win, lights an icon and
        // starts the enemy turn over, the second OnStartEnemyTurn.
        LoseTurn();
        Assert.Contains("event: OnGirlWin", log);
        Assert.Equal(1, LitIcons());
        Assert.Equal(2, Count("event: OnStartEnemyTurn"));

        GhostWins("Ghost_2");
        Run("tap F");
        // Steering runs until the third OnPlayerLoose; the turn ends as an enemy win that lights
        // one icon and returns the heroine to spawn.
        Steer(Heroine, () => Find("Key").transform.position, () => Count("event: OnPlayerLoose") == 3);
        Assert.Contains("event: OnEnemyWin", log);
        Assert.Equal(1, LitIcons());
        Assert.Equal(spawn, Heroine.position);

        LoseTurn();
        LoseTurn();
        Assert.Equal(3, LitIcons());
        Assert.DoesNotContain("event: OnGameEnd", log);
        // Three lit icons still let play go on; the fourth loss raises OnGameEnd, and the Upgrade
        // scene is active one frame later.
        LoseTurn();
        Assert.Contains("event: OnGameEnd", log);
        Run("frames 1");
        Assert.Equal("Upgrade", Host.ActiveScene);
    }
}
