/*
 * Plays the first stage through the shared GameTest helpers, then checks the build step between
 * stages: camera control, the offered rooms, buying, placing and turning a room, and the start of
 * the next stage. The first test then loses the next stage's turns and restarts the program on the
 * same saved data to read the coins back. The second test first empties the room panel's private
 * availableRooms list of every room with a cost of zero or more, reaching it through reflection,
 * and then looks at the offer.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class BuildTests : GameTest
{
    private static string Coins => Find("CoinsText").GetComponent<TMPro.TMP_Text>().text;

    [Fact]
    public void AtTheStageEndTheCameraIsFreeAndAPaidForRoomFollowsThePointerTurnsAndPlacedStartsTheNextStageItsCoinsKept()
    {
        Play();
        float wait = PlayFirstStage();
        Assert.Contains("event: OnGameStageEnded", log);
        Assert.Null(Find("Goal(Clone)"));

        Transform cam = Find("MainCamera").transform;
        float y = cam.position.y, size = cam.GetComponent<Camera>().orthographicSize;
        // Holding W for thirty frames should raise the camera, and a scroll of 1 should zoom it
        // in, making its orthographic size smaller.
        Run("press W", "frames 30", "release W", "scroll 1", "frames 30");
        Assert.True(cam.position.y > y + 1f);
        Assert.True(cam.GetComponent<Camera>().orthographicSize < size);

        var offered = Host.FindAll("RoomButton(Clone)");
        Assert.Equal(3, offered.Count);
        foreach (GameObject button in offered)
        {
            string cost = button.transform.Find("Cost").GetComponent<TMPro.TMP_Text>().text;
            // Each of the three offers is interactable unless its cost text reads "-2".
            Assert.Equal(cost != "-2", button.GetComponent<Button>().interactable);
        }

        // A second pick replaces the first: a frame later no Hall instance is left, and the shown
        // coins change again.
        Pick("Hall");
        Assert.Equal("3", Coins);
        Pick("Corridor");
        Assert.Equal("2", Coins);
        Run("frames 1");
        Assert.Null(Find("Hall(Clone)"));

        // The bought room follows the pointer to (10, 0) within two frames.
        Host.PointAt(new Vector2(10f, 0f));
        Run("frames 2");
        Transform corridor = Find("Corridor(Clone)").transform;
        Near(new Vector3(10f, 0f, 0f), corridor.position);
        SpriteRenderer cell = Find("Cell_2_3").GetComponent<SpriteRenderer>();
        Color free = cell.color;
        // Pressing R turns the held room, and the color of grid cell Cell_2_3 beneath it changes.
        Run("tap R", "frames 1");
        Assert.NotEqual(free, cell.color);
        Run("tap Mouse0");
        // The click places the room. Room and cell events are logged for (10, 0), and the next
        // stage starts with a goal again.
        Assert.Contains("event: OnRoomAdded [1]", log);
        Assert.Contains("event: OnCellAdded 10 0", log);
        Assert.Contains("event: OnGameStageStarted", log);
        Assert.NotNull(Find("Goal(Clone)"));

        Run("frames 10");
        HeroineWins(wait);
        // The next stage's new ghost starts at the placed corridor's spawn point.
        Near(corridor.Find("Spawns/Spawn").position, Find("Ghost_4").transform.position);

        for (int i = 0; i < 4; i++) LoseTurn();
        Run("frames 1");
        Assert.Equal("Upgrade", Host.ActiveScene);
        Restart();
        // Four lost turns lead to the Upgrade scene. After a restart the saved coins are 2, the
        // amount shown after buying, so the purchase was kept.
        Assert.Equal(2, Service<ProgressManager>().gameConfig.coins);
    }

    [Fact]
    public void WhenNoUnlockedRoomFitsOrIsAffordableTheOfferIsStillShown()
    {
        Play();
        var unlocked = (List<RoomConfig>)typeof(RoomPanel).GetField("availableRooms", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Find("RoomPanel").GetComponent<RoomPanel>());
        // Keeps only rooms whose cost is below zero.
        unlocked.RemoveAll(room => room.cost >= 0);
        PlayFirstStage();

        GameObject offered = Assert.Single(Host.FindAll("RoomButton(Clone)"));
        Assert.False(offered.GetComponent<Button>().interactable);
        // The offer is shown without any logged line that starts with Error.
        Assert.DoesNotContain(log, line => line.StartsWith("Error"));
    }
}
