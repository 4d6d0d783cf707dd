/*
 * Covers a player's view with clouds for eight seconds of game time, with a blue flash and,
 * optionally, a sound when it is created. Update advances the inherited Timer and sets the clouds'
 * alpha on a fade-in, hold and fade-out curve. Draw draws the clouds and then the flash for the
 * player given to the constructor.
 */
using VELRIVIA;
using Microsoft.Xna.Framework.Graphics;
using RaceGame.Graphics.Effects;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
namespace RaceGame.Game
{
    /**
     * An obstacle that can be inflicted on an opponent covering the screen with a thick foggy-like mist 
     * which makes it difficult for the opponent to see. Lasts for a time period.
     */
    public class FogPower : Power
    {
        Clouds fog;
        Player player;
        ScreenFlash flash;

        static float effectTime = 8.0f;
        
        public FogPower(Player player, bool playSound)
        {
            fog = new Clouds();
            this.player = player;
            flash = new ScreenFlash(Color.Blue,2.0f);

            if (playSound)
            {
                Cue cue = VelriviaGame.SoundBank.GetCue("fog");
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
                // The clouds and flash only animate while the effect lasts; once Timer passes
                // eight seconds, nothing here is updated.
                fog.Update(gameTime);
                flash.Update(gameTime);

                // With effectTime 8, the fade-in maps 0..0.8 seconds onto alpha 0..150. Alpha then
                // holds at 150 until 7.2 seconds, and the fade-out maps 7.2..8 seconds onto
                // 150..0.
                if (Timer < effectTime * 0.1f)
                {
                    fog.ChangeCloudsAlpha(VelriviaGame.Map(Timer, 0, effectTime * 0.1f, 0, 150));
                }
                else if (Timer > effectTime * 0.9f)
                {
                    fog.ChangeCloudsAlpha(VelriviaGame.Map(Timer, effectTime * 0.9f, effectTime, 150, 0));
                }
                else
                {
                    fog.ChangeCloudsAlpha(150);
                }

              
                
            }
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            fog.Draw(spriteBatch, player);
            flash.Draw(spriteBatch, player);
        }
    }
}
