/*
 * Lets the player pick up a block, carry it under the mouse, and drop it onto the LevelMatrix.
 * StartDrag records the offset from the pointer and frees the cells from any earlier placement.
 * Update then moves the block every frame and turns it a quarter turn on R or right click. It also
 * moves the hover flags to the cell the matrix reports as available, and asks the matrix to place
 * the block on left click. A successful placement raises the room-added and stage-started events,
 * stops following, and invokes OnEndDragItem.
 */
using System;
using System.Collections.Generic;
using TurnBasedGame;
using UnityEngine;
using UnityEngine.UI;

namespace MatrixBasedGame
{
    public class BlockDraggable : MonoBehaviour
    {
        private RectTransform rectTransform;
        private Vector3 _startPosition;
        /// <summary>
        /// Keeps the grab point under the cursor instead of snapping the block's centre to it.
        /// </summary>
        private Vector3 _offsetToMouse;
        /// <summary>
        /// Depth passed to ScreenToWorldPoint, so the pointer maps onto the block's own plane.
        /// </summary>
        private float _zDistanceToCamera;
    
        public LevelMatrix mtx;
    
        public float scaleInInventory = 1f;
    
        [SerializeField] private Block block;
        
        /// <summary>
        /// Cells whose Hover flag was set by the last update, kept so they can be cleared at the
        /// next one.
        /// </summary>
        List<CellData> lastHoverUpdCells = new List<CellData>();
    
        /// <summary>
        /// Cells taken by the last placement; they are released when a new drag starts.
        /// </summary>
        List<CellData> lastOcupiedCells = new List<CellData>();

        private bool isFollowing = false;
    
        public event Action OnEndDragItem;
        
        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            SetInventoryScale();
        }

        public bool IsInInventory(RectTransform inventoryTransform)
        {
            return RectTransformsOverlap(rectTransform, inventoryTransform);
        }

        public void StartDrag(Vector3 screenMousePosition)
        {
            // A repeated StartDrag while following is ignored, so the grab offset is not
            // recomputed mid-drag.
            if (isFollowing)
                return;
        
            _startPosition = transform.position;

            _zDistanceToCamera = Mathf.Abs(_startPosition.z-Camera.main.transform.position.z);
        
            // Example: block at (2, 1) with the pointer mapping to (1.5, 1) gives an offset of
            // (0.5, 0).
            _offsetToMouse = _startPosition - Camera.main.ScreenToWorldPoint(new Vector3(screenMousePosition.x, screenMousePosition.y, _zDistanceToCamera));
            
            foreach (var cell in lastOcupiedCells)
            {
                cell.Occupied = null;
            }
        
            lastOcupiedCells.Clear();
            isFollowing = true;
        }

        void Update()
        {
            if (isFollowing && (Input.GetKeyDown(KeyCode.R) || Input.GetMouseButtonDown(1)))
            {
                // Turns the block counterclockwise by one quarter, which Block's side getters read
                // back from eulerAngles.z.
                transform.Rotate(0f, 0f, 90f);

                foreach (var child in block.EnemySpawnPoints)
                {
                    // Spawn points are children of the block, so they are set back to world
                    // identity to keep their number sprites upright.
                    child.rotation = Quaternion.identity;
                }

                // Availability can change with the rotation, so hover is refreshed straight away.
                updCellsInfo(Input.mousePosition);
            }
                
            if (isFollowing)
            {
               transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _zDistanceToCamera)) + _offsetToMouse;

               updCellsInfo(Input.mousePosition);

               if (Input.GetMouseButtonDown(0)) {
                    
                    // A click that lands on a UI element does not place the block.
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                        return;
                    }

                    (Vector3 pos, CellData cells)? result = mtx.PlaceBlock(block); 
                    
                    // A null result means the matrix refused the placement, and the block keeps
                    // following.
                    if (result != null)
                    {
                        // Room-added runs before PlaceItem, so TurnManager has the new spawn
                        // points before the stage-started event restarts the turn.
                        EventBus.TriggerRoomAdded(block.EnemySpawnPoints);
                        PlaceItem(result.Value);
                    }
               }
            } 
            
            
        
        }

        private void PlaceItem((Vector3 pos, CellData cells) occupiedCells)
        {
            // Guards against placing a block that is not being dragged.
            if (!isFollowing)
                return;
        
            isFollowing = false;
            lastOcupiedCells.Add(occupiedCells.cells);
        
            EventBus.TriggerGameStageStarted();
        
            OnEndDragItem?.Invoke();
        }

        /// <summary>
        /// Previous hover flags are cleared first. If nothing fits, no cell is left hovered,
        /// although the old list is kept.
        /// </summary>
        void updCellsInfo(Vector3 pos)
        {
            foreach (var cell in lastHoverUpdCells)
                cell.Hover = false;

            var fts = fits(pos);
            if (fts == null)
            {
                return;
            }
            lastHoverUpdCells = fts.Value.cells;

            foreach (var cell in lastHoverUpdCells)
                cell.Hover = true;
        }
        
        (Vector3 pos, List<CellData> cells)? fits(Vector3 pos)
        {
            // The matrix picks the cell from the block itself and returns null when none is
            // available.
            var res = mtx.GetAvailableCell(block);

            if (res == null)
            {
                // default for a nullable tuple is null, which callers read as "does not fit".
                return default;
            }

            var (xy, cell) = res.Value;

            return (xy, new List<CellData>{cell});
        }
    
        /// <summary>
        /// Compares the axis-aligned bounds of the world corners, so rotated rects are measured by
        /// their bounding boxes. Edges that only touch count as overlap because the tests use &lt;=
        /// and &gt;=.
        /// </summary>
        public static bool RectTransformsOverlap(RectTransform rect1, RectTransform rect2)
        {
            Vector3[] corners1 = new Vector3[4];
            Vector3[] corners2 = new Vector3[4];
    
            rect1.GetWorldCorners(corners1);
            rect2.GetWorldCorners(corners2);
    
            Vector2 min1 = new Vector2(Mathf.Min(corners1[0].x, corners1[1].x, corners1[2].x, corners1[3].x),
                Mathf.Min(corners1[0].y, corners1[1].y, corners1[2].y, corners1[3].y));
        
            Vector2 max1 = new Vector2(Mathf.Max(corners1[0].x,corners1[1].x, corners1[2].x, corners1[3].x),
                Mathf.Max(corners1[0].y, corners1[1].y, corners1[2].y, corners1[3].y));
        
            Vector2 min2 = new Vector2(Mathf.Min(corners2[0].x, corners2[1].x, corners2[2].x, corners2[3].x),
                Mathf.Min(corners2[0].y, corners2[1].y, corners2[2].y, corners2[3].y));
        
            Vector2 max2 = new Vector2(Mathf.Max(corners2[0].x, corners2[1].x, corners2[2].x, corners2[3].x),
                Mathf.Max(corners2[0].y, corners2[1].y, corners2[2].y, corners2[3].y));
    
            bool overlapHorizontally = min1.x <= max2.x && max1.x >= min2.x;
            bool overlapVertically = min1.y <= max2.y && max1.y >= min2.y;
            
            return overlapHorizontally && overlapVertically;   
        }
        
        /// <summary>
        /// True when the block's rect overlaps the matrix's rect at all.
        /// </summary>
        public bool IsAvailableForPlace()
        {
            return RectTransformsOverlap(rectTransform, mtx.GetComponent<RectTransform>());
        }
        
        void SetInventoryScale()
        {
            transform.localScale = new Vector3(scaleInInventory, scaleInInventory, scaleInInventory);
        }
    }
}
