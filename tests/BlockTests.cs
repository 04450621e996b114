/*
 * Checks how a Block made by MakeBlock reports its sides as it turns, which children it draws, and
 * how it matches a ConstrainedConfiguration. The constructor builds one room block with sides
 * "DDWW" inside Host.Build, and the tests either turn that block or build their own. The side
 * letters are read back through the Sides and SetSides helpers.
 */
using System.Linq;
using UnityEngine;

public class BlockTests : Rig
{
    private Block block;

    public BlockTests() => Host.Build(() => block = MakeBlock(new GameObject("Room"), "DDWW"));

    [Fact]
    public void SidesTurnWithTheRoomAQuarterAtATimeAndNearlyAFullTurnCountsAsNone()
    {
        // A quarter turn is anticlockwise: the side that was on the right faces up.
        string[] turns = { "DDWW", "DWWD", "WWDD", "WDDW" };
        // Both starting layouts are checked five times, once before each quarter turn, so the
        // fifth check after a full turn must see the starting sides again.
        for (int start = 0; start < 2; start++)
        {
            SetSides(block, turns[start]);
            block.transform.rotation = Quaternion.identity;
            for (int turn = 0; turn < 5; turn++)
            {
                Assert.Equal(turns[(start + turn) % 4], Sides(block));
                block.transform.Rotate(0f, 0f, 90f);
            }
        }

        // The loop left "DWWD" set. At 350° the block reads as unturned, and at 100° it reads as
        // one quarter turn, so an angle counts as the nearest quarter.
        block.transform.rotation = Quaternion.Euler(0f, 0f, 350f);
        Assert.Equal("DWWD", Sides(block));
        block.transform.rotation = Quaternion.Euler(0f, 0f, 100f);
        Assert.Equal("WWDD", Sides(block));
    }

    [Fact]
    public void AnEmptySideIsLeftUndrawnAndTheSpawnPointsAreStillCollected()
    {
        Block open = null;
        Host.Build(() =>
        {
            var room = new GameObject("Open");
            var spawns = new GameObject("Spawns");
            spawns.transform.SetParent(room.transform, false);
            var spawn = new GameObject("Spawn");
            spawn.transform.SetParent(spawns.transform, false);
            new GameObject("NumberSprite", typeof(SpriteRenderer)).transform.SetParent(spawn.transform, false);
            open = MakeBlock(room, "DEWE");
            Set(open, "EnemySpawnPointsParent", spawns.transform);
        });

        // The spawn point is collected from the transform given as EnemySpawnPointsParent.
        Assert.Equal(new[] { open.transform.Find("Spawns/Spawn") }, open.EnemySpawnPoints);
        // Besides Spawns, the block adds an outline, one door and one wall, so the two "E" sides
        // of "DEWE" add nothing.
        Assert.Equal(new[] { "Spawns", "Outline(Clone)", "Door(Clone)", "Wall(Clone)" }, open.transform.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void ConstraintsAreMetIfAnyQuarterTurnMeetsThemAndUnsetSidesAskNothing()
    {
        Assert.True(block.DoesSatisfyConstraints(new ConstrainedConfiguration()));
        // "WDDW" is "DDWW" after three quarter turns, so this full set of constraints matches.
        Assert.True(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Wall, Right = CellState.Door, Down = CellState.Door, Left = CellState.Wall }));
        Assert.True(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Door, Right = CellState.Door }));
        // At no turn does "DDWW" have doors on opposite sides or a door between two walls, so both
        // of these constraints fail.
        Assert.False(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Door, Down = CellState.Door }));
        Assert.False(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Door, Right = CellState.Wall, Left = CellState.Wall }));
    }
}
