/*
 * Checks LevelMatrix, the grid that places room blocks only where each side matches the sides of
 * the rooms beside it. The constructor builds the grid and the blocks inside Host.Build and
 * subscribes to EventBus.OnCellAdded, so each successful placement lands in the added list;
 * Dispose removes that handler. Tests move a block to a world position, then call PlaceBlock,
 * GetAvailableCell or the end-room calls. They read the free cells back through
 * CalculateAllPossibleConfigurations, whose keys are (row, column) pairs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelMatrixTests : Rig
{
    /// <summary>
    /// Every (x, y) the matrix reports through EventBus.OnCellAdded, in order; a failed placement
    /// adds nothing, which the tests check with Assert.Single and exact sequences.
    /// </summary>
    private readonly List<Vector2> added = new List<Vector2>();
    private LevelMatrix matrix;
    private Block room, other;

    /// <summary>A 3 by 3 grid of 2-unit cells centred on (10, 5); the start room in the middle, turned half round, shows doors down and left.</summary>
    public LevelMatrixTests()
    {
        EventBus.OnCellAdded += OnCellAdded;
        Host.Build(() =>
        {
            // As given, 'DDWW' has its doors up and right; only the half turn on the next line
            // moves them down and left.
            Block start = MakeBlock(new GameObject("Start"), "DDWW");
            start.transform.Rotate(0f, 0f, 180f);
            var grid = new GameObject("Matrix");
            grid.transform.position = new Vector3(10f, 5f, 0f);
            matrix = grid.AddComponent<LevelMatrix>();
            // The grid's position is its centre cell (1, 1), so with 3 rows, 3 columns and 2-unit
            // cells the grid spans 9 to 11 units either way of (10, 5).
            Set(matrix, "rows", 3);
            Set(matrix, "columns", 3);
            Set(matrix, "cellSize", 2f);
            Set(matrix, "startRow", 1);
            Set(matrix, "startColumn", 1);
            Set(matrix, "startBlock", start);
            // The end room has a single door, on top while unturned; PlaceEndBlock makes a copy of
            // it, which the test finds as "End(Clone)".
            Set(matrix, "endBlockPrefab", MakeBlock(Host.Prefab("End"), "DWWW"));
            // 'WDDW' fits above the start only after a half turn brings its wall down; 'DWWD' is
            // the block tried against most cells and refused.
            room = MakeBlock(new GameObject("Room"), "WDDW");
            other = MakeBlock(new GameObject("Other"), "DWWD");
        });
    }

    private void OnCellAdded(float x, float y) => added.Add(new Vector2(x, y));

    /// <summary>
    /// World centre of a cell: rows grow upward and columns rightward from (1, 1) at (10, 5); for
    /// example Cell(2, 1) is (10, 7) and Cell(-1, 1), off the grid, is (10, 1).
    /// </summary>
    private static Vector3 Cell(int row, int column) => new Vector3(10f + (column - 1) * 2f, 5f + (row - 1) * 2f, 0f);

    /// <summary>
    /// The block is moved first because PlaceBlock picks the cell from the block's current
    /// position; the result is null when nothing fits, otherwise the snapped position and the cell.
    /// </summary>
    private (Vector3 pos, CellData cells)? PlaceAt(Block block, Vector3 at)
    {
        block.transform.position = at;
        return matrix.PlaceBlock(block);
    }

    public override void Dispose()
    {
        // The handler sits on an event reached through the type, so it would outlive this
        // instance; removing it keeps later tests from writing into this list.
        EventBus.OnCellAdded -= OnCellAdded;
        base.Dispose();
    }

    [Fact]
    public void FreeCellsBesideTheStartAskForTheSidesItShowsInItsRotation()
    {
        // Only empty cells with a placed neighbour appear; each side that touches a neighbour must
        // mirror that neighbour's side, and the other sides stay None. The start's down door makes
        // (0, 1), the cell below it, ask for an up door; its right wall makes (1, 2) ask for a
        // left wall.
        var configurations = matrix.CalculateAllPossibleConfigurations();

        Assert.Equal(new[] { (0, 1), (1, 0), (1, 2), (2, 1) }, configurations.Keys.OrderBy(k => k));
        Assert.Equal("Up: Door, Down: None, Right: None, Left: None", configurations[(0, 1)].ToString());
        Assert.Equal("Up: None, Down: None, Right: Door, Left: None", configurations[(1, 0)].ToString());
        Assert.Equal("Up: None, Down: None, Right: None, Left: Wall", configurations[(1, 2)].ToString());
        Assert.Equal("Up: None, Down: Wall, Right: None, Left: None", configurations[(2, 1)].ToString());
    }

    [Fact]
    public void ARoomIsPlacedOnlyWhereItsSidesMeetItsNeighboursInItsCurrentRotation()
    {
        // Offset by (0.9, -0.8), still inside the 2-unit cell (2, 1) above the start, so a
        // successful placement must snap the room back to the cell centre.
        Vector3 nearAbove = Cell(2, 1) + new Vector3(0.9f, -0.8f, 0f);
        // Unturned, the room's down side is a door, while the start's up side is a wall: placement
        // fails and the room stays where it was put.
        Assert.Null(PlaceAt(room, nearAbove));
        Assert.Equal(nearAbove, room.transform.position);

        // After the half turn the room shows up door, right wall, down wall, left door, so its
        // wall now meets the start's wall.
        room.transform.Rotate(0f, 0f, 180f);
        var placed = PlaceAt(room, nearAbove).Value;

        Assert.Equal((2, 1), (placed.cells.Row, placed.cells.Column));
        Assert.Same(room, placed.cells.Occupied);
        Assert.Equal(Cell(2, 1), room.transform.position);
        Assert.Equal(new[] { (Vector2)Cell(2, 1) }, added);
        // An occupied cell drops out of the free cells.
        Assert.DoesNotContain((2, 1), matrix.CalculateAllPossibleConfigurations().Keys);

        // Taken, door against wall right of the start, wall against door left of it, no neighbour, off the grid; then wall against door below.
        foreach (Vector3 at in new[] { Cell(2, 1), Cell(1, 2), Cell(1, 0), Cell(0, 0), Cell(-1, 1) })
        {
            other.transform.position = at;
            Assert.Null(matrix.GetAvailableCell(other));
        }
        // Turned, 'DWWD' shows a wall on top where the start's down door needs a door, so it fails
        // and no cell event is added.
        other.transform.Rotate(0f, 0f, 180f);
        Assert.Null(PlaceAt(other, Cell(0, 1)));
        Assert.Single(added);

        // A second half turn brings the door back on top to meet the start's down door; the event
        // list grows by exactly the new cell.
        other.transform.Rotate(0f, 0f, 180f);
        Assert.NotNull(PlaceAt(other, Cell(0, 1)));
        Assert.Equal(new[] { (Vector2)Cell(2, 1), (Vector2)Cell(0, 1) }, added);
    }

    [Fact]
    public void ARoomPlacedByDraggingFreesItsCellWhenPickedUpAgain()
    {
        Host.Build(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var camera = new GameObject("MainCamera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
        });
        // The drag component receives the room through its private field and the matrix through
        // mtx; the turn and position below make the room fit above the start.
        var drag = room.gameObject.AddComponent<BlockDraggable>();
        Set(drag, "block", room);
        drag.mtx = matrix;
        room.transform.Rotate(0f, 0f, 180f);
        room.transform.position = Cell(2, 1);
        Host.PointAt(Cell(2, 1));

        // StartDrag, then a mouse press and one frame, ends with the room placed, so (2, 1) is
        // taken; starting a drag again on a placed room gives its cell back.
        drag.StartDrag(Input.mousePosition);
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Assert.DoesNotContain((2, 1), matrix.CalculateAllPossibleConfigurations().Keys);
        drag.StartDrag(Input.mousePosition);
        Assert.Contains((2, 1), matrix.CalculateAllPossibleConfigurations().Keys);
    }

    [Fact]
    public void TheEndRoomGoesTurnedToFitOnTheFarthestCellItFitsAndLeavesItFreeWhenDestroyed()
    {
        // The turned room goes above the start and a four-wall room goes to (2, 2), where it needs
        // a left wall against the room's right wall. That leaves (2, 0) as the only open cell
        // diagonal to the start that has a neighbour.
        room.transform.Rotate(0f, 0f, 180f);
        Assert.NotNull(PlaceAt(room, Cell(2, 1)));
        SetSides(other, "WWWW");
        Assert.NotNull(PlaceAt(other, Cell(2, 2)));

        // At (2, 0) the end room must face its door right, because the room to its right shows a
        // door on its left. The matrix chooses (2, 0) over the free cells beside the start and
        // turns the block so that Sides reads 'WDWW'.
        matrix.PlaceEndBlock();
        Block end = Host.FindAll("End(Clone)").Single().GetComponent<Block>();

        Assert.Equal(Cell(2, 0), end.transform.position);
        Assert.Equal("WDWW", Sides(end));
        Assert.DoesNotContain((2, 0), matrix.CalculateAllPossibleConfigurations().Keys);

        // The cell is free again at once, while the object itself compares equal to null only
        // after a frame has run.
        matrix.DestroyEndBlock();
        Assert.Contains((2, 0), matrix.CalculateAllPossibleConfigurations().Keys);
        Host.Frame();
        Assert.True(end == null);
    }
}
