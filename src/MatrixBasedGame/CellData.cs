/*
 * Holds one grid cell's row and column, fixed after construction, with its scene object, renderer,
 * owning LevelMatrix, occupying Block and hover flag; equality and hashing use only the position.
 */
using System;
using UnityEngine;

namespace MatrixBasedGame
{
    public class CellData
    {
        public int Row { get; private set; }
        public int Column { get; private set; }
        
        public Block Occupied = null;
        public bool Hover = false;
        public GameObject Cell;
        public LevelMatrix Inventory;
        public SpriteRenderer Renderer;

        public CellData(LevelMatrix parent, GameObject cell, int row, int column, SpriteRenderer renderer)
        {
            Row = row;
            Column = column;
            Occupied = null;
            Hover = false;
            Cell = cell;
            Inventory = parent;
            Renderer = renderer;
        }

        /// <summary>
        /// Two cells match when row and column agree, whatever they hold; other must not be null.
        /// </summary>
        public bool Equals(CellData other)
        {
            return Row == other.Row && Column == other.Column;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields Equals compares, so equal cells hash alike.
            return HashCode.Combine(Row, Column);
        }
    }
}
