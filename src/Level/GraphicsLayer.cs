/*
 * Wraps a list of tile rows, exposed both as the list itself, which callers can modify, and
 * through an indexer that throws for any index outside the list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RaceGame.Level
{
    /// <summary>
    /// stores all of the Tile rows
    /// </summary>
    public class GraphicsLayer
    {
        private List<TileRow> tileRowList;
        public GraphicsLayer()
        {
            this.tileRowList = new List<TileRow>();
        }

        public List<TileRow> TileRowList
        {
            get
            {
                return tileRowList;
            }
        }
        public TileRow this[int index]
        {
            get
            {
                return this.tileRowList[index];
            }
        }


        
    }
}
