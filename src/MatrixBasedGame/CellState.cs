/*
 * The three states a grid cell can be in.
 */
namespace MatrixBasedGame
{
    public enum CellState
    {
        Empty,
        Wall,
        Door
    }
}
