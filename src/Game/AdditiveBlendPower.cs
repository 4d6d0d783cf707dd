/*
 * Gives one player additive blending for a fixed span of game time, with a white screen flash and,
 * optionally, a sound when it is created. Update advances the inherited Timer and sets the
 * player's flag. Draw only draws the flash over the player passed to the constructor.
 */
using VELRIVIA;
using Microsoft.Xna.Framework.Graphics;
using RaceGame.Graphics.Effects;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
namespace RaceGame.Game
{
    /**
     * Can be acquired as a power by players. Enables additive blending for a time period.
     */
    public class AdditiveBlendPower:Power
    {
        ScreenFlash flash;
        Player player;

        static float effectTime = 12.0f;
       
        
        public AdditiveBlendPower(Player player, bool playSound)
        {
            if (playSound)
            {
                Cue cue = VelriviaGame.SoundBank.GetCue("additive");
                cue.Play();
            }
            

            flash = new ScreenFlash(Color.White, 3.0f);
            this.player = player;
        }


        public override void Update(GameTime gameTime, Game.Player player)
        {
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            flash.Update(gameTime);

            // The flag is cleared first and set again below, so once Timer passes 12 seconds it
            // stays off.
            player.IsAdditiveBlending = false;

            if (Timer > effectTime)
            {
                IsFinished = true;
            }
            else
            {
                player.IsAdditiveBlending = true;
            }
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            flash.Draw(spriteBatch,player);
        }
    }
}
