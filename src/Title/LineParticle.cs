using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRIVIA;

namespace RaceGame.Title
{
    /// <summary>
    /// This class represents each individual source particle for constructing
    /// a LineControl for the title screen
    /// </summary>
    public class LineParticle
    {
        int xLoc; //Our Location on x
        int yLoc; //Our location on y
        int xOldLoc; //Our last location on x
        int yOldLoc; //our last location on y
        Color color; //the particles color
        int dir; //our current direction
        int tile; //which tile in our set we are drawing
        /// <summary>
        /// Per-channel bounds for the colour; each pair is used as a random range that is scaled by
        /// a random factor from 1 to 100, so the bytes can wrap.
        /// </summary>
        float rUp;
        float rDown;
        float gUp;
        float gDown;
        float bUp;
        float bDown;

        /// <summary>
        /// Pending bounds set by SetNextColor; they only take effect the next time NewColor runs.
        /// </summary>
        float nextRUp;
        float nextRDown;
        float nextGUp;
        float nextGDown;
        float nextBUp;
        float nextBDown;

        //Constructor for Line particle
        public LineParticle(int xLoc, int yLoc, float rUp, float rDown, float gUp, float gDown, float bUp, float bDown)
        {
            this.xLoc = xLoc;
            this.yLoc = yLoc;
            xOldLoc = xLoc;
            yOldLoc = yLoc;
            // Random(0, 7.99) floored gives 0 to 7, so every direction value and tile index is
            // equally likely and 8 is never produced.
            dir = (int)Math.Floor(VelriviaGame.Random(0, 7.99f));
            tile = (int)Math.Floor(VelriviaGame.Random(0, 7.99f));

            this.rUp = rUp;
            this.rDown = rDown;
            this.gUp = gUp;
            this.gDown = gDown;
            this.bUp = bUp;
            this.bDown = bDown;

            nextRUp = rUp;
            nextRDown = rDown;
            nextGUp = gUp;
            nextGDown = gDown;
            nextBUp = bUp;
            nextBDown = bDown;

            //call the function to create our color, based off our given arguments which mean:
            // rUp = max support value for red color, red color is mo red the closer to this value
            // rDown = min support value for red color, red color is more red the closer to 0
            // gUp = max support for green color, green color is more green the closer to this value
            // gDown = min support for green color, green color is more green the closer to 0
            // bUp = max support for blue color, blue color is is more blue the closer to this value
            // bDown = min support for blue color, blue color is more blue the closer to 0
            NewColor();
        }

        public int XLoc
        {
            get { return xLoc; }
        }

        public int YLoc
        {
            get { return yLoc; }
        }

        public int Tile
        {
            get { return tile; }
        }

        public Color Color
        {
            get { return color; }
        }

        /// <summary>
        /// Copies the pending bounds in first, so a colour change requested by SetNextColor shows
        /// up on the next random recolour.
        /// </summary>
        private void NewColor()
        {
            rUp = nextRUp;
            rDown = nextRDown;
            gUp = nextGUp;
            gDown = nextGDown;
            bUp = nextBUp;
            bDown = nextBDown;

            // The factor multiplies each channel value before the byte cast, so values above 255
            // wrap rather than clamp; e.g. 50 * 3.0 = 150, but 100 * 3.0 = 300 becomes 44.
            float factor = VelriviaGame.Random(1, 100);
            //create the color based of our support values above
            color = new Color((byte)(factor*VelriviaGame.Random(rDown, rUp)),
                              (byte)(factor*VelriviaGame.Random(gDown, gUp)),
                              (byte)(factor*VelriviaGame.Random(bUp, bDown)));
        }

        /// <summary>
        /// Stores bounds without recolouring; the particle keeps its current colour until NewColor
        /// is next called.
        /// </summary>
        public void SetNextColor(float nextRUp, float nextRDown, float nextGUp, float nextGDown, float nextBUp,
            float nextBDown)
        {
            this.nextRUp = nextRUp;
            this.nextRDown = nextRDown;
            this.nextGUp = nextGUp;
            this.nextGDown = nextGDown;
            this.nextBUp = nextBUp;
            this.nextBDown = nextBDown;
        }

        public void Update(GameTime gameTime)
        {
            //Chance to generate a new random color
            if (VelriviaGame.Random(0, 100) > 98)
            {
                NewColor();
            }
            //determine if the particle has moved at least one pixel since we last changed direction, or if it has moved 8
            //pixels, this is to help prevent it from going backwards, since several of our directions require 2 movements
            //to get a ful tile movement
            if ((xLoc - xOldLoc)%(int)Math.Floor(8*RaceGame.scale) == 0 && (yLoc - yOldLoc)%(int)Math.Floor(8*RaceGame.scale) == 0 || 
                ((xLoc - xOldLoc)%(int)Math.Floor(16*RaceGame.scale) == 0 || (yLoc - yOldLoc)%(int)Math.Floor(16*RaceGame.scale) == 0))
            {
                // chance to change our direction
                if (VelriviaGame.Random(0, 100) > 60)
                {
                    // Unlike the constructor this range can reach 8 only at its very top; any
                    // value with no matching case leaves the particle standing still for that
                    // update.
                    dir = (int)Math.Floor(VelriviaGame.Random(0, 8));
                    xOldLoc = xLoc;
                    yOldLoc = yLoc;
                }
            }
            switch (dir)
            {
                case (int)Input.Direction.LEFT:
                    xLoc--;
                    break;
                case (int)Input.Direction.CLEAN: //clean defaults to a direction left
                    xLoc--;
                    break;
                case (int)Input.Direction.UPLEFT:
                    xLoc--;
                    yLoc--;
                    break;
                case (int)Input.Direction.UP:
                    yLoc--;
                    break;
                case (int)Input.Direction.UPRIGHT:
                    yLoc--;
                    xLoc++;
                    break;
                case (int)Input.Direction.RIGHT:
                    xLoc++;
                    break;
                case (int)Input.Direction.DOWNRIGHT:
                    xLoc++;
                    yLoc++;
                    break;
                case (int)Input.Direction.DOWN:
                    yLoc++;
                    break;
                case (int)Input.Direction.DOWNLEFT:
                    yLoc++;
                    xLoc--;
                    break;
            }
            //confine the regions to the screen
            if (xLoc < -32*RaceGame.scale)
            {
                xLoc += ((int) (VelriviaGame.Width + 32*RaceGame.scale));
            }

            if (xLoc > VelriviaGame.Width + 32*RaceGame.scale)
            {
                xLoc -= ((int) (VelriviaGame.Width + 32*RaceGame.scale));
            }
            if (yLoc < -32*RaceGame.scale)
            {
                yLoc += ((int) (VelriviaGame.Height + 32*RaceGame.scale));
            }
            if (yLoc > VelriviaGame.Height + 32*RaceGame.scale)
            {
                yLoc -= ((int) (VelriviaGame.Height + 32*RaceGame.scale));
            }
        }
    }
}
