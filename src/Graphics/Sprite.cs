/*
 * Wraps a texture and its frame animation. It draws the animation's current source rectangle at a
 * position, with a centred origin and a scale copied from the game-wide scale when the sprite is
 * built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace RaceGame.Graphics
{
    public class Sprite
    {
        private Texture2D imageSprite;
        private Animation animation;
        private Vector2 position;
        private Vector2 origin;
        private float maxSpeed;
        private float scale;

        #region Constructor

        /// <summary>
        /// The origin is computed once from the animation's frame rectangle using integer division,
        /// so a frame 33 pixels wide gives an origin x of 16.
        /// </summary>
        public Sprite(Texture2D imageSprite, Vector2 position, float maxSpeed, int columns, int rows, int framesPerSecond)
        {
            this.imageSprite = imageSprite;
            this.animation = new Animation(imageSprite, columns, rows, framesPerSecond);
            this.position = position;
            this.origin = new Vector2(animation.Rectangle.Width / 2, animation.Rectangle.Height / 2);
            this.maxSpeed = maxSpeed;
            // Copied at construction, so later changes to RaceGame.scale do not reach this sprite
            // unless Scale is set.
            this.scale = RaceGame.scale;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter replaces only the texture that is drawn; the animation and origin stay as
        /// they were built from the original texture.
        /// </summary>
        public Texture2D ImageSprite
        {
            get { return imageSprite; }
            set { imageSprite = value; }
        }

        public Animation Animation
        {
            get { return animation; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { this.position = value; }
        }

        public Vector2 Origin { get { return this.origin; } }
        public float MaxSpeed { get { return this.maxSpeed; } }

        public float Scale
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the animation on the sprite based of the animation rectangle.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Because the origin is the frame centre, position marks where the frame's centre
            // lands, and scale grows the frame around that point.
            spriteBatch.Draw(imageSprite, position, animation.Rectangle, Color.White, 0f, origin, scale, SpriteEffects.None, 0);
        }

        #endregion
    }
}
