/*
 * Reverses a player's controls for ten seconds of game time, with a screen flash that takes a new
 * random colour at alpha 100 every frame. Update advances the inherited Timer and keeps
 * IsReversedControls on while the effect lasts. When the effect ends, it also clears
 * CurrentlyReversedControls.
 */
using Microsoft.Xna.Framework.Graphics;
using VELRIVIA;
using Microsoft.Xna.Framework;
using RaceGame.Graphics.Effects;
using Microsoft.Xna.Framework.Audio;
namespace RaceGame.Game
{
    /**
     * An obstacle that can be inflicted or an opponent. Swaps the players direction of direction (left to right and vice versa)
     * for a certain amount of time
     */
    public class ReverseControlPower:Power
    {
        ScreenFlash flash;
        Player player;

        static float effectTime = 10.0f;
        
        public ReverseControlPower(Player player, bool playSound)
        {
            this.player = player;
            // The flash is given the full effect time as its length; the other powers use shorter,
            // fixed flash lengths.
            flash = new ScreenFlash(new Color((byte)VelriviaGame.Random(0, 255), (byte)VelriviaGame.Random(0, 255), (byte)VelriviaGame.Random(0, 255), 100), effectTime);

            if (playSound)
            {
                Cue cue = VelriviaGame.SoundBank.GetCue("reversecontrol");
                cue.Play();
            }
        }


        public override void Update(GameTime gameTime, Game.Player player)
        {
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            flash.Update(gameTime);

            flash.FlashColor = new Color((byte)VelriviaGame.Random(0, 255), (byte)VelriviaGame.Random(0, 255), (byte)VelriviaGame.Random(0, 255), 100);

            // Cleared each frame and set again below, so the flag is off from the first frame
            // after ten seconds.
            player.IsReversedControls = false;

            if (Timer > effectTime)
            {
                IsFinished = true;
                player.CurrentlyReversedControls = false;
            }
            else
            {
                player.IsReversedControls = true;                
            }
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            flash.Draw(spriteBatch,player);
        }
    }
}
