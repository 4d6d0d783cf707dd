/*
 * Holds one row of tiles as a list, exposing the list itself for adding tiles and an indexer for
 * reading them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace RaceGame.Level
{
    public class TileRow
    {
        private List<Tile> tileList;

        public TileRow()
        {
            tileList = new List<Tile>();
        }

        #region Properties

        public List<Tile> TileList
        {
            get { return tileList; }
        }

        /// <summary>
        /// Zero-based; an out-of-range index throws from the list.
        /// </summary>
        public Tile this[int index]
        {
            get { return tileList[index]; }
        }

        #endregion
    }
}
