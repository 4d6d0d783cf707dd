/*
 * Darkens the whole screen with a black rectangle whose opacity follows a timer, going either from
 * black to clear or from clear to black. The caller builds it with a direction and a length, calls
 * Update each frame to advance the timer, and calls Draw inside an already open SpriteBatch.
 * Nothing is drawn once the timer is no longer active.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

using VELRIVIA;
using RaceGame.Game;

namespace RaceGame.Graphics.Effects
{
    public class ScreenFade
    {
        /// <summary>
        /// Draw reads this on every call, so setting it during a fade reverses the direction from
        /// that frame on, at the same timer position.
        /// </summary>
        public FadeType FadeType
        {
            get { return fadeType; }
            set { fadeType = value; }
        }
        public Timer FadeTimer
        {
            get { return fadeTimer; }
            set { fadeTimer = value; }
        }
        //The little dot
        static Texture2D texture = VelriviaGame.GetTexture("onepixel");

        //Fade
        FadeType fadeType;
        Timer fadeTimer;

        public ScreenFade(FadeType fadeType, float fadeLength)
        {
            this.fadeType = fadeType;

            this.fadeTimer = new Timer(fadeLength, true, TimerType.RUNANDSTOP);
        }

        public void Update(GameTime gameTime)
        {
            fadeTimer.Update(gameTime);
        }

        /// <summary>
        /// Stretches the one-pixel texture by VelriviaGame.Width and Height from the top-left
        /// corner so it covers the screen. Begin and End are not called here.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (fadeTimer.IsActive)
            {
                switch (fadeType)
                {
                    // The alpha is mapped from 255 at Time 0 down to 0 at Length. The clamp keeps
                    // the float inside byte range before the cast, so an out-of-range Time cannot
                    // give an out-of-range cast.
                    case FadeType.FADEIN:
                        {
                            //Draw black screen then fade to transparent
                            spriteBatch.Draw(texture,
                                             Vector2.Zero,
                                             null,
                                             new Color(0, 0, 0, (byte)MathHelper.Clamp(VelriviaGame.Map(fadeTimer.Time, 0, fadeTimer.Length, 255.0f, 0.0f), 0.0f, 255.0f)),
                                             0.0f,
                                             Vector2.Zero,
                                             new Vector2(VelriviaGame.Width, VelriviaGame.Height),
                                             SpriteEffects.None,
                                             0.0f);

                            break;
                        }
                    // This is the same mapping with its ends swapped: 0 at Time 0 rising to 255 at
                    // Length, so the screen is fully black as the timer ends.
                    case FadeType.FADEOUT:
                        {
                            //Draw transparent then black until the timers done
                            spriteBatch.Draw(texture,
                                             Vector2.Zero,
                                             null,
                                             new Color(0, 0, 0, (byte)MathHelper.Clamp(VelriviaGame.Map(fadeTimer.Time, 0, fadeTimer.Length, 0.0f, 255.0f), 0.0f, 255.0f)),
                                             0.0f,
                                             Vector2.Zero,
                                             new Vector2(VelriviaGame.Width, VelriviaGame.Height),
                                             SpriteEffects.None,
                                             0.0f);


                            break;
                        }
                }
            }
        }
    }
}
