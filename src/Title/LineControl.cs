/*
 * Draws a title-screen field of line particles in seven layers, each with its own tile set and
 * pair of colors, and shifts those colors over time. The constructor picks a random color pair for
 * layer 0, derives each further layer by scaling the one before, and scatters particles at random
 * screen positions. Update recolors layers 1 to 6 from their neighbour every half second, picks a
 * new layer-0 pair every two to six seconds, then updates every particle. Draw paints layers from
 * 6 down to 0, so layer 0 ends up on top.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VELRIVIA;

namespace RaceGame.Title
{
    public class LineControl
    {
        /// <summary>
        /// Draw maps layers 0 to 6 onto lineslight through linesdarkest, in the order the names run
        /// from light to dark.
        /// </summary>
        Graphics.TileSet linesdarkest;
        Graphics.TileSet linesdarker;
        Graphics.TileSet linesdark;
        Graphics.TileSet linesmediumdark;
        Graphics.TileSet linesmedium;
        Graphics.TileSet linesmediumlight;
        Graphics.TileSet lineslight;

        /// <summary>
        /// Seconds since the last half-second recoloring of layers 1 to 6. It is reset to 0 rather
        /// than reduced, so any excess time is dropped.
        /// </summary>
        float colorBackTimer;
        /// <summary>
        /// Seconds since layer 0 last got new colors, compared against timeToChange, which is a
        /// random 2 to 6 seconds drawn anew each time.
        /// </summary>
        float newColorTimer;
        float timeToChange;

        /// <summary>
        /// Color pair per layer: index 1 of layer 0 is drawn in 0.5 to 2.5 per channel, and index 0
        /// is drawn from VelriviaGame.Random between 0 and the matching component of index 1.
        /// </summary>
        Vector3[,] linescolor = new Vector3[7, 2];
        /// <summary>
        /// One particle list per layer; layer n holds 300 + 100n particles, so 300 for layer 0 up
        /// to 900 for layer 6, and 4200 in all.
        /// </summary>
        List<LineParticle>[] lines = new List<LineParticle>[7];

        public LineControl()
        {
            linesdarkest = new Graphics.TileSet(VelriviaGame.GetTexture("linesdarkest"), 8, 1);
            linesdarker = new Graphics.TileSet(VelriviaGame.GetTexture("linesdarker"), 8, 1);
            linesdark = new Graphics.TileSet(VelriviaGame.GetTexture("linesdark"), 8, 1);
            linesmediumdark = new Graphics.TileSet(VelriviaGame.GetTexture("linesmediumdark"), 8, 1);
            linesmedium = new Graphics.TileSet(VelriviaGame.GetTexture("linesmedium"), 8, 1);
            linesmediumlight = new Graphics.TileSet(VelriviaGame.GetTexture("linesmediumlight"), 8, 1);
            lineslight = new Graphics.TileSet(VelriviaGame.GetTexture("lineslight"), 8, 1);
            timeToChange = VelriviaGame.Random(2f, 6f);

            linescolor[0, 1] = new Vector3(VelriviaGame.Random(0.5f, 2.5f), VelriviaGame.Random(0.5f, 2.5f), VelriviaGame.Random(0.5f, 2.5f));
            linescolor[0, 0] = new Vector3(VelriviaGame.Random(0, linescolor[0, 1].X), VelriviaGame.Random(0, linescolor[0, 1].Y), VelriviaGame.Random(0, linescolor[0, 1].Z));
            
            // Initial layers fall off from layer 0 by 0.99 for index 1 and 0.09 for index 0. For
            // example, an index-1 red of 2.0 becomes about 1.88 by layer 6, while an index-0 red
            // of 1.0 is 0.09 at layer 1 and 0.0081 at layer 2.
            for(int i = 1; i < 7; i++)
            {
                linescolor[i, 1] = linescolor[i-1, 1] * 0.99f;
                linescolor[i, 0] = linescolor[i-1, 0] * 0.09f;
            }

            for (int col = 0; col < 7; col++ )
            {
                lines[col] = new List<LineParticle>();
                for(int i = 0; i < col*100 + 300; i++)
                {
                    // Positions are random over the screen size and truncated to whole pixels.
                    // Both colors are passed as three components each, index 1 first.
                    lines[col].Add(new LineParticle((int)VelriviaGame.Random(0f, VelriviaGame.Width), (int)VelriviaGame.Random(0f, VelriviaGame.Height),
                        linescolor[col,1].X, linescolor[col,1].Y, linescolor[col,1].Z, linescolor[col,0].X, linescolor[col,0].Y, linescolor[col,0].Z));
                }

            }
        }

        public void Update(GameTime gameTime)
        {
            colorBackTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            newColorTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (colorBackTimer > 0.5)
            {
                colorBackTimer = 0;
                // From the first half-second tick on, both colors use a factor of 0.9 in place of
                // the constructor's 0.99 and 0.09, so layer c becomes layer 0 times 0.9^c; e.g.
                // 2.0 gives 1.458 at layer 3. Layers are recomputed upward from layer 1, so each
                // one reads the layer below after it was updated in the same pass.
                for (int c = 1; c < 7; c++)
                {
                    linescolor[c, 1] = linescolor[c-1, 1] * 0.9f;
                    linescolor[c, 0] = linescolor[c-1,0] * 0.9f;
                    foreach(LineParticle line in lines[c])
                    {
                        // SetNextColor takes the channels interleaved (index 1 red, index 0 red,
                        // then green, then blue), unlike the grouped order the constructor uses.
                        line.SetNextColor(linescolor[c,1].X, linescolor[c,0].X, linescolor[c,1].Y, linescolor[c,0].Y, linescolor[c,1].Z, linescolor[c,0].Z);
                    }
                }
                  
            }

            // This runs after the layer cascade, so a new layer-0 color reaches layers 1 to 6 only
            // on the next half-second tick.
            if (newColorTimer > timeToChange)
            {
                newColorTimer = 0;
                timeToChange = VelriviaGame.Random(2f, 6f);
                linescolor[0, 1] = new Vector3(VelriviaGame.Random(0.5f, 2.5f), VelriviaGame.Random(0.5f, 2.5f), VelriviaGame.Random(0.5f, 2.5f));
                linescolor[0, 0] = new Vector3(VelriviaGame.Random(0, linescolor[0, 1].X), VelriviaGame.Random(0, linescolor[0, 1].Y), VelriviaGame.Random(0, linescolor[0, 1].Z));
                foreach (LineParticle line in lines[0])
                {
                    line.SetNextColor(linescolor[0,1].X, linescolor[0,0].X, linescolor[0,1].Y, linescolor[0,0].Y, linescolor[0,1].Z, linescolor[0,0].Z);
                }
            }
            for(int i = 6; i > -1; i-- )
            {
                foreach(LineParticle line in lines[i])
                {
                    line.Update(gameTime);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Drawing from layer 6 down to 0 puts the darkest layer at the back and the lightest
            // layer, lineslight, at the front.
            for (int i = 6; i > -1; i--)
            {
                foreach (LineParticle line in lines[i])
                {
                    // Each case does the same draw with its layer's tile set. The destination is
                    // shifted left and up by half a tile so the particle's location is its centre,
                    // and the source tile is the particle's Tile value plus one.
                    switch (i)
                    {
                        case 0:
                            spriteBatch.Draw(
                                    lineslight.Texture,
                                    new Rectangle(line.XLoc - (int)(lineslight.TileWidth * 0.5), line.YLoc - (int)(lineslight.TileHeight * 0.5), lineslight.TileWidth, lineslight.TileHeight),
                                    lineslight.Rectangle(line.Tile + 1),
                                    line.Color);
                            break;
                        case 1:
                            spriteBatch.Draw(
                                    linesmediumlight.Texture,
                                    new Rectangle(line.XLoc - (int)(linesmediumlight.TileWidth * 0.5), line.YLoc - (int)(linesmediumlight.TileHeight * 0.5), linesmediumlight.TileWidth, linesmediumlight.TileHeight),
                                    linesmediumlight.Rectangle(line.Tile + 1),
                                    line.Color);
                            break;
                        case 2:
                            spriteBatch.Draw(
                                    linesmedium.Texture,
                                    new Rectangle(line.XLoc - (int)(linesmedium.TileWidth * 0.5), line.YLoc - (int)(linesmedium.TileHeight * 0.5), linesmedium.TileWidth, linesmedium.TileHeight),
                                    linesmedium.Rectangle(line.Tile + 1),
                                    line.Color);
                            break;
                        case 3:
                            spriteBatch.Draw(
                                    linesmediumdark.Texture,
                                    new Rectangle(line.XLoc - (int)(linesmediumdark.TileWidth * 0.5), line.YLoc - (int)(linesmediumdark.TileHeight * 0.5), linesmediumdark.TileWidth, linesmediumdark.TileHeight),
                                    linesmediumdark.Rectangle(line.Tile + 1),
                                    line.Color);
                            break;
                        case 4:
                            spriteBatch.Draw(
                                    linesdark.Texture,
                                    new Rectangle(line.XLoc - (int)(linesdark.TileWidth * 0.5), line.YLoc - (int)(linesdark.TileHeight * 0.5), linesdark.TileWidth, linesdark.TileHeight),
                                    linesdark.Rectangle(line.Tile + 1),
                                    line.Color);
                            break;
                        case 5:
                            spriteBatch.Draw(
                                    linesdarker.Texture,
                                    new Rectangle(line.XLoc - (int)(linesdarker.TileWidth * 0.5), line.YLoc - (int)(linesdarker.TileHeight * 0.5), linesdarker.TileWidth, linesdarker.TileHeight),
                                    linesdarker.Rectangle(line.Tile + 1),
                                    line.Color);
                            break;
                        case 6:
                            spriteBatch.Draw(
                                    linesdarkest.Texture,
                                    new Rectangle(line.XLoc - (int)(linesdarkest.TileWidth * 0.5), line.YLoc - (int)(linesdarkest.TileHeight * 0.5), linesdarkest.TileWidth, linesdarkest.TileHeight),
                                    linesdarkest.Rectangle(line.Tile + 1),
                                    line.Color);
                            break;
                    }
                }
            }
        }
    }
}
