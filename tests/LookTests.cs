/*
 * Checks how the game scene looks as control passes between the heroine's turn, a ghost's turn and
 * the building step between stages. GameTest helpers play the turns. The assertions read the HUD
 * image, room floor sprites, the heroine's tint and light, and the size of the goal's trigger box.
 * TurnLook bundles the checks that flip together with whose turn it is.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class LookTests : GameTest
{
    /// <summary>
    /// The tint the heroine takes on a ghost's turn and a room's floor takes while that room is
    /// being placed.
    /// </summary>
    private static readonly Color Hover = new Color(1f, 0.85f, 0.4f);

    private static Color Floor(string room) => Find(room).transform.Find("Floor").GetComponent<SpriteRenderer>().color;

    private static Color Hud => Find("HudBackground").GetComponent<Image>().color;

    /// <summary>The HUD, the start room's floor and the heroine as the heroine's turn or a ghost's sets them.</summary>
    private static void TurnLook(bool heroine)
    {
        // The timer and filler panels exclude each other: exactly one exists on either turn.
        Assert.Equal(heroine, Find("TimerPanel") != null);
        Assert.Equal(!heroine, Find("FillerPanel") != null);
        Assert.Equal(heroine ? "girl_turn" : "monster_turn", Find("TurnImage").GetComponent<Image>().sprite.name);
        Assert.Equal(heroine ? Color.white : Color.black, Hud);
        Assert.Equal(heroine ? Color.white : Color.black, Floor("StartRoom"));
        Assert.Equal(heroine ? Color.white : Hover, Heroine.GetComponent<SpriteRenderer>().color);
        Assert.Equal(heroine, Heroine.GetComponent<Light2D>().enabled);
    }

    /// <summary>
    /// Size of the Key's BoxCollider2D, which is larger on the ghost's turn (4.5 by 5) than on the
    /// heroine's (4 by 5).
    /// </summary>
    private static Vector2 GoalTrigger => Find("Key").GetComponent<BoxCollider2D>().size;

    [Fact]
    public void TurnsAndStagesSwitchTheHudPanelsColoursHeroineTintAndGoalTrigger()
    {
        Play();
        TurnLook(true);
        Assert.Equal(Service<ProgressManager>().gameConfig.girlRadius, Heroine.GetComponent<Light2D>().pointLightOuterRadius);

        HeroineWins(0f);
        TurnLook(false);
        Assert.Equal(new Vector2(4.5f, 5f), GoalTrigger);
        // GhostWins returns a float; the test adds 3.5 to it and hands the sum to the second
        // HeroineWins.
        float wait = GhostWins("Ghost_2") + 3.5f;
        TurnLook(true);
        Assert.Equal(new Vector2(4f, 5f), GoalTrigger);

        // The second heroine win ends the stage: the turn panels go and the HUD stays black until
        // the next stage begins.
        HeroineWins(wait);
        foreach (string panel in new[] { "FearPanel", "TimerPanel", "TurnPanel", "FillerPanel" }) Assert.Null(Find(panel));
        Assert.Equal(Color.black, Hud);
        Pick("Hall");
        // One frame after picking, the new room's floor shows the hover tint.
        Run("frames 1");
        Assert.Equal(Hover, Floor("Hall(Clone)"));

        // Placing the picked room at (10, 0) starts the next stage, which restores the
        // heroine-turn HUD without the filler panel and clears the room's tint.
        Host.PointAt(new Vector2(10f, 0f));
        Run("frames 2", "tap Mouse0");
        Assert.Contains("event: OnGameStageStarted", log);
        foreach (string panel in new[] { "FearPanel", "TimerPanel", "TurnPanel" }) Assert.NotNull(Find(panel));
        Assert.Null(Find("FillerPanel"));
        Assert.Equal(Color.white, Hud);
        Assert.Equal(Color.white, Floor("Hall(Clone)"));
    }
}
