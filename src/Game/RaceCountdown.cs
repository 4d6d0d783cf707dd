/*
 * Runs the pre-race countdown. Update steps a counter from 4 down to 0, rolling random tile
 * indexes and playing a sound at each step, and Draw shows as many counter tiles as the counter's
 * value, then a go image. The first Update leaves 4 at once; every later step waits for the end of
 * a timer cycle. Reaching 0 sets StartRace, and the next cycle end switches the timer off. Draw
 * shows nothing until Update has run once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using RaceGame.Graphics;
using VELRIVIA;

namespace RaceGame.Game
{
    public class RaceCountdown
    {
        /// <summary>
        /// Runs in CYCLE mode: each finished cycle advances the countdown, and the time within the
        /// current cycle drives the fade in Draw.
        /// </summary>
        Timer timer;
        TileSet counterGraphics;
        /// <summary>
        /// Holds 4 to 0. For 3, 2 and 1 it equals the number of tiles Draw shows; 4 shows nothing
        /// and 0 shows the go image.
        /// </summary>
        int counterNumber = 4;

        /// <summary>
        /// Tile indexes for up to three shown tiles; fewer are rerolled as fewer tiles remain.
        /// </summary>
        int counter1 = 1;
        int counter2 = 1;
        int counter3 = 1;

        Texture2D goGraphic;

        bool startRace;

        public RaceCountdown(TileSet counterGraphics)
        {
            Timer = new Timer(1, TimerType.CYCLE);
            this.counterGraphics = counterGraphics;
            // The first Update rolls these again before anything is drawn, so these values never
            // reach the screen.
            counter1 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
            counter2 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
            counter3 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
            goGraphic = VelriviaGame.GetTexture("go");
        }

        public Timer Timer
        {
            get { return timer; }
            set { timer = value; }
        }

        public bool StartRace
        {
            get { return startRace; }
            set { startRace = value; }
        }

        public void Update(GameTime gameTime)
        {
            Timer.Update(gameTime);

            // First call only: steps down without checking the timer, so three tiles appear on the
            // very next Draw.
            if (counterNumber == 4)
            {
                counterNumber--;
                counter1 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
                counter2 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
                counter3 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
                Cue sound = VelriviaGame.SoundBank.GetCue("countdown");
                sound.Play();
                return;
            }
            // Each step needs a finished cycle, and every branch returns, so one Update advances
            // at most one step.
            if (Timer.JustFinishedCycle && counterNumber == 3)
            {
                counterNumber--;
                counter1 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
                counter2 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
                Cue sound = VelriviaGame.SoundBank.GetCue("countdown");
                sound.Play();
                return;
            }
            if (Timer.JustFinishedCycle && counterNumber == 2)
            {
                counterNumber--;
                counter1 = (int)VelriviaGame.Random(1, counterGraphics.NumOfTiles);
                Cue sound = VelriviaGame.SoundBank.GetCue("countdown");
                sound.Play();
                return;
            }
            // The last step plays the go cue and sets StartRace; nothing in this class clears it
            // again.
            if (Timer.JustFinishedCycle && counterNumber == 1)
            {
                counterNumber--;
                Cue sound = VelriviaGame.SoundBank.GetCue("go");
                sound.Play();
                startRace = true;
                return;
            }
            // One cycle after go, the timer is stopped. counterNumber stays at 0, so Draw keeps
            // drawing the go image.
            if (Timer.JustFinishedCycle && counterNumber == 0)
            {
                Timer.IsActive = false;
                return;
            }

        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Tiles split the width evenly by count, so at a width of 800 three tiles sit at x
            // 200, 400 and 600. Each tile is centred there by an origin of half a tile. Alpha maps
            // Timer.Time from 0..Timer.Length onto 255..0 and is clamped. Each image starts opaque
            // at Time 0 and reaches alpha 0 when Time equals Length.
            switch (counterNumber)
            {
                case 4:

                    break;
                case 3:
                    spriteBatch.Draw(counterGraphics.Texture, new Vector2(VelriviaGame.Width / 4, VelriviaGame.Height / 2),
                        counterGraphics.Rectangle(counter1), new Color(255, 255, 255, (byte)MathHelper.Clamp(VelriviaGame.Map(Timer.Time, 0, Timer.Length, 255, 0), 0, 255)),
                        0, new Vector2(counterGraphics.TileWidth / 2, counterGraphics.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0);
                    spriteBatch.Draw(counterGraphics.Texture, new Vector2(2 * (VelriviaGame.Width / 4), VelriviaGame.Height / 2), 
                        counterGraphics.Rectangle(counter2), new Color(255, 255, 255, (byte)MathHelper.Clamp(VelriviaGame.Map(Timer.Time, 0, Timer.Length, 255, 0), 0, 255)),
                        0, new Vector2(counterGraphics.TileWidth / 2, counterGraphics.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0);
                    spriteBatch.Draw(counterGraphics.Texture, new Vector2(3 * (VelriviaGame.Width / 4), VelriviaGame.Height / 2),
                        counterGraphics.Rectangle(counter3), new Color(255, 255, 255, (byte)MathHelper.Clamp(VelriviaGame.Map(Timer.Time, 0, Timer.Length, 255, 0), 0, 255)),
                        0, new Vector2(counterGraphics.TileWidth / 2, counterGraphics.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0);
                    break;
                case 2:
                    spriteBatch.Draw(counterGraphics.Texture, new Vector2(VelriviaGame.Width / 3, VelriviaGame.Height / 2),
                        counterGraphics.Rectangle(counter1), new Color(255, 255, 255, (byte)MathHelper.Clamp(VelriviaGame.Map(Timer.Time, 0, Timer.Length, 255, 0), 0, 255)),
                        0, new Vector2(counterGraphics.TileWidth / 2, counterGraphics.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0);
                    spriteBatch.Draw(counterGraphics.Texture, new Vector2(2 * (VelriviaGame.Width / 3), VelriviaGame.Height / 2),
                        counterGraphics.Rectangle(counter2), new Color(255, 255, 255, (byte)MathHelper.Clamp(VelriviaGame.Map(Timer.Time, 0, Timer.Length, 255, 0), 0, 255)),
                        0, new Vector2(counterGraphics.TileWidth / 2, counterGraphics.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0);
                    break;
                case 1:
                    spriteBatch.Draw(counterGraphics.Texture, new Vector2(VelriviaGame.Width / 2, VelriviaGame.Height / 2),
                        counterGraphics.Rectangle(counter1), new Color(255, 255, 255, (byte)MathHelper.Clamp(VelriviaGame.Map(Timer.Time, 0, Timer.Length, 255, 0), 0, 255)),
                        0, new Vector2(counterGraphics.TileWidth / 2, counterGraphics.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0);
                    break;
                case 0:
                    // The null source rectangle draws the whole go texture, not a tile.
                    spriteBatch.Draw(goGraphic, new Vector2(VelriviaGame.Width / 2, VelriviaGame.Height / 2),
                        null, new Color(255, 255, 255, (byte)MathHelper.Clamp(VelriviaGame.Map(Timer.Time, 0, Timer.Length, 255, 0), 0, 255)),
                        0, new Vector2(counterGraphics.TileWidth / 2, counterGraphics.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0);
                    break;
            }
        }
    }
}
