/*
 * Simulates, steers and draws one racer in a tile-map platform race for up to four players. Update
 * calls UpdatePosition, which reads this player's game pad and the keyboard, applies gravity,
 * friction and speed caps, and resolves tile and player-to-player collisions one axis at a time.
 * It then moves the sprite, lets map objects react, and ticks the Power effects queued on this
 * player. AddPower hands out power types weighted by race place, and UsePower turns one into
 * effects added to other players' PowerEffects through the shared players list. calculateBounds
 * fills the tile-sample fields that the collision and object checks read, so it must run first.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRIVIA;

using RaceGame.Graphics;
using RaceGame.Level;

namespace RaceGame
{
    namespace Game
    {
        /// <summary>
        /// One racer's physics, collision samples, held powers and race results. Each instance
        /// keeps a reference to the shared list of all players. It reads from that list (race
        /// positions, sprites, finished flags) and also writes into it by adding effects to other
        /// players' PowerEffects, so players change each other's state through it.
        /// </summary>
        public class Player
        {
            #region Fields
            /// <summary>
            /// Added to vel.Y once per UpdatePosition call and not scaled by elapsed time, so fall
            /// speed follows the update rate. Starting from rest, a player reaches the 10.0
            /// vertical cap after 20 updates (20 × 0.5). The field is static, so a change affects
            /// every player at once.
            /// </summary>
            private static float gravity = 0.5f;
            /// <summary>
            /// Loaded when the Player type is first touched, so VelriviaGame must be able to serve
            /// textures before any Player is used.
            /// </summary>
            private static Texture2D onepixel = VelriviaGame.GetTexture( "onepixel" );

            /// <summary>
            /// Visible area sizes, 21 and 14 by default. Outside code can read or replace them per
            /// player through XVisableArea and YVisableArea.
            /// </summary>
            private int xVisableArea = 21;
            private int yVisableArea = 14;
            #endregion

            #region Private Variables
            //Info about the player
            private int playerNumber;
            /// <summary>
            /// Shared list of every racer, this one included. Loops skip this player by comparing
            /// PlayerNumber. UsePower also indexes the list directly: its First, Next and Prev
            /// lookups fall back to playerNumber as a list index, so list order matters there.
            /// </summary>
            private List<Player> players;

            //Map and Tile information
            private Map map;
            /// <summary>
            /// Supplies tile pixel sizes. Every pixel-to-tile conversion in this class multiplies
            /// TileWidth or TileHeight by RaceGame.scale, so a tile's on-screen size is its tile
            /// set size times scale. For example, 16-pixel tiles at scale 2 cover 32 pixels.
            /// </summary>
            private TileSet tileSet;

            //Physics and Drawing
            private Sprite sprite;
            /// <summary>
            /// Current movement state. WalkLeft, WalkRight and Jump are fetched through
            /// GetInstance, and the string from GetState is compared with "WalkLeft" and
            /// "WalkRight" to decide direction changes, so those names must stay in step with the
            /// state classes.
            /// </summary>
            private IState state;
            /// <summary>
            /// Last GameTime passed to UpdatePosition and returned by the GameTime property. It
            /// stays null until the first update.
            /// </summary>
            private GameTime gameTime;
            private bool scrolling;
            /// <summary>
            /// While false, UpdatePosition ignores all input: walking, jumping and the power
            /// buttons. Gravity, collisions and movement from existing velocity still run. The
            /// constructor starts it false, so the player does not respond until CanMove is set.
            /// </summary>
            private bool canMove;

            //Physics
            private Vector2 vel;
            /// <summary>
            /// Horizontal clamp applied every update: vel.X is held within ±10 after gravity is
            /// added and before collision tests.
            /// </summary>
            private float maxRunningSpeed;
            private float maxCatRunningSpeed;
            /// <summary>
            /// Vertical clamp of ±10, applied to rising and falling speed alike, so a jump faster
            /// than this is cut to 10.
            /// </summary>
            private float maxVerticalSpeed;
            /// <summary>
            /// Top of the running speed range. Full stick deflection, a pressed d-pad direction or
            /// an arrow key gives 0.5; partial stick deflection gives a share of it.
            /// </summary>
            private float maxAcceleration;
            /// <summary>
            /// Set from input just before the walking state's UpdatePosition runs. It keeps its
            /// last value while no direction is held.
            /// </summary>
            private float runningSpeed;
            private float jumpStrength;
            /// <summary>
            /// Set true when the downward probe finds no floor while falling. Set false after
            /// landing on a tile or on another player. The footstep cue is held back while it is
            /// true.
            /// </summary>
            private bool isJumping;
            /// <summary>
            /// Set true here when the head meets a ceiling tile or another player from below. Other
            /// code can read and reset it through JumpReleased.
            /// </summary>
            private bool jumpReleased;
            private float jumpTime;
            /// <summary>
            /// Fixed at 0.3 and exposed read-only as MaxAirTime. It pairs with the writable
            /// JumpTime.
            /// </summary>
            private float maxAirTime;
            /// <summary>
            /// Gate for the running footstep cue. This class only sets it to true; it can be
            /// cleared only through the JustPlayedRunningSound setter.
            /// </summary>
            private bool justPlayedRunningSound;

            // Graphics for cat
            private Texture2D imageSprite;
            /// <summary>
            /// Texture that Draw swaps in whenever hasCat is true. imageSprite is swapped back
            /// whenever hasCat is false.
            /// </summary>
            private Texture2D hasCatSprite;

            //Collision
            private int xTile;
            /// <summary>
            /// xTile and yTile hold the tile column and row of the sprite centre. They are
            /// refreshed in UpdatePosition from the position before vel is added. The ceiling and
            /// floor snaps read yTile, so it always lags one update behind.
            /// </summary>
            private int yTile;
            /// <summary>
            /// Bottom sample: the tile a quarter of a frame below the centre. Alongside it are the
            /// fractional column offset and the pixel row offset inside that tile, all recomputed
            /// in calculateBounds.
            /// </summary>
            private int xBottomTile;
            private int yBottomTile;
            private float xPosBottomTile;
            private float yPosBottomTile;

            /// <summary>
            /// Tile rows and columns of the sprite box's edges and centre, filled by
            /// calculateBounds. Right and down subtract one pixel, so an edge lying exactly on a
            /// tile boundary still counts as being in the inner tile.
            /// </summary>
            private int downY;
            private int upY;
            private int centerY;
            private int leftX;
            private int rightX;
            private int centerX;

            /// <summary>
            /// Map.TileType values sampled at the corners and midpoints of the box. A value of 1
            /// blocks in every direction. A value of 2 stops only downward movement, because only
            /// the floor test looks for 2.
            /// </summary>
            private int upLeft;
            private int upRight;
            private int upCenter;

            private int downLeft;
            private int downRight;
            private int downCenter;

            /// <summary>
            /// Middle-row side samples. Walls level with the middle row are caught even when the
            /// top and bottom side samples both miss them.
            /// </summary>
            private int centerLeft;
            private int centerRight;

            /// <summary>
            /// Tile types in the bottom sample row, read at its own column and at the left and
            /// right columns.
            /// </summary>
            private int bottomBottom;
            private int bottomRight;
            private int bottomLeft;

            private int xMajor;
            private int yMajor;

            private Vector2 center;

            //Powers
            private List<PowerType> curPowers;
            /// <summary>
            /// Effects placed on this player through UsePower calls made by other players. Update
            /// ticks each one and removes it once IsFinished; DrawEffects draws them.
            /// </summary>
            private List<Power> powerEffects;
            /// <summary>
            /// Index into curPowers of the highlighted power. The wrap and clamp steps in
            /// UpdatePosition keep it inside the list while the list has items. AddPower resets it
            /// to 0 when the list is empty.
            /// </summary>
            private int selectedPower;
            private bool isAdditiveBlending;
            /// <summary>
            /// isReversedControls turns on random toggling. currentlyReversedControls is the live
            /// flag that swaps which walking state each direction selects.
            /// </summary>
            private bool isReversedControls;
            private bool currentlyReversedControls;
            /// <summary>
            /// A CYCLE timer of length 1.0. Each finished cycle gives one chance to flip
            /// currentlyReversedControls while isReversedControls is set.
            /// </summary>
            private Timer reversedControlsTimer;

            //Cat
            private bool hasCat;

            //Race
            private int racePosition;
            /// <summary>
            /// Once set, other players' collision loops skip this player, so a finished racer no
            /// longer blocks anyone.
            /// </summary>
            private bool hasFinishedRace;
            /// <summary>
            /// Starts at -1 and keeps that value until a time is written through FinishTime.
            /// </summary>
            private float finishTime;

            //Cant Pickup Timing
            private Timer cantPickupTimer;
            #endregion

            /// <summary>
            /// Builds the sprite from imagePlayer and keeps imageCat for Draw to swap in; maxSpeed,
            /// columns, rows and framesPerSecond go straight to the Sprite. The start tile is the
            /// last PlayerStart in map.GameObjectList whose PlayerNo equals playerNumber, or tile
            /// (0, 0) if none matches. Input is disabled until CanMove is set.
            /// </summary>
            public Player( int playerNumber, List<Player> players, Map map, TileSet tileSet, Texture2D imagePlayer, Texture2D imageCat, float maxSpeed, int columns, int rows, int framesPerSecond )
            {
                imageSprite = imagePlayer;
                hasCatSprite = imageCat;

                this.playerNumber = playerNumber;
                this.players = players;
                this.map = map;
                this.tileSet = tileSet;

                // Created at Vector2.Zero, then moved to the start tile once the map has been
                // searched.
                sprite = new Sprite( imagePlayer, Vector2.Zero, maxSpeed, columns, rows, framesPerSecond );

                //Values to be used to find starting position
                int startX = 0;
                int startY = 0;

                //Find starting position of the player
                foreach ( GameObject g in map.GameObjectList )
                {
                    // Later matches overwrite earlier ones, so if one player number has several
                    // starts, the last one in the list wins.
                    if ( g is PlayerStart && (g as PlayerStart).PlayerNo == playerNumber)
                    {
                        // The stored tile is converted to pixels below: x lands on the tile centre
                        // and y sits 0.001 of a tile above the row's top edge. With 16-pixel
                        // tiles, scale 2 and start tile (3, 5), the sprite starts at x = 3.5 × 32
                        // = 112 and y = 4.999 × 32 ≈ 159.97.
                        startX = g.XPos;
                        startY = g.YPos;
                    }
                }
                //Set position of sprite
                sprite.Position = new Vector2( ( startX + 0.5f ) * tileSet.TileWidth * RaceGame.scale, ( startY - 0.001f ) * tileSet.TileHeight * RaceGame.scale );

                // Every player starts in WalkRight. The left and right handling in UpdatePosition
                // only switches from the opposite walking state, so the walking states need a
                // valid starting one.
                state = WalkRight.GetInstance();
                scrolling = false;
                vel = Vector2.Zero;
                // Tuning values: 0.5 acceleration cap, 10 jump strength, 0.3 air time, and 10 for
                // both speed clamps. The cat speed value is set to 3.
                maxAcceleration = 0.5f;
                runningSpeed = 0;
                jumpStrength = 10.0f;
                isJumping = false;
                jumpReleased = false;
                jumpTime = 0;
                maxAirTime = 0.3f;
                maxVerticalSpeed = 10.0f;
                maxRunningSpeed = 10.0f;
                maxCatRunningSpeed = 3.0f;

                // Initial tile indices come from the start position. The ceiling and floor snaps
                // in the first UpdatePosition read yTile before it is refreshed.
                xTile = (int)Math.Floor( sprite.Position.X / ( tileSet.TileWidth * RaceGame.scale ) );
                yTile = (int)Math.Floor( sprite.Position.Y / ( tileSet.TileHeight * RaceGame.scale ) );

                canMove = false;

                curPowers = new List<PowerType>();
                powerEffects = new List<Power>();

                // Length 0.5 RUNANDSTOP timer, started by CantPickup. While it is active,
                // DrawDisplay blinks the power bar.
                cantPickupTimer = new Timer( 0.5f, false, TimerType.RUNANDSTOP );
                reversedControlsTimer = new Timer( 1.0f, true, TimerType.CYCLE );

                finishTime = -1;
            }

            #region Properties
            public int PlayerNumber
            {
                get { return playerNumber; }
            }

            public Sprite Sprite
            {
                get { return sprite; }
            }

            /// <summary>
            /// Null until UpdatePosition has run once.
            /// </summary>
            public GameTime GameTime
            {
                get { return gameTime; }
            }

            public TileSet TileSet
            {
                get { return tileSet; }
            }

            public bool Scrolling
            {
                get { return scrolling; }
                set { scrolling = value; }
            }

            /// <summary>
            /// Outside code flips this to start or stop input handling. Physics keeps running
            /// either way.
            /// </summary>
            public bool CanMove
            {
                get { return canMove; }
                set { canMove = value; }
            }

            public Map Map
            {
                get { return map; }
            }

            /// <summary>
            /// Writable, so states and powers can change velocity directly. UpdatePosition still
            /// adds gravity and clamps both axes to ±10 before any move.
            /// </summary>
            public Vector2 Vel
            {
                get { return vel; }
                set { vel = value; }
            }

            /// <summary>
            /// Read-only view of the value set from input before the walking state runs.
            /// </summary>
            public float RunningSpeed
            {
                get { return runningSpeed; }
            }

            public float MaxRunningSpeed
            {
                get { return maxRunningSpeed; }
            }

            /// <summary>
            /// Setting this false lets the next qualifying animation frame change play the "run"
            /// cue again.
            /// </summary>
            public bool JustPlayedRunningSound
            {
                get { return justPlayedRunningSound; }
                set { justPlayedRunningSound = value; }
            }

            public float JumpStrength
            {
                get { return jumpStrength; }
            }

            /// <summary>
            /// Writable so the Jump state can mark take-off. UpdatePosition overwrites it whenever
            /// it tests for a floor while falling.
            /// </summary>
            public bool IsJumping
            {
                get { return isJumping; }
                set { isJumping = value; }
            }

            public bool JumpReleased
            {
                get { return jumpReleased; }
                set { jumpReleased = value; }
            }

            /// <summary>
            /// Writable counter paired with MaxAirTime. This class only initialises it to 0.
            /// </summary>
            public float JumpTime
            {
                get { return jumpTime; }
                set { jumpTime = value; }
            }

            public float MaxAirTime
            {
                get { return maxAirTime; }
            }

            public int XMajor
            {
                get { return xMajor; }
                set { xMajor = value; }
            }

            public int YMajor
            {
                get { return yMajor; }
                set { yMajor = value; }
            }

            public Vector2 Center
            {
                get { return center; }
                set { center = value; }
            }

            public int XVisableArea
            {
                get { return xVisableArea; }
                set { xVisableArea = value; }
            }

            public int YVisableArea
            {
                get { return yVisableArea; }
                set { yVisableArea = value; }
            }

            /// <summary>
            /// Returns the list itself, so callers that add or remove items change the list that
            /// selectedPower indexes and DrawDisplay walks.
            /// </summary>
            public List<PowerType> CurPowers
            {
                get { return curPowers; }
            }

            /// <summary>
            /// Other players add effects through this getter during UsePower. The setter replaces
            /// the whole list that Update iterates.
            /// </summary>
            public List<Power> PowerEffects
            {
                get { return powerEffects; }
                set { powerEffects = value; }
            }

            public bool IsAdditiveBlending
            {
                get { return isAdditiveBlending; }
                set { isAdditiveBlending = value; }
            }

            /// <summary>
            /// Enabling this does not flip the controls at once. A flip happens only on a finished
            /// cycle of reversedControlsTimer that also passes the random check in UpdatePosition.
            /// </summary>
            public bool IsReversedControls
            {
                get { return isReversedControls; }
                set { isReversedControls = value; }
            }

            /// <summary>
            /// The live reversal flag, also set directly by the random toggle in UpdatePosition.
            /// </summary>
            public bool CurrentlyReversedControls
            {
                get { return currentlyReversedControls; }
                set { currentlyReversedControls = value; }
            }

            public Timer ReversedControlsTimer
            {
                get { return reversedControlsTimer; }
                set { reversedControlsTimer = value; }
            }

            /// <summary>
            /// Read on every update by UpdatePosition, which divides horizontal speed by 1.1, and
            /// by Draw, which picks the texture.
            /// </summary>
            public bool HasCat
            {
                get { return hasCat; }
                set { hasCat = value; }
            }

            /// <summary>
            /// Zero-based place, 0 for the leader. AddPower, UsePower and DrawDisplay only handle
            /// values 0 to 3.
            /// </summary>
            public int RacePosition
            {
                get { return racePosition; }
                set { racePosition = value; }
            }

            /// <summary>
            /// Other players read this in their collision loops to stop treating this racer as
            /// solid.
            /// </summary>
            public bool HasFinishedRace
            {
                get { return hasFinishedRace; }
                set { hasFinishedRace = value; }
            }

            public float FinishTime
            {
                get { return finishTime; }
                set { finishTime = value; }
            }
            #endregion

            /// <summary>
            /// Appends one PowerType picked from players.Count, this player's racePosition and a
            /// roll from VelriviaGame.Random(0, 100). Two-player races always give All. With three
            /// or four players the leader gets only All or Prev, while lower places can also get
            /// First and Next. Player counts other than 2 to 4, or positions with no matching case,
            /// add nothing.
            /// </summary>
            public void AddPower()
            {
            // When the bar is empty the highlight returns to slot 0, so the power about to be
            // added becomes the selected one.
            if ( curPowers.Count == 0 )
                selectedPower = 0;
                // One roll per call. The comparisons below use > and <=, so each cut point belongs
                // to the lower band.
                float powerRand = VelriviaGame.Random( 0, 100 );
                switch ( players.Count )
                {
                    case 2:
                        curPowers.Add( PowerType.All );
                        break;

                    // Three players: each place has its own cut points, checked from the top down.
                    case 3:
                        switch ( racePosition )
                        {
                            //FIRST
                            case 0:
                                // Leader of three: a roll above 90 gives All, anything else gives
                                // Prev. Prev aims at the racer behind.
                                if ( powerRand > 90 )
                                    curPowers.Add( PowerType.All );
                                else
                                    curPowers.Add( PowerType.Prev );
                                break;

                            //SECOND
                            case 1:
                                // Second of three: above 80 gives All, 50 to 80 gives First, 25 to
                                // 50 gives Prev, and 25 or below gives Next. For example, a roll
                                // of 60 fails the first test and passes the second, giving First.
                                if ( powerRand > 80 )
                                    curPowers.Add( PowerType.All );
                                else if ( powerRand <= 80 && powerRand > 50 )
                                    curPowers.Add( PowerType.First );
                                else if ( powerRand <= 50 && powerRand > 25 )
                                    curPowers.Add( PowerType.Prev );
                                else
                                    curPowers.Add( PowerType.Next );
                                break;

                            //THIRD
                            case 2:
                                // Last of three: above 66 gives All, 33 to 66 gives First, and the
                                // rest gives Next. Prev is never handed out here, since no racer
                                // is behind.
                                if ( powerRand > 66 )
                                    curPowers.Add( PowerType.All );
                                else if ( powerRand <= 66 && powerRand > 33 )
                                    curPowers.Add( PowerType.First );
                                else
                                    curPowers.Add( PowerType.Next );
                                break;
                        }
                        break;

                    // Four players: the same pattern as three players, with different cut points
                    // per place.
                    case 4:
                        switch ( racePosition )
                        {
                            //FIRST
                            case 0:
                                // Leader of four: above 90 gives All, otherwise Prev.
                                if ( powerRand > 90 )
                                    curPowers.Add( PowerType.All );
                                else
                                    curPowers.Add( PowerType.Prev );
                                break;

                            //SECOND
                            case 1:
                                // Second of four: above 85 gives All, 50 to 85 gives First, 20 to
                                // 50 gives Prev, and 20 or below gives Next.
                                if ( powerRand > 85 )
                                    curPowers.Add( PowerType.All );
                                else if ( powerRand <= 85 && powerRand > 50 )
                                    curPowers.Add( PowerType.First );
                                else if ( powerRand <= 50 && powerRand > 20 )
                                    curPowers.Add( PowerType.Prev );
                                else
                                    curPowers.Add( PowerType.Next );
                                break;

                            //THIRD
                            case 2:
                                // Third of four: above 75 gives All, 50 to 75 gives First, 40 to
                                // 50 gives Prev, and 40 or below gives Next. A roll of 45 gives
                                // Prev; a roll of 12 gives Next.
                                if ( powerRand > 75 )
                                    curPowers.Add( PowerType.All );
                                else if ( powerRand <= 75 && powerRand > 50 )
                                    curPowers.Add( PowerType.First );
                                else if ( powerRand <= 50 && powerRand > 40 )
                                    curPowers.Add( PowerType.Prev );
                                else
                                    curPowers.Add( PowerType.Next );
                                break;

                            //FOURTH
                            case 3:
                                // Last of four: above 66 gives All, 33 to 66 gives First,
                                // otherwise Next.
                                if ( powerRand > 66 )
                                    curPowers.Add( PowerType.All );
                                else if ( powerRand <= 66 && powerRand > 33 )
                                    curPowers.Add( PowerType.First );
                                else
                                    curPowers.Add( PowerType.Next );
                                break;
                        }
                        break;
                }
            }

            /// <summary>
            /// Starts the pickup-refused feedback: restarts cantPickupTimer from 0, marks it active
            /// and plays the "cantpickup" cue. Calls made while the timer is active do nothing, so
            /// repeated calls during one blink period play the sound once. UpdatePosition ticks the
            /// timer, and its state drives the blinking power bar in DrawDisplay.
            /// </summary>
            public void CantPickup()
            {
                if ( !cantPickupTimer.IsActive )
                {
                    cantPickupTimer.Time = 0;
                    cantPickupTimer.IsActive = true;
                    Cue reject = VelriviaGame.SoundBank.GetCue( "cantpickup" );
                    reject.Play();
                }
            }

            /// <summary>
            /// Applies a held power by adding Power objects to other players' PowerEffects. One
            /// roll picks a band: below 10, 10 to 22, 22 to 42, 42 to 67, or 67 and up. Within a
            /// band, the effect class depends on players.Count and the thrower's own racePosition,
            /// not the target's. type picks the target: All hits every other racer, First the
            /// leader, Next the racer one place ahead, Prev the racer one place behind. A target
            /// that resolves to this player gets nothing.
            /// </summary>
            public void UsePower( PowerType type )
            {
                // A single roll covers the whole call, so with All every opponent receives the
                // same effect class.
                float powerRand = VelriviaGame.Random( 0, 100 );
                // blended starts false. While it is false, the else branches build each effect
                // with true as its second constructor argument.
                bool blended = false;

                // All: loops over the list, and each other player gets a separate effect instance
                // from the same band and table.
                if ( type == PowerType.All )
                {
                    #region Throw at all
                    // Below 10. Two players: a leading thrower gives ReverseControlPower, a
                    // second-place thrower AdditiveBlendPower. Three players: places 0 and 1 give
                    // ReverseControlPower, place 2 AdditiveBlendPower. Four players: places 0 and
                    // 1 give ReverseControlPower, place 2 FogPower, place 3 AdditiveBlendPower.
                    // First, Next and Prev use this same table for this band.
                    if ( powerRand < 10 )
                    {
                        // The thrower is skipped by player number, so it never receives its own
                        // effect.
                        foreach ( Player p in players )
                        {
                            if ( p.PlayerNumber != playerNumber )
                            {
                                // Player counts other than 2, 3 or 4 reach default and add
                                // nothing. A racePosition with no case for the current count also
                                // adds nothing.
                                switch ( players.Count )
                                {
                                    case 2:
                                        // racePosition here is the thrower's place, read once per
                                        // target. Every opponent in one call therefore gets the
                                        // same class.
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;
                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 3:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 4:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;

                                            case 3:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    else if ( powerRand >= 10 && powerRand < 22 )
                    {
                        // From 10 up to 22. Two players: place 0 gives SpotlightPower, place 1
                        // FogPower. Three players: SpotlightPower, AdditiveBlendPower and FogPower
                        // for places 0, 1 and 2. Four players: places 0 and 1 give SpotlightPower,
                        // place 2 AdditiveBlendPower, place 3 FogPower. The same table is reused
                        // by First, Next and Prev.
                        foreach ( Player p in players )
                        {
                            if ( p.PlayerNumber != playerNumber )
                            {
                                switch ( players.Count )
                                {
                                    case 2:
                                        // For example, with two players and a roll of 15, a
                                        // trailing thrower gives the leader a FogPower.
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;
                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 3:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 4:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;

                                            case 3:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    else if ( powerRand >= 22 && powerRand < 42 )
                    {
                        // From 22 up to 42, every player count and place gives CatPower. This is
                        // the one band where the thrower's place does not change the effect.
                        foreach ( Player p in players )
                        {
                            if ( p.PlayerNumber != playerNumber )
                            {
                                switch ( players.Count )
                                {
                                    case 2:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;
                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 3:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 4:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;

                                            case 3:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new CatPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new CatPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    else if ( powerRand >= 42 && powerRand < 67 )
                    {
                        // From 42 up to 67. Two players: place 0 gives FogPower, place 1
                        // SpotlightPower. Three players: FogPower for place 0 and SpotlightPower
                        // for places 1 and 2. Four players: FogPower, AdditiveBlendPower,
                        // ReverseControlPower and SpotlightPower for places 0 to 3. First, Next
                        // and Prev follow the same table.
                        foreach ( Player p in players )
                        {
                            if ( p.PlayerNumber != playerNumber )
                            {
                                switch ( players.Count )
                                {
                                    case 2:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;
                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 3:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 4:
                                        // A four-player example: a roll of 50 by the racer in
                                        // place 2 puts a ReverseControlPower on each of the other
                                        // three.
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;

                                            case 3:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    else if ( powerRand >= 67 )
                    {
                        // 67 and above. Two players: place 0 gives AdditiveBlendPower, place 1
                        // ReverseControlPower. Three players: AdditiveBlendPower, FogPower and
                        // ReverseControlPower for places 0, 1 and 2. Four players:
                        // AdditiveBlendPower, FogPower, SpotlightPower and ReverseControlPower for
                        // places 0 to 3. First, Next and Prev reuse it.
                        foreach ( Player p in players )
                        {
                            if ( p.PlayerNumber != playerNumber )
                            {
                                switch ( players.Count )
                                {
                                    case 2:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;
                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 3:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 4:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;

                                            case 3:
                                                if ( p.PlayerNumber == playerNumber )
                                                    continue;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    // Finds the list index of the racer whose RacePosition is 0; if several share
                    // it, the last match wins. The starting value is this player's number used as
                    // a list index. When no leader is found, the target becomes
                    // players[playerNumber], and the self check below then returns early as long
                    // as list positions follow player numbers.
                    int firstPlaceIndex = playerNumber;
                    for ( int i = 0; i < players.Count; ++i )
                    {
                        if ( players[i].RacePosition == 0 )
                        {
                            firstPlaceIndex = i;
                        }
                    }

                    // First: one target, the leader, using the same five bands and tables as All.
                    // If this player is the leader, the self check returns and nothing is added.
                    // UpdatePosition still removes the power from curPowers after this call.
                    if ( type == PowerType.First )
                    {
                        #region Throw at First
                        // Below 10. For example, the last of three players rolling 7 gives the
                        // leader one AdditiveBlendPower.
                        if ( powerRand < 10 )
                        {
                            Player p = players[firstPlaceIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                // Player counts outside 2 to 4 return without adding anything,
                                // here and in each default below.
                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 10 && powerRand < 22 )
                        {
                            // From 10 up to 22. For example, the second of four rolling 12 gives
                            // the leader a SpotlightPower.
                            Player p = players[firstPlaceIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 22 && powerRand < 42 )
                        {
                            // From 22 up to 42, the leader always gets CatPower, whatever the
                            // player count or the thrower's place.
                            Player p = players[firstPlaceIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 42 && powerRand < 67 )
                        {
                            // From 42 up to 67. For example, the fourth of four rolling 60 gives
                            // the leader a SpotlightPower, and the third of four gives a
                            // ReverseControlPower.
                            Player p = players[firstPlaceIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 67 )
                        {
                            // 67 and above. For example, the second of three rolling 90 gives the
                            // leader a FogPower.
                            Player p = players[firstPlaceIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                               p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        #endregion
                    }

                    // The racer one place ahead has a RacePosition one lower. For the leader that
                    // is -1, which no racer has, so the playerNumber fallback applies. All three
                    // index scans run whatever type is, but each throw block is guarded by its own
                    // type test, so at most one block adds effects.
                    int nextIndex = playerNumber;
                    for ( int i = 0; i < players.Count; ++i )
                    {
                        if ( players[i].RacePosition == racePosition - 1 )
                        {
                            nextIndex = i;
                        }
                    }

                    // Next: one target, the racer directly ahead, with the same bands and tables
                    // as All. The effect still follows the thrower's place; for example, with four
                    // players the thrower in place 3 hits the racer in place 2.
                    if ( type == PowerType.Next )
                    {
                        #region Throw at Next
                        // Below 10. For example, the third of four rolling 3 gives the
                        // second-place racer a FogPower.
                        if ( powerRand < 10 )
                        {
                            Player p = players[nextIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 10 && powerRand < 22 )
                        {
                            // From 10 up to 22. For example, the second of two rolling 20 gives
                            // the leader a FogPower.
                            Player p = players[nextIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 22 && powerRand < 42 )
                        {
                            // From 22 up to 42, the racer ahead always gets CatPower.
                            Player p = players[nextIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }

                        }
                        else if ( powerRand >= 42 && powerRand < 67 )
                        {
                            // From 42 up to 67. For example, the second of four rolling 55 gives
                            // the leader an AdditiveBlendPower.
                            Player p = players[nextIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) ); ;
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }

                        }
                        else if ( powerRand >= 67 )
                        {
                            // 67 and above. For example, the fourth of four rolling 80 gives the
                            // third-place racer a ReverseControlPower.
                            Player p = players[nextIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                           p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        #endregion
                    }
                    // The racer one place behind has a RacePosition one higher. For last place no
                    // racer matches, so the fallback index is used and the self check returns.
                    int prevIndex = playerNumber;
                    for ( int i = 0; i < players.Count; ++i )
                    {
                        if ( players[i].RacePosition == racePosition + 1 )
                        {
                            prevIndex = i;
                        }
                    }

                    // Prev: one target, the racer directly behind, again using the All tables
                    // keyed by the thrower's place. For example, a leader of three throws at the
                    // racer in place 1.
                    if ( type == PowerType.Prev )
                    {
                        #region Throw at Prev
                        // Below 10. For example, the leader of four rolling 5 gives the racer in
                        // place 1 a ReverseControlPower.
                        if ( powerRand < 10 )
                        {
                            Player p = players[prevIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 10 && powerRand < 22 )
                        {
                            // From 10 up to 22. For example, the second of three rolling 18 gives
                            // the third-place racer an AdditiveBlendPower.
                            Player p = players[prevIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }
                        }
                        else if ( powerRand >= 22 && powerRand < 42)
                        {
                            // From 22 up to 42, the racer behind always gets CatPower.
                            Player p = players[prevIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new CatPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new CatPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }

                        }
                        else if ( powerRand >= 42 && powerRand < 67)
                        {
                            // From 42 up to 67. For example, the leader of two rolling 50 gives
                            // the trailing racer a FogPower.
                            Player p = players[prevIndex];
                            if ( p.PlayerNumber == playerNumber )
                                return;
                            switch ( players.Count )
                            {
                                case 2:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;
                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 3:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                case 4:
                                    switch ( racePosition )
                                    {
                                        case 0:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new FogPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new FogPower( p, true ) );
                                            break;

                                        case 1:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                            break;

                                        case 2:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                            break;

                                        case 3:
                                            if ( p.PlayerNumber == playerNumber )
                                                return;
                                            if ( blended )
                                            {
                                                p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                blended = true;
                                            }
                                            else
                                                p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                            break;
                                    }
                                    break;

                                default:
                                    return;
                            }

                        }
                        else if ( powerRand >= 67 )
                        {
                            // 67 and above. For example, the third of four rolling 70 gives the
                            // last-place racer a SpotlightPower.
                            Player p = players[prevIndex];
                            // Here the switch sits inside a PlayerNumber test instead of after an
                            // early return. The outcome is the same: nothing is added when the
                            // target is this player.
                            if ( p.PlayerNumber != playerNumber )
                            {
                                switch ( players.Count )
                                {
                                    case 2:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;
                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 3:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    case 4:
                                        switch ( racePosition )
                                        {
                                            case 0:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new AdditiveBlendPower( p, true ) );
                                                break;

                                            case 1:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new FogPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new FogPower( p, true ) );
                                                break;

                                            case 2:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new SpotlightPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new SpotlightPower( p, true ) );
                                                break;

                                            case 3:
                                                if ( p.PlayerNumber == playerNumber )
                                                    return;
                                                if ( blended )
                                                {
                                                    p.PowerEffects.Add( new ReverseControlPower( p, false ) );
                                                    blended = true;
                                                }
                                                else
                                                    p.PowerEffects.Add( new ReverseControlPower( p, true ) );
                                                break;
                                        }
                                        break;

                                    default:
                                        return;
                                }
                            }
                        }
                        #endregion
                    }

                }
            }

            /// <summary>
            /// Runs one frame of movement: reversal toggling, input, gravity and speed caps, tile
            /// collision on X and then Y, player-to-player blocking, the cat slowdown, the move and
            /// scroll, object contacts, the footstep cue and the pickup timer. Velocity is resolved
            /// fully against tiles and players before sprite.Position changes. A final
            /// calculateBounds at the new position keeps the object checks on current tile samples.
            /// </summary>
            public void UpdatePosition( GameTime gameTime )
            {
                // Stored first, so the states, powers and objects called later in this update can
                // read the current frame's GameTime.
                this.gameTime = gameTime;

                reversedControlsTimer.Update( gameTime );
                // With reversal enabled, each finished timer cycle flips the live flag when the
                // roll is above 50. Reversed and normal controls therefore swap only at cycle
                // boundaries, and not at every one.
                if ( isReversedControls && reversedControlsTimer.JustFinishedCycle && VelriviaGame.Random( 0, 100 ) > 50 )
                {
                    if ( currentlyReversedControls )
                        currentlyReversedControls = false;
                    else
                        currentlyReversedControls = true;
                }

                // Player numbers 0 to 3 read pads One to Four; any other number falls back to pad
                // One. The previous pad state is kept so the power buttons react to a press only,
                // not to a hold.
                GamePadState gp;
                GamePadState preGp;
                switch ( playerNumber )
                {
                    case 0:
                        gp = VelriviaGame.GetGamePadState( PlayerIndex.One );
                        preGp = VelriviaGame.GetPreviousGamePadState( PlayerIndex.One );
                        break;
                    case 1:
                        gp = VelriviaGame.GetGamePadState( PlayerIndex.Two );
                        preGp = VelriviaGame.GetPreviousGamePadState( PlayerIndex.Two );
                        break;
                    case 2:
                        gp = VelriviaGame.GetGamePadState( PlayerIndex.Three );
                        preGp = VelriviaGame.GetPreviousGamePadState( PlayerIndex.Three );
                        break;
                    case 3:
                        gp = VelriviaGame.GetGamePadState( PlayerIndex.Four );
                        preGp = VelriviaGame.GetPreviousGamePadState( PlayerIndex.Four );
                        break;
                    default:
                        gp = VelriviaGame.GetGamePadState( PlayerIndex.One );
                        preGp = VelriviaGame.GetPreviousGamePadState( PlayerIndex.One );
                        break;
                }

                // The whole input block is skipped while canMove is false. Gravity, collisions and
                // the move below still run.
                if ( canMove )
                {
                    //Walk/move both left and right as well as managing the deceleration according to friction
                    if ( gp.ThumbSticks.Left.X < 0 || gp.DPad.Left == ButtonState.Pressed || VelriviaGame.KeyPressed( Keys.Left ) )
                    {
                        //Set running speed
                        if ( gp.ThumbSticks.Left.X < 0 )
                            runningSpeed = VelriviaGame.Map( gp.ThumbSticks.Left.X, 0, -1, 0, maxAcceleration );
                        else
                            runningSpeed = maxAcceleration;

                        //If not currently walking left, change to walk left state
                        if ( !currentlyReversedControls )
                        {
                            // Stick deflection is remapped from the 0..-1 range onto
                            // 0..maxAcceleration, per the arguments given to VelriviaGame.Map, so
                            // a half tilt of -0.5 asks for 0.25; the d-pad or arrow key gives the
                            // full 0.5. Without reversal a right-walking state becomes WalkLeft.
                            // With reversal WalkLeft becomes WalkRight, so the player walks
                            // against the input.
                            if ( state.GetState() == "WalkRight" )
                                ChangeState( WalkLeft.GetInstance() );
                        }
                        else if ( state.GetState() == "WalkLeft" )
                        {
                            ChangeState( WalkRight.GetInstance() );
                        }
                        // The walking state receives this player and applies runningSpeed. It runs
                        // only while a direction is held, so releasing the direction leaves only
                        // friction acting.
                        state.UpdatePosition( this );
                    }
                    else if ( gp.ThumbSticks.Left.X > 0 || gp.DPad.Right == ButtonState.Pressed || VelriviaGame.KeyPressed( Keys.Right ) )
                    {
                        //Set running speed
                        if ( gp.ThumbSticks.Left.X > 0 )
                            runningSpeed = VelriviaGame.Map( gp.ThumbSticks.Left.X, 0, 1, 0, maxAcceleration );
                        else
                            runningSpeed = maxAcceleration;

                        //If not currently walking right, change to walk right state 
                        if ( !currentlyReversedControls )
                        {
                            // The arrow keys are read without regard to player number, so the
                            // keyboard steers every player whose canMove is set. Right mirrors
                            // left: the stick maps from 0..1, and reversal turns WalkRight into
                            // WalkLeft.
                            if ( state.GetState() == "WalkLeft" )
                                ChangeState( WalkRight.GetInstance() );
                        }
                        else if ( state.GetState() == "WalkRight" )
                        {
                            ChangeState( WalkLeft.GetInstance() );
                        }

                        state.UpdatePosition( this );
                    }
                    else
                    {
                        // With no direction held, horizontal speed decays by 10 % per update: 10
                        // becomes 9, then 8.1, and so on.
                        vel.X *= 0.9f;
                    }
                    // The cut-off ends the geometric decay. From the 10.0 cap it takes 51 updates
                    // to drop below 0.05 and snap to 0. It runs while a direction is held too,
                    // clearing any horizontal speed under 0.05.
                    if ( Math.Abs( vel.X ) < 0.05f )
                    {
                        vel.X = 0;
                    }

                    //Jump
                    if ( VelriviaGame.KeyPressed( Keys.Z ) || gp.Buttons.A == ButtonState.Pressed )
                    {
                        // Jump input is a held test, so the Jump state's UpdatePosition runs on
                        // every update the button is down, not just on the first. The walking
                        // state is saved and restored around it, so facing is kept and Jump never
                        // remains the current state.
                        IState tempState = state;
                        ChangeState( Jump.GetInstance() );
                        state.UpdatePosition( this );
                        state = tempState;
                    }

                    //Select Power Left
                    if ( VelriviaGame.KeyJustPressed( Keys.A ) || gp.Buttons.X == ButtonState.Pressed && preGp.Buttons.X == ButtonState.Released )
                    {
                        // The test reads as key A just pressed, or pad X down now and up before,
                        // because && binds tighter than ||; either way, holding scrolls only once.
                        // Stepping left from slot 0 wraps to the last slot.
                        selectedPower--;
                        if ( selectedPower < 0 )
                            selectedPower = curPowers.Count - 1;

                        Cue power = VelriviaGame.SoundBank.GetCue( "ground" );
                        power.Play();
                    }

                    //Select Power Right
                    if ( VelriviaGame.KeyJustPressed( Keys.S ) || gp.Buttons.Y == ButtonState.Pressed && preGp.Buttons.Y == ButtonState.Released )
                    {
                        // Same edge test with S or pad Y. Stepping right past the last slot wraps
                        // to 0; with three powers, slot 2 goes to 0.
                        selectedPower++;
                        if ( selectedPower >= curPowers.Count )
                            selectedPower = 0;

                        Cue power = VelriviaGame.SoundBank.GetCue( "ground" );
                        power.Play();
                    }

                    //Use Power
                    if ( VelriviaGame.KeyJustPressed( Keys.X ) || gp.Buttons.B == ButtonState.Pressed && preGp.Buttons.B == ButtonState.Released )
                    {
                        // With nothing held the press is ignored. The selected power is thrown,
                        // then removed even if UsePower added nothing, and the highlight is pulled
                        // back into range. For example, holding [All, Next] with slot 1 selected:
                        // Next is used, the list shrinks to one item and the slot becomes 0.
                        if ( curPowers.Count > 0 )
                        {
                            UsePower( curPowers[selectedPower] );
                            curPowers.RemoveAt( selectedPower );
                            if ( selectedPower >= curPowers.Count )
                                selectedPower -= 1;
                            if ( selectedPower < 0 )
                                selectedPower = 0;
                        }
                    }
                }

                //Add gravity to drop player down
                vel += new Vector2( 0, gravity );

                //Clamp all the velocities to the max horizontal and vertical speeds
                vel = new Vector2( MathHelper.Clamp( vel.X, -maxRunningSpeed, maxRunningSpeed ),
                                    MathHelper.Clamp( vel.Y, -maxVerticalSpeed, maxVerticalSpeed ) );

                //Do X-axis Collision
                calculateBounds( sprite.Position.X + vel.X, sprite.Position.Y );
                // Gravity and the ±10 clamps have already been applied, and calculateBounds has
                // sampled tiles with the box shifted by vel.X only, so this test ignores vertical
                // motion. Moving left into a type-1 tile at any of the three left samples snaps
                // the box flush against that column and stops horizontal speed.
                if ( vel.X < 0 )
                {
                    if ( downLeft == 1 || upLeft == 1 || centerLeft == 1 )
                    {
                        // The centre is placed half a frame right of the blocking column's right
                        // edge. With 32-pixel tiles, leftX 3 and a 32-pixel frame, x = 4 × 32 + 16
                        // = 144, putting the left edge at 128, the right edge of column 3.
                        sprite.Position = new Vector2( ( leftX + 1 ) * ( tileSet.TileWidth * RaceGame.scale ) + sprite.Animation.FrameWidth * RaceGame.scale / 2, sprite.Position.Y );
                        vel.X = 0;
                    }
                }
                if ( vel.X > 0 )
                {
                    if ( downRight == 1 || upRight == 1 || centerRight == 1 )
                    {
                        // Mirror of the left case. With rightX 5 and the same sizes, x = 5 × 32 −
                        // 16 = 144, so the right edge sits at 160, the left edge of column 5.
                        sprite.Position = new Vector2( rightX * ( tileSet.TileWidth * RaceGame.scale ) - sprite.Animation.FrameWidth * RaceGame.scale / 2, sprite.Position.Y );
                        vel.X = 0;
                    }
                }

                //Do Y-axis Collision
                calculateBounds( sprite.Position.X, sprite.Position.Y + vel.Y );
                // This pass samples at the X already corrected above, plus vel.Y, so a diagonal
                // move is resolved one axis at a time and a corner tile cannot stop both axes at
                // once.
                if ( vel.Y < 0 )
                {
                    if ( upLeft == 1 || upRight == 1 || upCenter == 1 )
                    {
                        vel.Y = 0;
                        jumpReleased = true;
                        // The centre is placed using yTile, the centre row stored in the previous
                        // update, rather than the sampled upY. The "ceiling" cue plays on every
                        // head bump while rising.
                        sprite.Position = new Vector2( sprite.Position.X, ( yTile + 1 ) * ( tileSet.TileHeight * RaceGame.scale ) - sprite.Animation.FrameHeight * RaceGame.scale / 2 );
                        Cue jump = VelriviaGame.SoundBank.GetCue( "ceiling" );
                        jump.Play();
                    }
                }

                // Landing accepts tile type 2 as well as 1. Type 2 tiles therefore hold a falling
                // player up, but the side and ceiling tests let the player pass through them.
                if ( vel.Y > 0 )
                {
                    if ( downLeft == 2 || downRight == 2 || downCenter == 2 )
                    {
                        sprite.Position = new Vector2( sprite.Position.X, yTile * ( tileSet.TileHeight * RaceGame.scale ) + sprite.Animation.FrameHeight * RaceGame.scale / 2 - 1 );
                        // vel.Y is set to 1 rather than 0. The next update starts at 1.5 after
                        // gravity, the downward probe runs again, and isJumping stays false while
                        // standing.
                        vel.Y = 1;
                        isJumping = false;
                    }
                    else if ( downLeft == 1 || downRight == 1 || downCenter == 1 )
                    {
                        // Same snap for solid tiles: the sprite is placed from row yTile with the
                        // one-pixel offset that matches downY's minus one.
                        sprite.Position = new Vector2( sprite.Position.X, yTile * ( tileSet.TileHeight * RaceGame.scale ) + sprite.Animation.FrameHeight * RaceGame.scale / 2 - 1 );
                        vel.Y = 1;
                        isJumping = false;
                    }
                    else
                    {
                        // Falling with no floor under any bottom sample counts as airborne. The
                        // footstep cue is held back until the player lands.
                        isJumping = true;
                    }
                }

                #region Do Player Object Collision

                // Players block each other with box tests on the predicted move. The other
                // player's position is read as it stands now, so the outcome depends on whether
                // that player has already updated this frame.
                foreach ( Player p in players )
                {
                    if ( p.PlayerNumber != playerNumber && !p.hasFinishedRace )
                    {
                        // Boxes are built from the sprite centre, with frame size times scale, and
                        // the int casts truncate fractions toward zero.
                        Rectangle otherPlayer = new Rectangle( (int)( p.Sprite.Position.X - p.Sprite.Animation.FrameWidth * RaceGame.scale * 0.5f ),
                                                               (int)( p.Sprite.Position.Y - p.Sprite.Animation.FrameHeight * RaceGame.scale * 0.5f ),
                                                               (int)( p.Sprite.Animation.FrameWidth * RaceGame.scale ),
                                                               (int)( p.Sprite.Animation.FrameHeight * RaceGame.scale ) );

                        // This player's box moved by vel.Y only, for the vertical test.
                        Rectangle tempY = new Rectangle( (int)( sprite.Position.X - sprite.Animation.FrameWidth * RaceGame.scale * 0.5f ),
                                                       (int)( sprite.Position.Y + vel.Y - sprite.Animation.FrameHeight * RaceGame.scale * 0.5f ),
                                                       (int)( sprite.Animation.FrameWidth * RaceGame.scale ),
                                                       (int)( sprite.Animation.FrameHeight * RaceGame.scale ) );

                        // An overlap along the predicted Y move cancels vertical speed. Rising
                        // into someone sets jumpReleased; falling onto someone counts as landing,
                        // so players can stand on each other.
                        if ( tempY.Intersects( otherPlayer ) )
                        {
                            if ( vel.Y < 0 )
                            {
                                vel.Y = 0;
                                jumpReleased = true;
                            }

                            if ( vel.Y > 0 )
                            {
                                vel.Y = 0;
                                isJumping = false;
                            }
                        }

                        // This player's box moved by vel.X only. vel.Y may already have been
                        // zeroed by the test above.
                        Rectangle tempX = new Rectangle( (int)( sprite.Position.X + vel.X - sprite.Animation.FrameWidth * RaceGame.scale * 0.5f ),
                                                       (int)( sprite.Position.Y - sprite.Animation.FrameHeight * RaceGame.scale * 0.5f ),
                                                       (int)( sprite.Animation.FrameWidth * RaceGame.scale ),
                                                       (int)( sprite.Animation.FrameHeight * RaceGame.scale ) );

                        // Only horizontal speed is cancelled; unlike the tile tests, no snap is
                        // made, and the move is simply not taken.
                        if ( tempX.Intersects( otherPlayer ) && vel.X != 0 )
                        {
                            vel.X = 0;
                        }
                    }
                }
                #endregion

                // Carrying the cat divides horizontal speed by 1.1 after all collision tests, so
                // 10 becomes about 9.09 for this move. Because vel.X carries into the next update
                // before being re-clamped, the cut compounds over time.
                if ( hasCat )
                    vel.X /= 1.1f;
                
                //After everything update the game positions
                xTile = (int)Math.Floor( ( sprite.Position.X ) / ( tileSet.TileWidth * RaceGame.scale ) );
                // Tile indices are taken from the position after any collision snaps but before
                // this update's move, so the next update's ceiling and floor snaps use this row.
                yTile = (int)Math.Floor( ( sprite.Position.Y ) / ( tileSet.TileHeight * RaceGame.scale ) );

                // The only place the resolved velocity moves the sprite. ScrollScreen then
                // receives this player at its new position.
                sprite.Position += vel;
                map.ScrollScreen( this );
                // Resampling at the final position keeps the row and column fields current for the
                // object checks that follow.
                calculateBounds( sprite.Position.X, sprite.Position.Y );

                foreach ( GameObject g in map.GameObjectList )
                {
                    // Every map object is tested against the tiles the box now spans, whether or
                    // not it is near.
                    CheckObjectCollision( g );

                    // A Switch's BlockObject is also tested while the switch is showing with a
                    // positive PressedOnTime, or hidden with a positive PressedOffTime. Otherwise
                    // only the switch itself is tested.
                    if ( g is Switch && ( g as Switch).IsShowing && (g as Switch).PressedOnTime > 0 )
                    {
                        CheckObjectCollision( (g as Switch).BlockObject );
                    }
                    else if ( g is Switch && !(g as Switch).IsShowing && (g as Switch).PressedOffTime > 0 )
                    {
                        CheckObjectCollision( (g as Switch).BlockObject );
                    }
                }

                // The footstep cue plays on an animation frame change while the player is grounded
                // and moving faster than 0.001. The flag then blocks it until something clears
                // JustPlayedRunningSound.
                if ( sprite.Animation.FrameJustChanged && !isJumping && Math.Abs( vel.X ) > 0.001f && !justPlayedRunningSound)
                {
                    Cue run = VelriviaGame.SoundBank.GetCue( "run" );
                    run.Play();
                    justPlayedRunningSound = true;
                }

                // Ticked last, after the object checks, so a CantPickup triggered by an object
                // during this update is passed to the timer in the same update.
                cantPickupTimer.Update( gameTime );
            }

            /// <summary>
            /// Converts a candidate centre (x, y) into tile indices for the sprite box and reads
            /// eleven Map.TileType samples into fields instead of returning them. Callers test the
            /// fields straight after each call, and each call overwrites the last: UpdatePosition
            /// calls it for the X test, the Y test and the final position.
            /// </summary>
            private void calculateBounds( float x, float y )
            {
                // The bottom sample sits a quarter of a frame below the centre. Its x offset is
                // kept as a fraction of a tile, and its y offset as a whole pixel count inside the
                // tile row.
                xBottomTile = (int)Math.Floor( ( x ) / ( tileSet.TileWidth * RaceGame.scale ) );
                yBottomTile = (int)Math.Floor( ( y + sprite.Animation.FrameHeight / 4 * RaceGame.scale ) / ( tileSet.TileHeight * RaceGame.scale ) );
                xPosBottomTile = ( ( x ) / ( tileSet.TileWidth * RaceGame.scale ) - xBottomTile );
                yPosBottomTile = (int)Math.Floor( ( ( y ) / ( tileSet.TileHeight * RaceGame.scale ) - yBottomTile ) * ( tileSet.TileHeight * RaceGame.scale ) );

                // With 32-pixel tiles, a 32-pixel frame and y = 200: downY = floor(215 / 32) = 6
                // and upY = floor(184 / 32) = 5. At y = 208 the bottom edge lies exactly on 224;
                // the minus one gives floor(223 / 32) = 6, so the row below is not sampled.
                downY = (int)Math.Floor( ( y + sprite.Animation.FrameHeight / 2 * RaceGame.scale - 1 ) / ( tileSet.TileHeight * RaceGame.scale ) );
                upY = (int)Math.Floor( ( y - sprite.Animation.FrameHeight / 2 * RaceGame.scale ) / ( tileSet.TileHeight * RaceGame.scale ) );
                // The columns work the same way. At x = 144 the right edge is exactly 160, and the
                // minus one keeps rightX at floor(159 / 32) = 4 instead of 5, while leftX =
                // floor(128 / 32) = 4.
                leftX = (int)Math.Floor( ( x - sprite.Animation.FrameWidth / 2 * RaceGame.scale ) / ( tileSet.TileWidth * RaceGame.scale ) );
                rightX = (int)Math.Floor( ( x + sprite.Animation.FrameWidth / 2 * RaceGame.scale - 1 ) / ( tileSet.TileWidth * RaceGame.scale ) );
                centerX = (int)Math.Floor( ( x ) / ( tileSet.TileWidth * RaceGame.scale ) );
                centerY = (int)Math.Floor( ( y ) / ( tileSet.TileHeight * RaceGame.scale ) );

                // TileType is indexed row first, then column. The row and column values above are
                // passed straight in with no range checks.
                upLeft = map.TileType[upY, leftX];
                upRight = map.TileType[upY, rightX];
                upCenter = map.TileType[upY, centerX];

                downLeft = map.TileType[downY, leftX];
                downRight = map.TileType[downY, rightX];
                downCenter = map.TileType[downY, centerX];

                centerLeft = map.TileType[centerY, leftX];
                centerRight = map.TileType[centerY, rightX];

                bottomBottom = map.TileType[yBottomTile, xBottomTile];
                bottomLeft = map.TileType[yBottomTile, leftX];
                bottomRight = map.TileType[yBottomTile, rightX];
            }

            /// <summary>
            /// A tile-level contact test: an object counts as touched when its tile row equals one
            /// of the three sampled rows and its column one of the three sampled columns. Any
            /// object inside the tiles the box spans fires, even without pixel overlap. Objects
            /// already gotten are skipped; otherwise RunOverObject runs on every update the player
            /// stays in range. It reads the fields from the last calculateBounds call.
            /// </summary>
            public void CheckObjectCollision( GameObject obj )
            {
                if ( !obj.IsGotten )
                {
                    if ( downY == obj.YPos || centerY == obj.YPos || upY == obj.YPos )
                    {
                        if ( rightX == obj.XPos || centerX == obj.XPos || leftX == obj.XPos )
                        {
                            obj.RunOverObject( this );
                        }
                    }
                }
            }

            /// <summary>
            /// Replaces the state reference only. Nothing runs on entry; callers decide when to
            /// call the new state's UpdatePosition.
            /// </summary>
            public void ChangeState( IState state )
            {
                this.state = state;
            }

            /// <summary>
            /// Draws effects in two passes: every effect that is not a SpotlightPower first, then
            /// the SpotlightPower effects, so spotlight draw calls are issued after all others in
            /// the same batch.
            /// </summary>
            public void DrawEffects( SpriteBatch spriteBatch )
            {
                foreach ( Power p in powerEffects )
                {
                    if ( !(p is SpotlightPower) )
                       p.Draw( spriteBatch );
                }

                foreach ( Power p in powerEffects )
                {
                    if ( p is SpotlightPower )
                        p.Draw( spriteBatch );
                }
            }

            /// <summary>
            /// Draws this player's overlay: held power icons with the selector, the race place text
            /// and a colored border. The power icons blink while cantPickupTimer is active.
            /// Textures are fetched by name on every call.
            /// </summary>
            public void DrawDisplay( SpriteBatch spriteBatch )
            {
                // draws the selection sprite
                Texture2D selection = VelriviaGame.GetTexture( "selector" );

                // draws the power
                if ( !cantPickupTimer.IsActive || cantPickupTimer.Time % (cantPickupTimer.Length / 3) > cantPickupTimer.Length / 6 )
                {
                    // This block sits inside the blink test. When the timer is idle the bar always
                    // draws; while it runs, the bar draws only in the later half of each third of
                    // its length. With length 0.5 each third is about 0.167: at Time 0.10 the
                    // remainder 0.10 exceeds 0.083, so the bar shows, and at 0.05 it is hidden,
                    // giving three flashes.
                    if ( curPowers.Count > 0 )
                    {
                        // Icons are centred and spaced by their own scaled width, starting one
                        // width in. With 16-pixel icons at scale 2, slot 0 sits at x 32 and slot 1
                        // at x 64, all at y 32.
                        for ( int i=0; i<curPowers.Count; i++ )
                        {
                            switch ( curPowers[i] )
                            {
                                case PowerType.All:
                                    Texture2D allPower = VelriviaGame.GetTexture( "all" );
                                    spriteBatch.Draw( allPower, new Vector2( allPower.Width * RaceGame.scale + allPower.Width *RaceGame.scale * i, allPower.Height * RaceGame.scale ), null, Color.White, 0f, new Vector2( allPower.Width / 2, allPower.Height / 2 ), RaceGame.scale, SpriteEffects.None, 0f );
                                    break;

                                case PowerType.First:
                                    Texture2D firstPower = VelriviaGame.GetTexture( "first" );
                                    spriteBatch.Draw( firstPower, new Vector2( firstPower.Width * RaceGame.scale + firstPower.Width * RaceGame.scale * i, firstPower.Height * RaceGame.scale ), null, Color.White, 0f, new Vector2( firstPower.Width / 2, firstPower.Height / 2 ), RaceGame.scale, SpriteEffects.None, 0f );
                                    break;

                                case PowerType.Next:
                                    Texture2D nextPower = VelriviaGame.GetTexture( "next" );
                                    spriteBatch.Draw( nextPower, new Vector2( nextPower.Width * RaceGame.scale + nextPower.Width * RaceGame.scale * i, nextPower.Height * RaceGame.scale ), null, Color.White, 0f, new Vector2( nextPower.Width / 2, nextPower.Height / 2 ), RaceGame.scale, SpriteEffects.None, 0f );
                                    break;

                                case PowerType.Prev:
                                    Texture2D prevPower = VelriviaGame.GetTexture( "prev" );
                                    spriteBatch.Draw( prevPower, new Vector2( prevPower.Width * RaceGame.scale + prevPower.Width * RaceGame.scale * i, prevPower.Height * RaceGame.scale ), null, Color.White, 0f, new Vector2( prevPower.Width / 2, prevPower.Height / 2 ), RaceGame.scale, SpriteEffects.None, 0f );
                                    break;

                                // Any other type draws nothing and leaves a gap. The selector
                                // after the loop is spaced by the selector texture's own width, so
                                // it lines up with the icons only when the widths match.
                                default:
                                    break;
                            }
                        }

                        // draws the selection sprite
                        spriteBatch.Draw( selection, new Vector2( selection.Width * RaceGame.scale + selection.Width * RaceGame.scale * selectedPower, selection.Height * RaceGame.scale ), null, Color.White, 0f, new Vector2( selection.Width / 2, selection.Height / 2 ), RaceGame.scale, SpriteEffects.None, 0f );
                    }
                }

                // Place text is racePosition + 1 with a suffix, drawn at selector-width x and half
                // the screen height minus one selector height. Places beyond 3 draw no text.
                switch ( racePosition )
                {
                    //FIRST
                    case 0:
                        spriteBatch.DrawString( RaceGame.GameFonts[1], Convert.ToString( racePosition + 1 ) + "st", new Vector2( selection.Width * RaceGame.scale, VelriviaGame.Height * 0.5f - selection.Height * RaceGame.scale ), Color.White, 0f, Vector2.Zero, RaceGame.fontScaledown * 2.0f, SpriteEffects.None, 0f );
                        break;

                    //SECOND
                    case 1:
                        spriteBatch.DrawString( RaceGame.GameFonts[1], Convert.ToString( racePosition + 1 ) + "ND", new Vector2( selection.Width * RaceGame.scale, VelriviaGame.Height * 0.5f - selection.Height * RaceGame.scale ), Color.White, 0f, Vector2.Zero, RaceGame.fontScaledown * 2.0f, SpriteEffects.None, 0f );
                        break;

                    //THIRD
                    case 2:
                        spriteBatch.DrawString( RaceGame.GameFonts[1], Convert.ToString( racePosition + 1 ) + "RD", new Vector2( selection.Width * RaceGame.scale, VelriviaGame.Height * 0.5f - selection.Height * RaceGame.scale ), Color.White, 0f, Vector2.Zero, RaceGame.fontScaledown * 2.0f, SpriteEffects.None, 0f );
                        break;

                    //FORTH
                    case 3:
                        spriteBatch.DrawString( RaceGame.GameFonts[1], Convert.ToString( racePosition + 1 ) + "TH", new Vector2( selection.Width * RaceGame.scale, VelriviaGame.Height * 0.5f - selection.Height * RaceGame.scale ), Color.White, 0f, Vector2.Zero, RaceGame.fontScaledown * 2.0f, SpriteEffects.None, 0f );
                        break;
                }


                // Border color by player number: red, blue, green or orange for 0 to 3. Any other
                // number gets white.
                Color c = Color.White;
                switch ( playerNumber )
                {
                    case 0:
                        c = Color.Red;
                        break;

                    case 1:
                        c = Color.Blue;
                        break;

                    case 2:
                        c = Color.Green;
                        break;

                    case 3:
                        c = Color.Orange;
                        break;
                }
                // The one-pixel texture is scaled into 4-pixel bars: along the top, at half
                // height, down the left side and at half width. Together they outline the area
                // from the origin to half the screen in each direction, and the full-length bars
                // run past it.
                spriteBatch.Draw( onepixel, new Vector2( 0, 0 ), null, c, 0f,  Vector2.Zero, new Vector2( VelriviaGame.Width, 4 ), SpriteEffects.None, 0 );
                spriteBatch.Draw( onepixel, new Vector2( 0, VelriviaGame.Height / 2 - 4 ), null, c, 0f,  Vector2.Zero, new Vector2( VelriviaGame.Width, 4 ), SpriteEffects.None, 0 );
                spriteBatch.Draw( onepixel, new Vector2( 0, 0 ), null, c, 0f,  Vector2.Zero, new Vector2( 4, VelriviaGame.Height ), SpriteEffects.None, 0 );
                spriteBatch.Draw( onepixel, new Vector2( VelriviaGame.Width / 2 - 4, 0 ), null, c, 0f,  Vector2.Zero, new Vector2( 4, VelriviaGame.Height ), SpriteEffects.None, 0 );
            }

            /// <summary>
            /// Moves the player first, then ticks each effect with this player. Effects therefore
            /// see the position and velocity from this update.
            /// </summary>
            public void Update( GameTime gameTime )
            {
                UpdatePosition( gameTime );

                // The index steps back after a removal so the next effect is not skipped. With [A,
                // B, C] and A finished at i = 0, it is removed, i becomes -1, and the loop's ++i
                // checks B at 0.
                for ( int i = 0; i < powerEffects.Count; ++i )
                {
                    powerEffects[i].Update( gameTime, this );
                    if ( powerEffects[i].IsFinished )
                    {
                        powerEffects.RemoveAt( i );
                        --i;
                    }
                }
            }

            /// <summary>
            /// The texture is chosen on every draw from hasCat, so gaining or losing the cat shows
            /// on the next frame without extra bookkeeping.
            /// </summary>
            public void Draw( SpriteBatch spriteBatch )
            {
                if ( hasCat )
                    sprite.ImageSprite = hasCatSprite;
                else
                    sprite.ImageSprite = imageSprite;
                sprite.Draw( spriteBatch );
            }
        }
    }
}
