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

        block.transform.rotation = Quaternion.Euler(0f, 0f, 350f);
        Assert.Equal("DWWD", Sides(block));
        block.transform.rotation = Quaternion.Euler(0f, 0f, 100f);
        Assert.Equal("WWDD", Sides(block));
    }

    [Fact]
    public void ConstraintsAreMetIfAnyQuarterTurnMeetsThemAndUnsetSidesAskNothing()
    {
        Assert.True(block.DoesSatisfyConstraints(new ConstrainedConfiguration()));
        Assert.True(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Wall, Right = CellState.Door, Down = CellState.Door, Left = CellState.Wall }));
        Assert.True(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Door, Right = CellState.Door }));
        Assert.False(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Door, Down = CellState.Door }));
        Assert.False(block.DoesSatisfyConstraints(new ConstrainedConfiguration { Up = CellState.Door, Right = CellState.Wall, Left = CellState.Wall }));
    }
}
