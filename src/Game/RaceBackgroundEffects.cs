/*
 * Defines an abstract per-frame background effect with Update and Draw, and a cloud-based
 * implementation. The implementation owns one Clouds instance and advances it on every update. On
 * every draw it picks one of two colour pairs, depending on whether the player uses additive
 * blending, then draws the clouds for that player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace RaceGame.Game
{
    public abstract class BackgroundEffect
    {
        public abstract void Update(GameTime gameTime);
        public abstract void Draw(SpriteBatch spriteBatch, Player player);
    }

    public class CakeTownBackgroundEffect : BackgroundEffect
    {
        private Graphics.Effects.Clouds clouds;

        /// <summary>
        /// Normal-blending gradient pair, applied in the constructor and again on every draw where
        /// the player is not additive.
        /// </summary>
        private Color cloudColor = new Color(3, 3, 3);
        private Color standardColor = new Color(50, 60, 30);

        /// <summary>
        /// Used while the player draws with additive blending; both ends of this pair hold the same
        /// value.
        /// </summary>
        private Color additiveCloudColor = new Color(5, 5, 2);
        private Color additiveStandardColor = new Color(5, 5, 2);

        public CakeTownBackgroundEffect()
        {
            clouds = new Graphics.Effects.Clouds();
            clouds.ChangeCloudsAlpha(255.0f);
            clouds.ChangeCloudsColorGradient(cloudColor, standardColor, true);
        }

        public override void Update(GameTime gameTime)
        {
            clouds.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch, Player player)
        {
            // The gradient is re-applied on every draw, not only when the mode changes, so a
            // player who switches blending gets the matching colours on the next frame.
            if (player.IsAdditiveBlending)
            {
                clouds.ChangeCloudsColorGradient(additiveCloudColor, additiveStandardColor, true);
            }
            else
            {
                clouds.ChangeCloudsColorGradient(cloudColor, standardColor, true);
            }
            clouds.Draw(spriteBatch, player);
        }
    }
}
