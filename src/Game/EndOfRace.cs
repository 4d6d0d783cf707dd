/*
 * Shows the race results screen. SetEndOfRaceStats stores each player's finishing place and time,
 * resets the fades and wait timer, and builds one doubled-size animated sprite per player, placed
 * in a screen column chosen by that place. Update animates the sprites and advances the line
 * effect, the wait timer and both fades. Once the wait timer is no longer active, Update polls the
 * pads through PressAnyButtonToContinue, and when the fade-out finishes a cycle it switches the
 * game to the menus. Draw paints the line effect additively, then a translucent panel, times,
 * place labels, a level tile, the prompt and any active fade. SetEndOfRaceStats must run before
 * Update or Draw, because both index the sprite and stat arrays it fills.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RaceGame.Title;
using RaceGame.Graphics.Effects;

namespace RaceGame.Game
{
    /// <summary>
    /// Holds the state of one results screen, and one instance can be shown again after another
    /// race because SetEndOfRaceStats rebuilds the fades, wait timer, stats and sprites on each
    /// call.
    /// </summary>
    public class EndOfRace
    {
        /// <summary>
        /// Number of racers shown. Update and Draw loop over this many sprites and stats, and the
        /// layout switches only handle 2, 3 and 4, so any other count builds and draws no sprites,
        /// times or place labels.
        /// </summary>
        private int numberOfPlayers;
        /// <summary>
        /// Level the race was on; Draw shows a level tile only for CakeTown and nothing for any
        /// other level.
        /// </summary>
        private LevelName level;

        /// <summary>
        /// Indexed by player, this holds that player's 0-based finishing place, which picks the
        /// screen column of the player's sprite. The caller's array is kept by reference, not
        /// copied.
        /// </summary>
        private int[] playerPosition;
        /// <summary>
        /// Indexed by player, this is the finishing time that Draw rounds to two decimals and
        /// prints under that player's sprite.
        /// </summary>
        private float[] playerTime;
        /// <summary>
        /// Background line effect, updated every frame and drawn in its own additive batch beneath
        /// everything else.
        /// </summary>
        private LineControl lineControl;

        /// <summary>
        /// Device that is cleared to black at the start of every Draw.
        /// </summary>
        private GraphicsDevice device;

        /// <summary>
        /// Fade drawn over the screen while its timer is active, as the screen opens.
        /// </summary>
        private ScreenFade fadeIn;
        /// <summary>
        /// Fade that stays off until a button press switches it on; the end of its cycle is what
        /// sends the game back to the menus.
        /// </summary>
        private ScreenFade fadeOut;
        /// <summary>
        /// Delay before input is accepted and the prompt appears. While it is active,
        /// PressAnyButtonToContinue is not called at all.
        /// </summary>
        private Timer canContinueTimer;
        /// <summary>
        /// Texture stretched over most of the screen to form the translucent results panel.
        /// </summary>
        private Texture2D onepixel;
        /// <summary>
        /// One sprite per player slot, sized for four players. Slots at or beyond numberOfPlayers
        /// are not touched by SetEndOfRaceStats, so they stay unset or keep a sprite from an
        /// earlier race.
        /// </summary>
        private Graphics.Sprite[] sprites;
        /// <summary>
        /// Builds fades and a timer so the object is complete from the start, loads the panel
        /// texture once and sizes the sprite array; SetEndOfRaceStats recreates the fades and timer
        /// before each showing.
        /// </summary>
        public EndOfRace(GraphicsDevice device)
        {
            this.fadeIn = new ScreenFade(FadeType.FADEIN, 1);
            this.fadeOut = new ScreenFade(FadeType.FADEOUT, 3);
            // The fade-out is given the RUNANDCONTINUE timer type and then switched off, so it
            // does not run until PressAnyButtonToContinue activates it; Update watches this
            // timer's JustFinishedCycle flag to leave the screen.
            this.fadeOut.FadeTimer.Type = TimerType.RUNANDCONTINUE;
            this.fadeOut.FadeTimer.IsActive = false;
            this.device = device;
            this.lineControl = new LineControl();
            // Loaded here rather than per race, since the panel texture is the same for every
            // showing.
            this.onepixel = VELRIVIA.VelriviaGame.GetTexture("onepixel");
            // Four slots, matching the four pads polled in PressAnyButtonToContinue and the
            // largest player count the layouts handle.
            this.sprites = new Graphics.Sprite[4];
            // Two-unit wait before input counts; it is recreated per race in SetEndOfRaceStats.
            this.canContinueTimer = new Timer(2);
        }
        /// <summary>
        /// Resets the screen for a new race and builds the sprites. For each player i it switches
        /// on the player count, then on that player's place, then on i + 1, so the place picks the
        /// column and the player index picks the colour.
        /// </summary>
        public void SetEndOfRaceStats(int numberOfPlayers, LevelName level, int[] selectedCharacter, int[] playerPosition, float[] playerTime)
        {
            // Fresh fades and wait timer for every race, so a screen shown before starts again
            // with a fade-in, an inactive fade-out and a full wait; reusing the old objects would
            // leave the previous fade-out finished or still active.
            this.fadeIn = new ScreenFade(FadeType.FADEIN, 1);
            this.fadeOut = new ScreenFade(FadeType.FADEOUT, 3);
            this.fadeOut.FadeTimer.Type = TimerType.RUNANDCONTINUE;
            this.fadeOut.FadeTimer.IsActive = false;
            this.canContinueTimer = new Timer(2);

            // Stats are stored as given. Both arrays must hold at least numberOfPlayers entries,
            // since they are read at index i for every player below and in Draw.
            this.numberOfPlayers = numberOfPlayers;
            this.level = level;
            this.playerPosition = playerPosition;
            this.playerTime = playerTime;

            //set sprites and Player time
            for (int i = 0; i < numberOfPlayers; i++)
            {
                // The count selects a column layout: two players use quarters of the width, and
                // three or four players use fifths.
                switch (numberOfPlayers)
                {
                    // Two players: place 0 is centred at Width/4 and place 1 at 3*Width/4, both at
                    // a quarter of the height; on a 1280-wide screen that is x = 320 and x = 960.
                    case 2:
                        // A place outside 0 and 1 matches no case here and leaves this player's
                        // sprite slot as it was.
                        switch (playerPosition[i])
                        {
                            case 0:
                                // Player 1 gets the red texture and player 2 the blue one, so the
                                // colour follows the player index, not the finishing place.
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(VELRIVIA.VelriviaGame.Width / 4, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(VELRIVIA.VelriviaGame.Width / 4, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                // Each sprite's scale is doubled after it is created. Draw offsets
                                // every player's text using sprites[0].Scale, so every branch
                                // applies this same doubling.
                                this.sprites[i].Scale *= 2;
                                break;
                            // Second place goes to the right-hand quarter column.
                            case 1:
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(3 * VELRIVIA.VelriviaGame.Width / 4, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(3 * VELRIVIA.VelriviaGame.Width / 4, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                        }
                        break;
                    // Three players: places 0, 1 and 2 sit at Width/5, 2.5*Width/5 and 4*Width/5,
                    // which on a 1280-wide screen is x = 256, 640 and 1024.
                    case 3:
                        switch (playerPosition[i])
                        {
                            case 0:
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    // A third player adds the green texture.
                                    case 3:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boygreen"), new Vector2(VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                            // Second place is in the middle, since 2.5*Width/5 is exactly Width/2.
                            case 1:
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(2.5f * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(2.5f * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 3:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boygreen"), new Vector2(2.5f * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                            // Third place is at 4*Width/5, leaving equal gaps of 1.5 fifths of the
                            // width between the three columns.
                            case 2:
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 3:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boygreen"), new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                        }
                        break;
                    // Four players: places 0 to 3 sit at 1, 2, 3 and 4 fifths of the width, which
                    // on a 1280-wide screen is x = 256, 512, 768 and 1024.
                    case 4:
                        switch (playerPosition[i])
                        {
                            case 0:
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 3:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boygreen"), new Vector2(VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    // A fourth player adds the orange texture.
                                    case 4:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyorange"), new Vector2(VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                            // Each later place moves the column one fifth of the width to the
                            // right.
                            case 1:
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(2 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(2* VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 3:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boygreen"), new Vector2(2* VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 4:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyorange"), new Vector2(2* VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                            case 2:
                                switch (i + 1)
                                {
                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(3 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(3 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 3:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boygreen"), new Vector2(3 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 4:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyorange"), new Vector2(3 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                            // Last place is at 4*Width/5, the same column as third place in the
                            // three-player layout.
                            case 3:
                                switch (i + 1)
                                {

                                    case 1:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyred"), new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 2:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyblue"), new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 3:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boygreen"), new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;
                                    case 4:
                                        this.sprites[i] = new Graphics.Sprite(VELRIVIA.VelriviaGame.GetTexture("boyorange"), new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5, VELRIVIA.VelriviaGame.Height / 4), 0, 4, 2, 10);
                                        break;

                                }
                                this.sprites[i].Scale *= 2;
                                break;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Advances the results screen by one frame. It indexes a sprite for each player, so
        /// SetEndOfRaceStats must have built them first.
        /// </summary>
        public void Update(GameTime gameTime)
        {

            for (int i = 0; i < this.numberOfPlayers; i++)
            {
                // Elapsed time is halved, so the frames advance half as fast as real time. Row 1
                // of the sheet is used for every player.
                this.sprites[i].Animation.UpdateFrame((float)gameTime.ElapsedGameTime.TotalSeconds / 2, 1);
            }

            this.lineControl.Update(gameTime);
            // All timers and fades are advanced before the checks below, so the input gate and the
            // exit test both see this frame's state.
            this.canContinueTimer.Update(gameTime);
            this.fadeIn.Update(gameTime);
            this.fadeOut.Update(gameTime);

            // Input is polled only once the wait timer is no longer active, so presses made during
            // the wait do nothing.
            if(!this.canContinueTimer.IsActive)
            {
                this.PressAnyButtonToContinue();
            }

            // The game moves to the menus only when the fade-out reports the end of its cycle, so
            // the screen stays up for the whole fade.
            if(fadeOut.FadeTimer.JustFinishedCycle)
            {
                RaceGame.ChangeGameState(GameState.MENUS);
            }
        }
        /// <summary>
        /// Draws in two batches: first the line effect with additive blending, then the panel,
        /// sprites, text and fades with alpha blending, so each item covers those drawn before it.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {

            // The black clear gives the additive lines a dark base to add onto.
            device.Clear(new Color(0, 0, 0));
            spriteBatch.Begin(SpriteBlendMode.Additive,
                             SpriteSortMode.Deferred,
                             SaveStateMode.None,
                             Matrix.Identity);


            // Point filtering picks the nearest texel instead of blending neighbours, so scaled
            // sprites keep hard edges.
            device.SamplerStates[0].MinFilter = TextureFilter.Point;
            device.SamplerStates[0].MagFilter = TextureFilter.Point;

            this.lineControl.Draw(spriteBatch);

            // The first batch ends here so that the second can begin with alpha blending.
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                              SpriteSortMode.Deferred,
                              SaveStateMode.None,
                              Matrix.Identity);
            // Point filtering is set again for the second batch. The panel drawn next is placed at
            // Width/2 - (5*Width/6)/2, which is Width/12, and stretched to 5/6 of the screen in
            // each direction with alpha 200 of 255, so the lines stay faintly visible through it.
            device.SamplerStates[0].MinFilter = TextureFilter.Point;
            device.SamplerStates[0].MagFilter = TextureFilter.Point;


            //black rectangle in the middle of the screen
            spriteBatch.Draw(this.onepixel,
                            new Vector2(VELRIVIA.VelriviaGame.Width / 2 - 5 * VELRIVIA.VelriviaGame.Width / 6 / 2,
                                        VELRIVIA.VelriviaGame.Height / 2 - 5 * VELRIVIA.VelriviaGame.Height / 6 / 2),
                            null,
                            new Color(0, 0, 0, 200),
                            0,
                            new Vector2(this.onepixel.Width / 2, this.onepixel.Height / 2),
                            new Vector2( 5 * VELRIVIA.VelriviaGame.Width / 6, 5 * VELRIVIA.VelriviaGame.Height / 6 ),
                            SpriteEffects.None,
                            0);
         
            // Each layout draws every sprite, its rounded time and one place label per column. For
            // example, Math.Round(12.3456, 2) gives 12.35, which is shown as "12.35 sec".
            string timeString;
            // These layouts mirror the columns set in SetEndOfRaceStats, and counts other than 2,
            // 3 or 4 skip this part entirely.
            switch (this.numberOfPlayers)
            {


                case 2:
                    

                    for (int i = 0; i < this.numberOfPlayers; i++)
                    {
                        sprites[i].Draw(spriteBatch);
                        timeString = Math.Round(this.playerTime[i], 2).ToString() ;
                        // The time starts left of the sprite's X by six quarter-frame widths times
                        // the scale. With a 32-pixel frame and scale 2, that is 8 * 6 * 2 = 96
                        // pixels, on a row at Height/2.1, just below the middle of the screen.
                        spriteBatch.DrawString(RaceGame.GameFonts[0],
                                                                timeString + " sec",
                                                                new Vector2(sprites[i].Position.X - ((sprites[0].Animation.FrameWidth / 4) * 6) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.1f),
                                                                Color.White,
                                                                0,
                                                                Vector2.Zero,
                                                                RaceGame.fontScaledown / 1.5F,
                                                                SpriteEffects.None,
                                                                0);
                    }
                    // Place labels are drawn at fixed column positions rather than per player,
                    // because each sprite was already put in the column of its place. The label
                    // offset is three quarter-frame widths, half the time's offset, which is 48
                    // pixels for a 32-pixel frame at scale 2, on a row at Height/2.5 above the
                    // times.
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                             "1st",
                                             new Vector2(VELRIVIA.VelriviaGame.Width / 4 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                             Color.White,
                                             0,
                                             Vector2.Zero,
                                             RaceGame.fontScaledown * 2,
                                             SpriteEffects.None,
                                             0);
                    // The second-place label sits over the right-hand quarter column.
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                             "2ND",
                                             new Vector2(3*VELRIVIA.VelriviaGame.Width / 4 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                             Color.White,
                                             0,
                                             Vector2.Zero,
                                             RaceGame.fontScaledown * 2,
                                             SpriteEffects.None,
                                             0);
                    break;
                // The three-player labels sit over the columns at 1, 2.5 and 4 fifths of the
                // width.
                case 3:


                    for (int i = 0; i < this.numberOfPlayers; i++)
                    {
                        sprites[i].Draw(spriteBatch);
                        timeString = Math.Round(this.playerTime[i], 2).ToString();
                        spriteBatch.DrawString(RaceGame.GameFonts[0],
                                                                timeString + " sec",
                                                                new Vector2(sprites[i].Position.X - ((sprites[0].Animation.FrameWidth / 4) * 6) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.1f),
                                                                Color.White,
                                                                0,
                                                                Vector2.Zero,
                                                                RaceGame.fontScaledown / 1.5F,
                                                                SpriteEffects.None,
                                                                0);
                    }
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                             "1st",
                                             new Vector2(VELRIVIA.VelriviaGame.Width / 5 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                             Color.White,
                                             0,
                                             Vector2.Zero,
                                             RaceGame.fontScaledown * 2,
                                             SpriteEffects.None,
                                             0);
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                           "2ND",
                                           new Vector2(2.5f * VELRIVIA.VelriviaGame.Width / 5 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                           Color.White,
                                           0,
                                           Vector2.Zero,
                                           RaceGame.fontScaledown * 2,
                                           SpriteEffects.None,
                                           0);
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                           "3RD",
                                           new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                           Color.White,
                                           0,
                                           Vector2.Zero,
                                           RaceGame.fontScaledown * 2,
                                           SpriteEffects.None,
                                           0);
                    break;
                // The four-player labels sit over each fifth of the width, from one to four.
                case 4:


                    for (int i = 0; i < this.numberOfPlayers; i++)
                    {
                        sprites[i].Draw(spriteBatch);
                        timeString = Math.Round(this.playerTime[i], 2).ToString();
                        spriteBatch.DrawString(RaceGame.GameFonts[0],
                                                                timeString + " sec",
                                                                new Vector2(sprites[i].Position.X - ((sprites[0].Animation.FrameWidth / 4) * 6) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.1f),
                                                                Color.White,
                                                                0,
                                                                Vector2.Zero,
                                                                RaceGame.fontScaledown / 1.5F,
                                                                SpriteEffects.None,
                                                                0);
                    }
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                             "1st",
                                             new Vector2(VELRIVIA.VelriviaGame.Width / 5 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                             Color.White,
                                             0,
                                             Vector2.Zero,
                                             RaceGame.fontScaledown * 2,
                                             SpriteEffects.None,
                                             0);
                    // The float literals make this column's position a floating-point division.
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                           "2ND",
                                           new Vector2(2f * VELRIVIA.VelriviaGame.Width / 5f - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                           Color.White,
                                           0,
                                           Vector2.Zero,
                                           RaceGame.fontScaledown * 2,
                                           SpriteEffects.None,
                                           0);
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                           "3RD",
                                           new Vector2(3*VELRIVIA.VelriviaGame.Width / 5 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                           Color.White,
                                           0,
                                           Vector2.Zero,
                                           RaceGame.fontScaledown * 2,
                                           SpriteEffects.None,
                                           0);
                    spriteBatch.DrawString(RaceGame.GameFonts[1],
                                           "4TH",
                                           new Vector2(4 * VELRIVIA.VelriviaGame.Width / 5 - ((sprites[0].Animation.FrameWidth / 4) * 3) * sprites[0].Scale, VELRIVIA.VelriviaGame.Height / 2.5f),
                                           Color.White,
                                           0,
                                           Vector2.Zero,
                                           RaceGame.fontScaledown * 2,
                                           SpriteEffects.None,
                                           0);
                    break;
            }
 
            // Only CakeTown has a level tile here; any other level draws nothing at this step.
            switch(this.level)
            {
                case LevelName.CakeTown:
                    // Draws tile 11 of the menu title set, centred on its own middle at a quarter
                    // of the width and 11/16 of the height, at 1.5 times the game scale.
                    spriteBatch.Draw(global::RaceGame.Menu.MenuSet.MenuTitleSet.Texture,
                                            new Vector2(0.75f * VELRIVIA.VelriviaGame.Width / 3f, 2.75f * VELRIVIA.VelriviaGame.Height / 4f),
                                            global::RaceGame.Menu.MenuSet.MenuTitleSet.Rectangle(11),
                                            Color.White,
                                            0,
                                            new Vector2(global::RaceGame.Menu.MenuSet.MenuTitleSet.TileWidth / 2, global::RaceGame.Menu.MenuSet.MenuTitleSet.TileHeight / 2),
                                            RaceGame.scale * 1.5f,
                                            SpriteEffects.None,
                                            0);
                    break;

            }
            

            // The heading is drawn every frame at Width/2.4 and Height/1.75, about 42% across and
            // 57% down the screen.
            spriteBatch.DrawString(RaceGame.GameFonts[0],
                                   "Race Results",
                                   new Vector2(VELRIVIA.VelriviaGame.Width / 2.4f, (VELRIVIA.VelriviaGame.Height / 1.75f)),
                                   Color.White,
                                   0,
                                   Vector2.Zero, RaceGame.fontScaledown,
                                   SpriteEffects.None,
                                   0);
            // The prompt appears only after the wait ends, and disappears once a press activates
            // the fade-out, so it is not shown during the exit fade.
            if (!this.canContinueTimer.IsActive && !fadeOut.FadeTimer.IsActive )
            {
                spriteBatch.DrawString(RaceGame.GameFonts[0],
                                       "Press Any Button\nto Continue.",
                                       new Vector2(VELRIVIA.VelriviaGame.Width / 2.4f, (VELRIVIA.VelriviaGame.Height / 1.33f)),
                                       Color.White,
                                       0,
                                       Vector2.Zero, RaceGame.fontScaledown/1.5f,
                                       SpriteEffects.None,
                                       0);
            }

            // Fades are drawn last in the batch, so they cover the panel, sprites and text.
            if (fadeIn.FadeTimer.IsActive)
            {
                fadeIn.Draw(spriteBatch);
            }

            // The fade-out is drawn only after a press has activated its timer.
            if (fadeOut.FadeTimer.IsActive)
            {
                fadeOut.Draw(spriteBatch);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Polls all four pads on every call, whatever the number of racers, so any pad can leave
        /// the screen. A, B, X, Y or Start held down, or the Z key just pressed, starts the
        /// fade-out.
        /// </summary>
        public void PressAnyButtonToContinue()
        {
            for (int i = 0; i < 4; i++)
            {
                GamePadState padState;
                // i runs from 0 to 3, one pad each.
                switch(i)
                {
                    case 0:
                        padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.One);
                        break;
                    case 1:
                        padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.Two);
                        break;
                    case 2:
                        padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.Three);
                        break;
                    case 3:
                        padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.Four);
                        break;
                    default:
                        padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.One);
                        break;

                }

                // Pad buttons are tested as held rather than newly pressed, so a button already
                // down when the wait ends counts at once. The keyboard test gives the same result
                // on each of the four passes.
                if (padState.Buttons.A == ButtonState.Pressed
                    || padState.Buttons.B == ButtonState.Pressed
                    || padState.Buttons.X == ButtonState.Pressed
                    || padState.Buttons.Y == ButtonState.Pressed
                    || padState.Buttons.Start == ButtonState.Pressed
                    || VELRIVIA.VelriviaGame.KeyJustPressed(Microsoft.Xna.Framework.Input.Keys.Z))
                {
                    // This guard lets only the first press act: later presses, or the same button
                    // held over the following frames, neither restart the fade nor replay the
                    // sound.
                    if (!fadeOut.FadeTimer.IsActive)
                    {
                        this.fadeOut.FadeTimer.IsActive = true;
                        // The menuselect cue plays once, at the moment the fade-out is switched
                        // on.
                        Microsoft.Xna.Framework.Audio.Cue menuSelect = VELRIVIA.VelriviaGame.SoundBank.GetCue("menuselect");
                        menuSelect.Play();
                    }
                }


            }


        }
    }

}
