using System.Collections.Generic;
using UnityEngine;

namespace MatrixBasedGame
{
    /// <summary>
    /// The room grid, centred on this transform; row grows upwards and column to the right.
    /// </summary>
    public class LevelMatrix : MonoBehaviour
    {
        [SerializeField] private int rows;
        [SerializeField] private int columns;
        [SerializeField] private float cellSize;
        [SerializeField] private int startRow;
        [SerializeField] private int startColumn;
        [SerializeField] private Block startBlock;
        [SerializeField] private Block endBlockPrefab;
        [SerializeField] private Sprite cellSprite;
        [SerializeField] private Color cellColor;
        [SerializeField] private Color hoverColor;

        private CellData[,] cells;
        private Block endBlock;
        private CellData endCell;

        private void Awake()
        {
            cells = new CellData[rows, columns];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    var cellObject = new GameObject($"Cell_{r}_{c}");
                    cellObject.transform.SetParent(transform, false);
                    cellObject.transform.position = GetCellPosition(r, c);
                    var cellRenderer = cellObject.AddComponent<SpriteRenderer>();
                    cellRenderer.sprite = cellSprite;
                    cellRenderer.color = cellColor;
                    cells[r, c] = new CellData(this, cellObject, r, c, cellRenderer);
                }
            }

            startBlock.transform.position = GetCellPosition(startRow, startColumn);
            cells[startRow, startColumn].Occupied = startBlock;
        }

        private void Update()
        {
            foreach (var cell in cells)
            {
                cell.Renderer.color = cell.Hover ? hoverColor : cellColor;
            }
        }

        /// <summary>
        /// Keyed (row, column): every free cell next to a placed room, with the sides its neighbours
        /// impose.
        /// </summary>
        public Dictionary<(int, int), ConstrainedConfiguration> CalculateAllPossibleConfigurations()
        {
            var configurations = new Dictionary<(int, int), ConstrainedConfiguration>();
            foreach (var cell in cells)
            {
                var configuration = GetFreeCellConfiguration(cell);
                if (configuration != null)
                {
                    configurations[(cell.Row, cell.Column)] = configuration;
                }
            }
            return configurations;
        }

        /// <summary>
        /// The cell under the block, if the block fits there in its current rotation.
        /// </summary>
        public (Vector3, CellData)? GetAvailableCell(Block block)
        {
            CellData cell = GetCellAt(block.transform.position);
            if (!Fits(block, cell))
            {
                return null;
            }
            return (GetCellPosition(cell.Row, cell.Column), cell);
        }

        public (Vector3 pos, CellData cells)? PlaceBlock(Block block)
        {
            var result = GetAvailableCell(block);
            if (result == null)
            {
                return null;
            }

            var (position, cell) = result.Value;
            block.transform.position = position;
            cell.Occupied = block;
            EventBus.TriggerCellAdded(position.x, position.y);
            return result;
        }

        /// <summary>
        /// Puts the goal room on the free cell farthest from the start where it fits in some
        /// rotation.
        /// </summary>
        public void PlaceEndBlock()
        {
            endBlock = Instantiate(endBlockPrefab, transform.position, Quaternion.identity);

            // Only farther cells are tried, so the last successful turn leaves the block in the
            // rotation that fits the farthest cell; a failed try turns it all the way round.
            CellData farthest = null;
            foreach (var cell in cells)
            {
                if ((farthest == null || GetDistanceFromStart(cell) > GetDistanceFromStart(farthest)) &&
                    TurnToFit(endBlock, cell))
                {
                    farthest = cell;
                }
            }

            if (farthest == null)
            {
                Debug.LogWarning("[LevelMatrix] No free cell fits the end block");
                Destroy(endBlock.gameObject);
                endBlock = null;
                return;
            }

            endBlock.transform.position = GetCellPosition(farthest.Row, farthest.Column);
            farthest.Occupied = endBlock;
            endCell = farthest;
        }

        public void DestroyEndBlock()
        {
            if (endBlock == null)
            {
                return;
            }

            endCell.Occupied = null;
            Destroy(endBlock.gameObject);
            endBlock = null;
            endCell = null;
        }

        private Vector3 GetCellPosition(int row, int column)
        {
            return transform.position + new Vector3((column - (columns - 1) / 2f) * cellSize, (row - (rows - 1) / 2f) * cellSize, 0f);
        }

        private CellData GetCell(int row, int column)
        {
            return row >= 0 && row < rows && column >= 0 && column < columns ? cells[row, column] : null;
        }

        /// <summary>
        /// The cell whose square contains the world position, or null outside the grid.
        /// </summary>
        private CellData GetCellAt(Vector3 position)
        {
            int column = Mathf.RoundToInt((position.x - transform.position.x) / cellSize + (columns - 1) / 2f);
            int row = Mathf.RoundToInt((position.y - transform.position.y) / cellSize + (rows - 1) / 2f);
            return GetCell(row, column);
        }

        private int GetDistanceFromStart(CellData cell)
        {
            return Mathf.Abs(cell.Row - startRow) + Mathf.Abs(cell.Column - startColumn);
        }

        /// <summary>
        /// Sides the occupied neighbours show towards a free cell; null when the cell is taken or
        /// has no occupied neighbour.
        /// </summary>
        private ConstrainedConfiguration GetFreeCellConfiguration(CellData cell)
        {
            if (cell == null || cell.Occupied != null)
            {
                return null;
            }

            Block up = GetCell(cell.Row + 1, cell.Column)?.Occupied;
            Block down = GetCell(cell.Row - 1, cell.Column)?.Occupied;
            Block right = GetCell(cell.Row, cell.Column + 1)?.Occupied;
            Block left = GetCell(cell.Row, cell.Column - 1)?.Occupied;
            if (up == null && down == null && right == null && left == null)
            {
                return null;
            }

            return new ConstrainedConfiguration
            {
                Up = up != null ? up.GetDown() : null,
                Down = down != null ? down.GetUp() : null,
                Right = right != null ? right.GetLeft() : null,
                Left = left != null ? left.GetRight() : null
            };
        }

        /// <summary>
        /// Whether the block, in its current rotation, matches every occupied neighbour of the free
        /// cell.
        /// </summary>
        private bool Fits(Block block, CellData cell)
        {
            var configuration = GetFreeCellConfiguration(cell);
            return configuration != null &&
                   (configuration.Up == null || configuration.Up == block.GetUp()) &&
                   (configuration.Down == null || configuration.Down == block.GetDown()) &&
                   (configuration.Right == null || configuration.Right == block.GetRight()) &&
                   (configuration.Left == null || configuration.Left == block.GetLeft());
        }

        /// <summary>
        /// Turns the block a quarter at a time until it fits; after four failed tries it is back
        /// where it started.
        /// </summary>
        private bool TurnToFit(Block block, CellData cell)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Fits(block, cell))
                {
                    return true;
                }
                block.transform.Rotate(0f, 0f, 90f);
            }
            return false;
        }
    }
}
