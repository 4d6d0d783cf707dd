/*
 * Runs one race: it sets up the level, players and split-screen viewports, updates them each
 * frame, ranks them, and draws each player's view into a quarter of the screen. NewRace must run
 * before Update or Draw, because it creates the map, countdown, background, fade and race timer
 * that those methods use. Once CalculatePlayersPositions finds every player finished, Update runs
 * the fade and passes the results to the end-of-race screen. It switches game state when the fade
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RaceGame.Level;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRIVIA;
using RaceGame.Graphics;
using RaceGame.Graphics.Effects;

namespace RaceGame.Game
{
    /**
     * Represents a single race. Handles races and updating the position of players.
     */
    public class Race
    {
        /// <summary>
        /// Copied from RaceControl in NewRace; only CakeTown loads level content or sets a clear
        /// colour.
        /// </summary>
        LevelName levelName;
        List<Player> players;
        TileSet tileSet;
        Map map;
        BackgroundEffect background;
        /// <summary>
        /// Rebuilt for each player in Draw, so it always follows the player currently being drawn.
        /// </summary>
        Matrix translationMatrix;
        RaceCountdown countdown;

        /// <summary>
        /// Set once the countdown reports StartRace; players are released later, on a frame where
        /// the countdown timer finishes a cycle.
        /// </summary>
        bool startRace = false;
        /// <summary>
        /// Set when every player has finished; Update then runs the fade-out and stops advancing
        /// the race timer.
        /// </summary>
        bool raceOver = false;


        private GraphicsDeviceManager graphics;
        private GraphicsDevice device;


        /// <summary>
        /// The full-screen viewport read at construction. It is restored before the first clear,
        /// before the countdown is drawn and after all players are drawn.
        /// </summary>
        Viewport defaultViewport;
        /// <summary>
        /// top and bottom are only templates for the four quarters; Draw uses just the quarters.
        /// </summary>
        Viewport top, bottom, topLeft, topRight, bottomLeft, bottomRight;

        /// <summary>
        /// Created in NewRace with a 100000-second cycle, and only advanced while the race is not
        /// over.
        /// </summary>
        Timer raceTimer;

        /// <summary>
        /// Created inactive in NewRace and switched on once the race is over. The end of its cycle
        /// triggers the change to the end-of-race state.
        /// </summary>
        ScreenFade fadeOut;

        /**
         * Constructor
         */
        public Race(GraphicsDeviceManager graphics, GraphicsDevice device)
        {
            this.graphics = graphics;
            this.device = device;

            players = new List<Player>();

            // Read once here, so the split-screen sizes follow whatever viewport is set when Race
            // is constructed.
            defaultViewport = graphics.GraphicsDevice.Viewport;

            top = defaultViewport;
            bottom = defaultViewport;
            top.Height = top.Height / 2;
            bottom.Height = bottom.Height - top.Height - 1;
            // The +1 leaves a one-pixel line between the halves, and the bottom half is one pixel
            // shorter so that it ends at the screen's edge. For example, a 720 high screen gives
            // top.Height 360, bottom.Y 361 and bottom.Height 359.
            bottom.Y = top.Height + 1;

            topLeft = top;
            topLeft.Width = topLeft.Width / 2;
            topRight = topLeft;
            // Same split sideways: on a 1280 wide screen, topLeft.Width is 640, topRight.X is 641
            // and topRight.Width is 639.
            topRight.X = topLeft.Width + 1;
            topRight.Width = top.Width - topLeft.Width - 1;

            // The bottom quarters repeat the left/right split of the top ones and keep bottom's Y
            // offset and height.
            bottomLeft = bottom;
            bottomLeft.Width = bottomLeft.Width / 2;
            bottomRight = bottomLeft;
            bottomRight.X = bottomLeft.Width + 1;
            bottomRight.Width = bottom.Width - bottomLeft.Width - 1;
        }


        public Timer RaceTimer
        {
            get { return raceTimer; }
        }

        /**
         * Starts a new race.
         */
        public void NewRace()
        {

            startRace = false;
            raceOver = false;

            // Kept inactive until Update sees raceOver, so the fade does not advance during the
            // race.
            fadeOut = new ScreenFade(FadeType.FADEOUT, 5.0f);
            fadeOut.FadeTimer.IsActive = false;


            levelName = RaceGame.RaceControl.Level;

            raceTimer = new Timer(100000.0f, true, TimerType.CYCLE);

            // Only CakeTown is handled. Any other level leaves tileSet, map, countdown and
            // background as they were, which is null on the first race.
            switch (levelName)
            {
                case LevelName.CakeTown:
                    tileSet = new TileSet(VelriviaGame.GetTexture("caketown"), 98, 33);
                    map = new Map(@"../../../Content/map.xml");
                    countdown = new RaceCountdown(new TileSet(VelriviaGame.GetTexture("bigcakesfinal"), 14, 2));
                    background = new CakeTownBackgroundEffect();
                    break;
            }


            // Clearing first stops a repeated NewRace from adding players on top of the previous
            // race's list.
            players.Clear();
            for (int i = 0; i < RaceGame.RaceControl.NumberOfPlayers; i++)
            {

                // These defaults apply to any index above 3; indices 0 to 3 pick one of four
                // coloured sprite pairs.
                Texture2D pTexture = VelriviaGame.GetTexture("spritesheet");
                Texture2D pTextureBW = VelriviaGame.GetTexture("spritesheet");

                switch (i)
                {
                    case 0:
                        pTexture = VelriviaGame.GetTexture("boyred");
                        pTextureBW = VelriviaGame.GetTexture("boyredbw");
                        break;

                    case 1:
                        pTexture = VelriviaGame.GetTexture("boyblue");
                        pTextureBW = VelriviaGame.GetTexture("boybluebw");
                        break;

                    case 2:
                        pTexture = VelriviaGame.GetTexture("boygreen");
                        pTextureBW = VelriviaGame.GetTexture("boygreenbw");
                        break;

                    case 3:
                        pTexture = VelriviaGame.GetTexture("boyorange");
                        pTextureBW = VelriviaGame.GetTexture("boyorangebw");
                        break;
                }


                // Every player is given the same players list, map and tile set that the race
                // itself uses.
                Player player = new Player(i, players, map, tileSet, pTexture,pTextureBW, 300.0f, 4, 2, 10);
                players.Add(player);
            }
        }


        /**
        * Determines the current position of each player depending on their sprite position
        * in the race.
        */
        public void CalculatePlayersPositions()
        {
            int endRacePlayerCount = 0;

            //loop through each player in the race
            for (int i = 0; i < players.Count; i++)
            {
                if (!players[i].HasFinishedRace)
                {
                    // Starts at last place and drops one for each unfinished player this one is
                    // ahead of on X. Ties, and the comparison with itself, do not count. For
                    // example, racers at X 10, 30 and 20 get positions 2, 0 and 1.
                    int posCount = players.Count - 1;

                    //loop through each other player in the race to determine if they are ahead of the current player.
                    foreach (Player otherPlayer in players)
                    {
                        if (!otherPlayer.HasFinishedRace)
                        {
                            if (players[i].Sprite.Position.X > otherPlayer.Sprite.Position.X)
                            {
                                posCount--;
                            }
                        }
                    }

                    //set the current position.
                    players[i].RacePosition = posCount;
                }
                else
                {
                    // A finished player keeps the RacePosition it had; here it is only counted.
                    endRacePlayerCount++;
                }

            }

            //if each player has finished the race
            if (endRacePlayerCount == players.Count)
            {
                raceOver = true;
            }
        }


        /**
         * Updates the race
         */
        public void Update(GameTime gameTime)
        {


            if (raceOver)
            {
                fadeOut.FadeTimer.IsActive = true;

                fadeOut.Update(gameTime);

                // These arrays and the stats are rebuilt and sent every frame while the fade runs,
                // not just once.
                int[] playerTypes = new int[players.Count];
                int[] playerPositions = new int[players.Count];
                float[] playerTimes = new float[players.Count];

                for (int i = 0; i < players.Count; i++)
                {
                    playerTypes[i] = 1;
                    playerPositions[i] = players[i].RacePosition;
                    playerTimes[i] = players[i].FinishTime;


                }

                RaceGame.EndOfRace.SetEndOfRaceStats(players.Count, LevelName.CakeTown, playerTypes, playerPositions, playerTimes);

                // The state only changes when the fade timer completes its cycle, so the stats
                // keep refreshing until then.
                if (fadeOut.FadeTimer.JustFinishedCycle) RaceGame.ChangeGameState(GameState.ENDOFRACE);

            }
            else
            {
                raceTimer.Update(gameTime);
            }


            // The background, countdown and players keep updating after the race ends, behind the
            // fade.
            background.Update(gameTime);
            countdown.Update(gameTime);

            if (!startRace && countdown.StartRace)
            {

                startRace = true;
            }


            foreach (Player player in players)
            {


                // CanMove is only set on a frame where the countdown timer finishes a cycle after
                // startRace is true; nothing here clears it again.
                if (startRace && countdown.Timer.JustFinishedCycle)
                {
                    player.CanMove = true;
                }


                player.Update(gameTime);
            }


            // Ranking runs after all players have moved this frame, so positions reflect this
            // frame's sprite positions.
            CalculatePlayersPositions();

        }


        /**
         * Draws the race to each players viewport on screen.
         */
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            // Clearing the whole screen first blacks out everything outside the quarters,
            // including the one-pixel gaps and any quarters left empty with fewer than four
            // players.
            graphics.GraphicsDevice.Viewport = defaultViewport;
            device.Clear(Color.Black);

            for (int i = 0; i < players.Count; i++)
            {

                // An index above 3 keeps the full-screen viewport that the previous iteration
                // restored.
                switch (i)
                {
                    case 0:
                        graphics.GraphicsDevice.Viewport = topLeft;
                        break;
                    case 1:
                        graphics.GraphicsDevice.Viewport = topRight;
                        break;
                    case 2:
                        graphics.GraphicsDevice.Viewport = bottomLeft;
                        break;
                    case 3:
                        graphics.GraphicsDevice.Viewport = bottomRight;
                        break;
                }

                //draw the players view of the race in a specific viewport
                translationMatrix = Matrix.Identity;
                // Puts the player's centre at x 0 and y -(topLeft.Height / 3) + 2 × tile height ×
                // scale in view space. topLeft's height is used for every quarter.
                translationMatrix *= Matrix.CreateTranslation(-players[i].Center.X, -players[i].Center.Y - (topLeft.Height / 3) + (2 * players[i].TileSet.TileHeight * RaceGame.scale), 0);

                // Additive mode clears to black so the added colours start from black; the other
                // path clears to the level's colour.
                if (players[i].IsAdditiveBlending)
                {
                    device.Clear(Color.Black); 

                    spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.SaveState, translationMatrix);
                }
                else
                {
                    switch (levelName)
                    {
                        case LevelName.CakeTown:
                            device.Clear(new Color(255, 255, 240));
                            break;
                    }

                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState, translationMatrix);

                }


                // Point filtering is set after each Begin so it is in place when the deferred
                // batch draws at End.
                device.SamplerStates[0].MinFilter = TextureFilter.Point;
                device.SamplerStates[0].MagFilter = TextureFilter.Point;
                background.Draw(spriteBatch, players[i]);
                map.Draw(spriteBatch, tileSet, i, players);
                spriteBatch.End();

                // Effects use the same camera matrix, but always with alpha blending, even while
                // additive mode is on.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState, translationMatrix);
                device.SamplerStates[0].MinFilter = TextureFilter.Point;
                device.SamplerStates[0].MagFilter = TextureFilter.Point;
                players[i].DrawEffects(spriteBatch);
                spriteBatch.End();

                // No matrix here, so the display stays fixed in the viewport instead of following
                // the camera.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                device.SamplerStates[0].MinFilter = TextureFilter.Point;
                device.SamplerStates[0].MagFilter = TextureFilter.Point;
                players[i].DrawDisplay(spriteBatch);
                spriteBatch.End();

                // The fade is drawn in the player's own viewport, so each quadrant is faded once.
                // The countdown below sits inside the player loop, so it is drawn once per player
                // over the full screen.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                fadeOut.Draw(spriteBatch);
                spriteBatch.End();

                // Restoring the full screen here lets the countdown below cover the whole screen.
                graphics.GraphicsDevice.Viewport = defaultViewport;

                if (countdown.Timer.IsActive)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    device.SamplerStates[0].MinFilter = TextureFilter.Point;
                    device.SamplerStates[0].MagFilter = TextureFilter.Point;
                    countdown.Draw(spriteBatch);
                    spriteBatch.End();
                }



                //save screenshot
                if (VelriviaGame.KeyJustPressed(Keys.P))
                {
                    // This runs inside the player loop, so one press saves once per player under
                    // the same file name. The last save, made after all quarters are drawn, is the
                    // one that remains.
                    device.ResolveBackBuffer(VelriviaGame.ResolveTexture);

                    VelriviaGame.ResolveTexture.Save("screenshot" + gameTime.TotalGameTime.TotalSeconds + ".bmp", ImageFileFormat.Bmp);

                }

            }

            graphics.GraphicsDevice.Viewport = defaultViewport;
        }

    }
}
