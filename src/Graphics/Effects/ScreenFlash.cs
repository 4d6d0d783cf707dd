/*
 * Draws a full-screen tint that fades from opaque to transparent over a timer's length. It does
 * this by stretching a shared one-pixel texture to the screen size, centred on the player. Update
 * must run each frame to advance the timer, and Draw shows nothing once the timer is inactive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace RaceGame.Graphics.Effects
{
    public class ScreenFlash
    {
        private Color flashColor;
        private Game.Timer flashTimer;

        /// <summary>
        /// Loaded once, when the class is first used, and shared by every flash.
        /// </summary>
        private static Texture2D texture = VELRIVIA.VelriviaGame.GetTexture("onepixel");

        /// <summary>
        /// Defaults to a quarter-second flash.
        /// </summary>
        public ScreenFlash(Color flashColor)
        {
            this.flashColor = flashColor;
            flashTimer = new Game.Timer(0.25f);
        }

        public ScreenFlash(Color flashColor, float flashLength)
        {
            this.flashColor = flashColor;
            flashTimer = new Game.Timer(flashLength);
        }

        #region Properties

        public Color FlashColor
        {
            get { return flashColor; }
            set { flashColor = value; }
        }

        public Game.Timer FlashTimer
        {
            get { return flashTimer; }
            set { flashTimer = value; }
        }

        #endregion

        #region Update & Draw

        public void Update(GameTime gameTime)
        {
            flashTimer.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch, Game.Player player)
        {
            if (flashTimer.IsActive)
            {
                // Map takes the timer's 0..Length range onto 255..0, so the flash starts opaque
                // and ends clear; the clamp keeps out-of-range times from wrapping in the byte
                // cast. The origin is the pixel's centre and the scale is the screen width and
                // height, so the quad covers a screen-sized area centred on player.Center.
                spriteBatch.Draw(texture, player.Center, null, new Color(flashColor.R, flashColor.G, flashColor.B, 
                    (byte)MathHelper.Clamp(VELRIVIA.VelriviaGame.Map(flashTimer.Time, 0.0f, flashTimer.Length, 255.0f, 0.0f), 0.0f, 255.0f)), 0.0f, 
                    new Vector2(texture.Width / 2.0f, texture.Height / 2.0f), new Vector2(VELRIVIA.VelriviaGame.Width, VELRIVIA.VelriviaGame.Height), SpriteEffects.None, 0.0f);
            }
        }

        #endregion
    }
}
