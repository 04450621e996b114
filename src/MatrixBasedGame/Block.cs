/*
 * Models a room tile whose four sides each hold a CellState. Awake creates an outline, draws a
 * wall or door prefab on each non-empty side, and collects and numbers the enemy spawn points
 * placed under a parent transform. The side getters read the block's z rotation, round it to whole
 * quarter turns, and report which stored side now faces each direction. DoesSatisfyConstraints
 * tries every quarter turn against a ConstrainedConfiguration and succeeds if any one of them
 * matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatrixBasedGame
{
    /// <summary>
    /// Required side states for a placement. A null side accepts any state; a set side must match
    /// exactly.
    /// </summary>
    public class ConstrainedConfiguration
    {
        public CellState? Up;
        public CellState? Down;
        public CellState? Right;
        public CellState? Left;

        public override string ToString()
        {
            return "Up: " + GetStateString(Up) + ", Down: " + GetStateString(Down) +
                   ", Right: " + GetStateString(Right) + ", Left: " + GetStateString(Left);
        }

        private string GetStateString(CellState? state)
        {
            return state.HasValue ? state.Value.ToString() : "None";
        }
    }

    public class Block : MonoBehaviour
    {
        /// <summary>
        /// Parent whose direct children are used as enemy spawn points.
        /// </summary>
        [SerializeField] private Transform EnemySpawnPointsParent; 
        /// <summary>
        /// Filled in Awake in child order, so index i here matches the number sprite i shown on
        /// that child.
        /// </summary>
        [NonSerialized] public List<Transform> EnemySpawnPoints = new List<Transform>();
        
        public CellState Up;
        public CellState Down;
        public CellState Left;
        public CellState Right;
        public bool IsToilet;

        [SerializeField] private RectTransform outlinerPrefab;
        [SerializeField] private GameObject wallPrefab;
        [SerializeField] private GameObject doorPrefab;

        private RectTransform outline;
        
        void Awake()
        {
            // The outline is parented to the block, so it moves and rotates with it.
            outline = Instantiate(outlinerPrefab, transform);
         
            draw_debug();

            if(EnemySpawnPointsParent != null)
            {
                var i = 0;
                foreach(Transform child in EnemySpawnPointsParent)
                {
                    // Each spawn child needs a child named NumberSprite that has a SpriteRenderer.
                    // Otherwise Find returns null and the GetComponent call throws.
                    var numberChild = child.Find("NumberSprite");
                    numberChild.GetComponent<SpriteRenderer>().sprite = SpawnNumberSetter.GetNumberSprite(i);
                    i++;
                    EnemySpawnPoints.Add(child);
                }
            }
        }

        public RectTransform GetOutline() {
            return outline; 
        }
        
        /// <summary>
        /// Returns the stored side that faces left after num counterclockwise quarter turns. One
        /// turn brings Up round to the left. Any value other than 1 to 3, including 4, counts as no
        /// rotation.
        /// </summary>
        CellState GetLeftWithNumRots(int num)
        {
            switch (num)
            {
                default:
                    return Left;
                case 1:
                    return Up;
                case 2:
                    return Right;
                case 3:
                    return Down;
            }
        }

        CellState GetRightWithNumRots(int num)
        {
            switch (num)
            {
                default:
                    return Right;
                case 1:
                    return Down;
                case 2:
                    return Left;
                case 3:
                    return Up;
            }
        }

        CellState GetUpWithNumRots(int num)
        {
            switch (num)
            {
                default:
                    return Up;
                case 1:
                    return Right;
                case 2:
                    return Down;
                case 3:
                    return Left;
            }
        }

        CellState GetDownWithNumRots(int num)
        {
            switch (num)
            {
                default:
                    return Down;
                case 1:
                    return Left;
                case 2:
                    return Up;
                case 3:
                    return Right;
            }
        }

        public CellState GetLeft()
        {
            return GetLeftWithNumRots(GetNumberOf90DegreeRotations());
        }

        public CellState GetRight()
        {
            return GetRightWithNumRots(GetNumberOf90DegreeRotations());
        }

        public CellState GetDown()
        {
            return GetDownWithNumRots(GetNumberOf90DegreeRotations());
        }

        public CellState GetUp()
        {
            return GetUpWithNumRots(GetNumberOf90DegreeRotations());
        }
        
        /// <summary>
        /// eulerAngles.z is already in 0..360. Rounding 89.9 gives 1, while 350 rounds to 4, which
        /// the getters' default branch treats like 0.
        /// </summary>
        private int GetNumberOf90DegreeRotations()
        {
            float rotation = transform.eulerAngles.z;
            
            rotation = NormalizeAngle(rotation);
            
            return Mathf.RoundToInt(rotation / 90);
        }
        
        /// <summary>
        /// The % operator keeps the sign, so -90 stays -90 and then becomes 270.
        /// </summary>
        private float NormalizeAngle(float angle)
        {
            //Имеем -360..360; [-360, 0] -> [0, 360]
            angle %= 360;
            if (angle < 0) angle += 360;
            return angle;
        }

        /// <summary>
        /// Maps a side state to its prefab; Empty and any other state give null.
        /// </summary>
        GameObject draw_debug_inst(CellState state)
        {
            switch (state)
            {
                case CellState.Door:
                    return doorPrefab;
                case CellState.Wall:
                    return wallPrefab;
                case CellState.Empty:
                    return  null;
            }
            return  null;
        }
        
        void draw_debug()
        {
            // Needs a RectTransform on the block; half its width is the distance from the centre
            // to each edge.
            float cellSize = GetComponent<RectTransform>().rect.width;
            
            var scale = new Vector3(0.3f, 0.3f, 0.3f); 
            
            // An Empty side has no prefab, so nothing is drawn on it.
            if (Up != CellState.Empty)
            {
                var SpawnedUp = Instantiate(draw_debug_inst(Up), transform);
                // Translate works in local space by default, so the markers are placed by the
                // stored sides and turn with the block.
                SpawnedUp.transform.Translate(0f, cellSize / 2, 0f);
                SpawnedUp.transform.localScale=scale;
            }
            
            if (Down != CellState.Empty)
            {
                var SpawnedDown = Instantiate(draw_debug_inst(Down), transform);
                SpawnedDown.transform.Translate(0f, -cellSize / 2, 0f);
                SpawnedDown.transform.localScale=scale;
            }
            
            if (Right != CellState.Empty)
            {
                var Spawned = Instantiate(draw_debug_inst(Right), transform);
                Spawned.transform.Translate(cellSize / 2, 0f, 0f);
                Spawned.transform.localScale=scale;
            }
            
            if (Left != CellState.Empty)
            {
                var SpawnedLeft = Instantiate(draw_debug_inst(Left), transform);
                SpawnedLeft.transform.Translate(-cellSize / 2, 0f, 0f);
                SpawnedLeft.transform.localScale=scale;
            }
        }
        
        /// <summary>
        /// Checks the four sides for a given rotation count, skipping null constraints and
        /// comparing the rest through nullable equality.
        /// </summary>
        private bool DoesSatisfyConstraintsWithNumRots(ConstrainedConfiguration constraints, int num)
        {
            if (constraints.Up != null && GetUpWithNumRots(num) != constraints.Up)
            {
                return false;
            }

            if (constraints.Down != null && GetDownWithNumRots(num) != constraints.Down)
            {
                return false;
            }

            if (constraints.Right != null && GetRightWithNumRots(num) != constraints.Right)
            {
                return false;
            }

            if (constraints.Left != null && GetLeftWithNumRots(num) != constraints.Left)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Only checks whether some rotation fits; it does not rotate the block. Example: Up=Door
        /// with the other sides Wall, and the constraint Left=Door, fails at 0 and passes at 1
        /// because Left then reads Up.
        /// </summary>
        public bool DoesSatisfyConstraints(ConstrainedConfiguration constraints)
        {
            for (int i = 0; i != 4; ++i)
            {
                if (DoesSatisfyConstraintsWithNumRots(constraints, i))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
