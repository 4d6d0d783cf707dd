using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace RaceGame.Graphics
{
    /// <summary>
    /// Splits a texture into a grid of equal tiles; texture pixels left over from the integer
    /// division are never used.
    /// </summary>
    public class TileSet
    {
        Rectangle[,] rectangles;
        Texture2D texture;
        int columns, rows, tileWidth, tileHeight, numOfTiles;

        #region Constructor

        public TileSet(Texture2D texture, int columns, int rows)
        {
            this.texture = texture;
            this.columns = columns;
            this.rows = rows;
            this.numOfTiles = columns * rows;

            // Integer division, for example 100 px over 3 columns gives 33 px tiles.
            this.tileWidth = texture.Width / columns;
            this.tileHeight = texture.Height / rows;

            this.rectangles = new Rectangle[rows, columns];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    rectangles[i, j] = new Rectangle(j * tileWidth, i * tileHeight, tileWidth, tileHeight);
                }
            }
        }

        #endregion

        #region Properties

        public Texture2D Texture
        {
            get { return texture; }
        }

        public int NumOfTiles
        {
            get { return numOfTiles; }
        }

        public int Columns
        {
            get { return columns; }
        }

        public int Rows
        {
            get { return rows; }
        }

        public int TileWidth
        {
            get { return tileWidth; }
        }

        public int TileHeight
        {
            get { return tileHeight; }
        }

        #endregion
        #region Method
        /// <summary>
        /// Returns a off a rectangle based of a position starting at position 1... 
        /// by calling the method Rectangle(1) you get the first tile in the bitmap 
        /// which should be top left.
        /// </summary>
        /// <param name="position">The position of the tile starting at 1 for the top left.</param>
        /// <returns></returns>
        public Rectangle Rectangle(int position)
        {
            // Positions start at 1 and run row by row. With 4 columns, position 6 gives row 1,
            // column 1. Position 0 or anything past NumOfTiles throws.
            return rectangles[(position - 1) / columns, (position - 1) % columns];
        }

        #endregion
    }
}
