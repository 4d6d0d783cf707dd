/*
 * Holds one placed tile as two plain integers, a position and a rotation. Both can be reassigned
 * later, and neither is range-checked.
 */
using System.Xml.Serialization;


namespace RaceGame.Level
{
    public class Tile
    {
        /// <summary>
        /// where the tile is
        /// </summary>
        int position;

        /// <summary>
        /// how its rotated
        /// </summary>
        int rotation;

        public Tile(int position, int rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public int Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }
    }
}
