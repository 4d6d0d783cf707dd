/*
 * Marks a player as having a cat for twelve seconds of game time, with a yellow screen flash and
 * repeated cat sounds. The constructor picks one of four sound cues at random. It also sets up a
 * cycling timer whose length is random, between 0.5 and 1.5 seconds. Update advances the inherited
 * Timer, keeps HasCat on while the effect lasts, and plays the chosen cue whenever that cycle
 * timer completes a cycle.
 */
using Microsoft.Xna.Framework.Graphics;
using VELRIVIA;
using Microsoft.Xna.Framework;
using RaceGame.Graphics.Effects;
using Microsoft.Xna.Framework.Audio;
namespace RaceGame.Game
{
    /**
     * A road block (or in this case hazard) that can be inflicted on an opponent. It forces the player
     * to stop for a certain amount of time.
     */
    public class CatPower:Power
    {
        Player player;
        ScreenFlash flash;
        Timer catSoundTimer;
        int catSound;

        static float effectTime = 12.0f;
        
        public CatPower(Player player, bool playSound)
        {
            this.player = player;
            flash = new ScreenFlash(Color.Yellow, 1.0f);

            catSoundTimer = new Timer(VelriviaGame.Random(0.5f, 1.5f), true, TimerType.CYCLE);
            // Moves the cycle timer forward by a random part of its own length before the first
            // update.
            catSoundTimer.Time += VelriviaGame.Random(0, catSoundTimer.Length);

            if (playSound)
            {
                Cue cue = VelriviaGame.SoundBank.GetCue("catpower");
                cue.Play();
            }
            
            // Splits 0..100 into four cues: below 24 gives 0, 24 to 50 gives 1, above 50 and below
            // 74 gives 2, and 74 or more gives 3. For example, a roll of 60 picks cue 2 ("cat3").
            float randVal = VelriviaGame.Random(0, 100);

            if (randVal < 24.0f)
            {
                catSound = 0;
            }
            else if (randVal >= 24 && randVal <= 50)
            {
                catSound = 1;
            }
            else if (randVal > 50 && randVal < 74)
            {
                catSound = 2;
            }
            else
            {
                catSound = 3;
            }   
        }


        public override void Update(GameTime gameTime, Game.Player player)
        {
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // HasCat is cleared first and only set again while the effect lasts, so the flag drops
            // on the first frame after twelve seconds.
            player.HasCat = false;
            if (Timer > effectTime)
            {
                IsFinished = true;
            }
            else
            {
                player.HasCat = true;

                // The flash and the sound timer only advance while the effect is active, so no cat
                // sounds play after it ends.
                flash.Update(gameTime);

                catSoundTimer.Update(gameTime);

                if (catSoundTimer.JustFinishedCycle)
                {
                    switch (catSound)
                    {
                        case 0:
                            Cue cue = VelriviaGame.SoundBank.GetCue("cat1");
                            cue.Play();
                            break;

                        case 1:
                            Cue cue2 = VelriviaGame.SoundBank.GetCue("cat2");
                            cue2.Play();
                            break;

                        case 2:
                            Cue cue3 = VelriviaGame.SoundBank.GetCue("cat3");
                            cue3.Play();
                            break;

                        case 3:
                            Cue cue4 = VelriviaGame.SoundBank.GetCue("cat4");
                            cue4.Play();
                            break;
                    }
                }
            }
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            flash.Draw(spriteBatch,player);
        }
    }
}
