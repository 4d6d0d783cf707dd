/*
 * Draws drifting clouds in six stacked layers whose screen positions follow the player. Clouds
 * owns the layers and passes Update, Draw and tint changes down to each CloudManager. Each manager
 * cuts one sprite sheet into frames, gives each frame its own speed, and scatters its clouds
 * around a horizontal line. Each CloudParticle steers left or right inside the left half of the
 * screen width, with its velocity capped. Layers start with a tint alpha of 0, and
 * ChangeCloudsAlpha is the method here that changes that alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RaceGame.Game;
using VELRIVIA;

namespace RaceGame.Graphics.Effects
{
    public class Clouds
    {
        List<CloudManager> cloudLayers; 

        public Clouds()
        {
            Texture2D cloudGraphics = VelriviaGame.GetTexture("cloudtiles");
            cloudLayers = new List<CloudManager>();
            for (int i = 0; i < 6; i++)
            {
                // Every layer has 4 frames in one row, 100 clouds and a top speed of 1. Its line
                // drops by Height/15 per layer, so at a height of 600 the lines sit at 0, 40, 80,
                // 120, 160 and 200.
                CloudManager layer = new CloudManager(cloudGraphics, 4, 1, 100, 1, .001f, (i*VelriviaGame.Height/15));
                // Brightness grows by 10 per layer, with blue doubled; for example, layer 5 gets
                // (50, 50, 100).
                layer.Tint = new Color((byte)(10*i), (byte)(10*i), (byte)(10*i*2), 0);
                cloudLayers.Add(layer);
            }
        }

        public void ChangeCloudsAlpha(float alpha)
        {
            foreach (CloudManager manager in cloudLayers)
            {
                // Keeps each layer's RGB and truncates the float to a byte, so callers pass 0 to
                // 255.
                manager.Tint = new Color(manager.Tint.R, manager.Tint.G, manager.Tint.B, (byte)alpha);
            }
        }

        /// <summary>
        /// Layer i gets zeroColor + i * color per channel. With color R 20 and zero R 30, layer 3
        /// gets R 90. Sums above 255 wrap as an int-to-byte cast, so 300 becomes 44. Reversing
        /// mirrors the index: with six layers, i = 0 writes layer 5, so layer 5 gets plain
        /// zeroColor.
        /// </summary>
        public void ChangeCloudsColorGradient(Color color, Color zeroColor, bool reverseGradient)
        {
            if (reverseGradient)
            {
                for (int i = 0; i < cloudLayers.Count; i++)
                {
                    int index = Math.Abs(i - (cloudLayers.Count - 1));
                    cloudLayers[index].Tint = new Color((byte)(color.R * i + zeroColor.R),
                                                        (byte)(color.G * i + zeroColor.G),
                                                        (byte)(color.B * i + zeroColor.B),
                                                        cloudLayers[i].Tint.A);
                }
            }
            else
            {
                for (int i = 0; i < cloudLayers.Count; i++)
                {
                    cloudLayers[i].Tint = new Color((byte)(color.R * i + zeroColor.R),
                                                    (byte)(color.G * i + zeroColor.G),
                                                    (byte)(color.B * i + zeroColor.B),
                                                    cloudLayers[i].Tint.A);
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            foreach (CloudManager manager in cloudLayers)
            {
                manager.Update(gameTime);
            }
        }

        /// <summary>
        /// The layer must be 0 to 5; any other index makes the list indexer throw.
        /// </summary>
        public void DrawSpecificLayer(SpriteBatch spriteBatch, Player player, int layer)
        {
            cloudLayers[layer].Draw(spriteBatch, player);
        }

        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            foreach (CloudManager manager in cloudLayers)
            {
                manager.Draw(spriteBatch, player);
            }
        }
    }

    /// <summary>
    /// One layer of clouds cut from a sprite sheet of columns by rows frames. Particles read their
    /// speed cap from here every update.
    /// </summary>
    public class CloudManager
    {
        Texture2D imageSprite;
        int columns;
        int rows;
        int frameWidth;
        int frameHeight;

        Rectangle[,] rectangles;
        Vector2 origin;

        List<CloudParticle> cloudList;
        Color tint;

        int numOfClouds;
        float[] cloudSpeed;
        float gravity;
        int gravityLine;

        public CloudManager(Texture2D imageSprite, int columns, int rows, int numOfClouds, float maxSpeed, float gravity, int gravityLine)
        {
            this.imageSprite = imageSprite;
            this.columns = columns;
            this.rows = rows;
            // Integer division: any leftover pixels at the right or bottom of the sheet are never
            // used.
            frameWidth = imageSprite.Width / columns;
            frameHeight = imageSprite.Height / rows;
            rectangles = new Rectangle[rows, columns];
            for(int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    rectangles[row, column] = new Rectangle(column * frameWidth, row * frameHeight, frameWidth, frameHeight);
                }
            }
            // Centre of a frame, so each particle position is a cloud's centre.
            origin = new Vector2(rectangles[0, 0].Width * .5f, rectangles[0, 0].Height * .5f);

            cloudList = new List<CloudParticle>();
            tint = Color.White;
            this.numOfClouds = numOfClouds;
            // One speed per frame. The mapped value is multiplied by maxSpeed again. With maxSpeed
            // 1 and 4 frames, speeds run from 0.25 at frame 0 up to 1 at frame 3.
            cloudSpeed = new float[rectangles.Length];
            for (int i = 0; i < cloudSpeed.Length; i++)
            {
                cloudSpeed[i] = maxSpeed * VelriviaGame.Map(i, 0, cloudSpeed.Length - 1, maxSpeed / cloudSpeed.Length,
                                                       maxSpeed);
            }
            this.gravity = gravity;
            this.gravityLine = gravityLine;

            for (int i = 0; i < numOfClouds; i++)
            {
                // Gives 0 to 3, so the sheet needs at least four frames in row 0 and four speed
                // entries.
                int cloudSize = (int)Math.Floor(MathHelper.Clamp(VelriviaGame.Random(0,4), 0, 3));
                // X falls in the left half of the screen; Y falls within 30 * scale of
                // gravityLine.
                Vector2 position = new Vector2(VelriviaGame.Random(0, VelriviaGame.Width/2), VelriviaGame.Random(gravityLine - 30 * RaceGame.scale, gravityLine + 30*RaceGame.scale));

                // Each axis starts anywhere within plus or minus that size's speed.
                Vector2 initialVel = new Vector2(VelriviaGame.Random(-cloudSpeed[cloudSize], cloudSpeed[cloudSize]), VelriviaGame.Random(-cloudSpeed[cloudSize], cloudSpeed[cloudSize]));

                cloudList.Add(new CloudParticle(cloudSize, position, initialVel));
            }
        }
        #region Properties
        public int FrameWidth
        {
            get { return frameWidth; }
        }

        public int FrameHeight
        {
            get { return frameHeight; }
        }

        public List<CloudParticle> CloudList
        {
            get { return cloudList; }
        }

        public int NumOfClouds
        {
            get { return numOfClouds; }
        }

        public Color Tint
        {
            get { return tint; }
            set { tint = value; }
        }

        public float[] CloudSpeed
        {
            get { return cloudSpeed; }
        }

        public float Gravity
        {
            get { return gravity; }
        }

        public int GravityLine
        {
            get { return gravityLine; }
        }
        #endregion

        public void Update(GameTime gameTime)
        {
            for (int index = 0; index < cloudList.Count; index++)
            {
                CloudParticle cloud = cloudList[index];
                // Passes itself so the particle can look up its size's speed cap.
                cloud.Update(gameTime, this);
            }
        }

        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            foreach (CloudParticle part in cloudList)
            {
                // Positions are relative to player.Center and are moved down by Height/8. Only row
                // 0 is drawn, with the size picking the column.
                spriteBatch.Draw(imageSprite, part.Position + player.Center + new Vector2(0, VelriviaGame.Height / 8),
                                 rectangles[0, part.CloudSize], tint, 0, origin, RaceGame.scale, SpriteEffects.None, 1);
            }
        }
    }

    /// <summary>
    /// One cloud; its size picks both the drawn frame and the speed cap.
    /// </summary>
    public class CloudParticle
    {
        int cloudSize;
        Vector2 position;
        Vector2 vel;
        Vector2 acc;
        bool moveRight;
        bool moveUp;
        public CloudParticle(int cloudSize, Vector2 position, Vector2 initialVel)
        {
            this.cloudSize = cloudSize;
            this.position = position;
            this.vel = initialVel;
            // Even chance of starting to drift left or right.
            if (VelriviaGame.Random(0, 100) < 50)
            {
                moveRight = false;
            }
            else
            {
                moveRight = true;
            }
        }

        public int CloudSize
        {
            get { return cloudSize; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public void Update(GameTime gameTime, CloudManager manager)
        {
            // Each update resets the push and only X gets one, so vel.Y keeps its starting value
            // after the first clamp.
            acc = Vector2.Zero;
            if (moveRight == true)
            {
                acc.X += VelriviaGame.Random(0, .1f);
            }
            if (moveRight == false)
            {
                acc.X += VelriviaGame.Random(0, -.1f);
            }

            UpdatePosition(manager.CloudSpeed[cloudSize]);

            // Crossing a bound only flips the push. Since the velocity changes by at most 0.1 per
            // update, a cloud moving at 1 needs at least 10 updates to stop and overshoots the
            // bound meanwhile.
            if (position.X < 0 && !moveRight)
            {
                moveRight = true;
            }
            if (position.X > VelriviaGame.Width / 2 && moveRight)
            {
                moveRight = false;
            }
            
        }

        void UpdatePosition(float maxSpeed)
        {
            vel += acc;
            // Each axis is clamped on its own, so a diagonal speed can exceed maxSpeed.
            vel = Vector2.Clamp(vel, new Vector2(-maxSpeed), new Vector2(maxSpeed));
            position += vel;
        }
    }
}
