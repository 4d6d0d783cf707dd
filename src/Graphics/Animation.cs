using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RaceGame.Graphics
{
    /// <summary>
    /// fills out a texture of adjustable rows and columns with rectangles
    /// fills out an array of rectangles are the given bounds
    /// useable for sprite sheets zick, potions, etc
    /// </summary>
    public class Animation
    {
        private Rectangle[,] rectangles;
        private int columns;
        private int rows;
        private int currentColumn;
        private int currentRow;
        private int frameWidth;
        private int frameHeight;
        private float frameLength;
        private float totalElapsedTime;
        private bool frameJustChanged;

        /// <summary>
        /// constructs an array of rectangles over a particular texture
        /// </summary>
        /// <param name="imageSprite">texture to draw</param>
        /// <param name="columns">number of columns</param>
        /// <param name="rows">number of rows</param>
        /// <param name="framesPerSecond">refresh rate / how fast rectangles are swapped</param>
        public Animation(Texture2D imageSprite, int columns, int rows, int framesPerSecond)
        {
            //set up columns and rectangle positions
            this.columns = columns;
            this.rows = rows;
            this.currentColumn = 0;
            this.currentRow = 0;
            this.frameWidth = imageSprite.Width / columns;
            this.frameHeight = imageSprite.Height / rows;

            //determines refresh rate
            frameLength = 1f / framesPerSecond;
            totalElapsedTime = 0f;

            //fill out array of rectangles
            this.rectangles = new Rectangle[rows, columns];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    // Indexed [row, column]; frame x is column times frame width.
                    rectangles[r, c] = new Rectangle( c * frameWidth,r * frameHeight, frameWidth, frameHeight );
                }
            }
        }

        public bool FrameJustChanged
        {
            get
            {
                return this.frameJustChanged;
            }
            set
            {
                this.frameJustChanged = value;
            }
        }

        /// <summary>
        /// returns current rectangle
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return rectangles[this.currentRow, this.currentColumn];
            }
        }

        /// <summary>
        /// width of rectangle
        /// </summary>
        public int FrameWidth
        {
            get
            {
                return frameWidth;
            }
        }
        /// <summary>
        /// height of rectangle
        /// </summary>
        public int FrameHeight
        {
            get
            {
                return frameHeight;
            }
        }
        /// <summary>
        /// how fast rectangles are swapped
        /// </summary>
        public float FramesPerSecond
        {
            set
            {
                // Unlike the constructor, this keeps the float, so fractional rates work; a value
                // of 0 makes the frame length infinite and the frame never changes.
                frameLength = (1 / value);
            }
        }

        /// <summary>
        /// updates appropriate rectangle to be renderered
        /// </summary>
        /// <param name="elapsedTime">time method is called</param>
        /// <param name="currentRow">corresponding row, or animation</param>
        public void UpdateFrame(float elapsedTime, int currentRow)
        {
            // Reset every call, so it is true only for the call that moved to a new frame.
            this.frameJustChanged = false;
            this.currentRow = currentRow;

            //increment the time

            totalElapsedTime += elapsedTime;

            //goes to next rectangle
            if (totalElapsedTime >= frameLength)
            {
                currentColumn++;

                //wraps out of its bounds
                currentColumn %= columns;


                // Keeps the extra time past the frame length, so timing does not drift; for
                // example 0.13 with length 0.1 leaves 0.03.
                totalElapsedTime %= frameLength;
                frameJustChanged = true;
            }

        }

    }

}
