/*
 * Plays both turns through the GameTest helpers. The first test covers the heroine's turn, which
 * waits for input, drains the timer and ends at the Key. The second covers the ghost's turn, in
 * which F starts the replay of her run and a click fires a tether from the ghost's pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnTests : GameTest
{
    [Fact]
    public void HeroineTurnStartsOnAKeyMovesWithWasdAndReachingTheGoalLeadsToAGhostTurn()
    {
        Play();
        Vector3 spawn = Heroine.position;
        Run("frames 15");
        // Without input the turn does not begin, even after 15 frames.
        Assert.DoesNotContain("event: OnPlayerActivated", log);

        Run("press D", "frames 15", "release D");
        Assert.Contains("event: OnPlayerActivated", log);
        // Fifteen frames of D move her more than one unit right and start the timer bar draining.
        Assert.True(Heroine.position.x > spawn.x + 1f);
        Assert.True(Find("TimerBar").GetComponent<Image>().fillAmount < 1f);

        Steer(Heroine, () => Find("Key").transform.position, () => Count("event: OnPlayerWin") == 1);
        Assert.Contains("event: OnStartEnemyTurn", log);
        Assert.Equal(spawn, Heroine.position);
        // The ghost's turn puts the heroine back at her spawn and the ghost on the Spawn marker.
        Assert.Equal(Find("Spawn").transform.position, Find("Ghost_2").transform.position);
    }

    [Fact]
    public void GhostTurnReplaysTheHeroineShootsPooledTethersAndCatchingHerLetsTheGhostReplay()
    {
        Play();
        HeroineWins(0f);
        Transform ghost = Find("Ghost_2").transform;
        Transform pool = ghost.Find("ProjectilePool");
        // The ghost's pool holds one projectile per shot charge.
        Assert.Equal(Service<ProgressManager>().gameConfig.enemyShootCharges, pool.childCount);

        Vector3 spawn = Heroine.position;
        Run("tap F", "frames 10");
        Assert.NotEqual(spawn, Heroine.position);

        // The pointer is 8 units above the ghost, so a fired tether must move upward.
        Host.PointAt(new Vector2(ghost.position.x, ghost.position.y + 8f));
        Run("tap Mouse0", "frames 10");
        Transform tether = Find("deathC_Ghost_2").transform;
        Assert.True(tether.position.y > ghost.position.y + 1f, "the tether flies toward the pointer");
        // Once Find no longer sees the tether, its Transform is still a child of the pool, so it
        // went back to the pool instead of being destroyed.
        FramesUntil(() => Find("deathC_Ghost_2") == null);
        Assert.Equal(pool, tether.parent);
        FramesUntil(() => Count("event: OnEnemyLoose") == 1);
        Assert.Contains("event: OnGirlWin", log);

        GhostWins("Ghost_2");
        Assert.Contains("event: OnEnemyWin", log);
        Assert.Equal(2, Count("event: OnStartMainCharTurn"));
        // On the next turn, F again brings a tether within 90 frames as the ghost replays.
        Run("tap F");
        FramesUntil(() => Find("deathC_Ghost_2") != null, 90);
    }
}
