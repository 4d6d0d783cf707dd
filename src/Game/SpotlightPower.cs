/*
 * Draws a spotlight texture centred on a player's sprite for twelve seconds of game time, with a
 * black flash and, optionally, a sound when it is created. Update advances the inherited Timer and
 * computes the spotlight's alpha. Draw uses whatever alpha Update last stored.
 */
using Microsoft.Xna.Framework.Graphics;
using VELRIVIA;
using Microsoft.Xna.Framework;
using RaceGame.Graphics.Effects;
using Microsoft.Xna.Framework.Audio;
namespace RaceGame.Game
{
    /**
     * An obstacle that can be inflicted on an opponent that draws a spotlight centred on the player,
     * fading in and out over a time period.
     */
    public class SpotlightPower:Power
    {
        Texture2D spotlightTex;
        Player player;
        ScreenFlash flash;
        /// <summary>
        /// Keeps its last value once Timer passes 12, because Update stops changing it after that.
        /// </summary>
        float alpha;

        static float effectTime = 12.0f;

        
        public SpotlightPower(Player player,bool playSound)
        {
            spotlightTex = VelriviaGame.GetTexture("spotlight");
            this.player = player;
            flash = new ScreenFlash(Color.Black, 4.0f);

            if (playSound)
            {
                Cue cue = VelriviaGame.SoundBank.GetCue("spotlight");
                cue.Play();
            }
        }


        public override void Update(GameTime gameTime, Game.Player player)
        {
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (Timer > effectTime)
            {
                IsFinished = true;
            }
            else
            {
                flash.Update(gameTime);


                // Fades over the first and last tenth of the effect. Timer 0..1.2 maps to alpha
                // 0..255, and 10.8..12 maps to 255..0. In between, alpha holds at 255.
                if(Timer < effectTime * 0.1f)
                {
                    alpha = VelriviaGame.Map(Timer,0,effectTime * 0.1f ,0,255);
                }
                else if (Timer > effectTime * 0.9f)
                {
                    alpha = VelriviaGame.Map(Timer, effectTime * 0.9f,effectTime ,255, 0);
                }
                else
                {
                    alpha = 255;
                }
            }
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            
            // An origin at half the texture size centres the spotlight on the sprite position; the
            // byte cast carries alpha into the colour's transparency.
            spriteBatch.Draw(spotlightTex, player.Sprite.Position,null,new Color(255,255,255,(byte)alpha),0.0f,
                              new Vector2(spotlightTex.Width * 0.5f, spotlightTex.Height * 0.5f),RaceGame.scale,SpriteEffects.None,0.0f);

            flash.Draw(spriteBatch,player);
        }
    }
}
