/*
 * Turns one player's gamepad, or all four pads plus the keyboard, into menu actions for a cursor
 * over a MenuSet's items. Update rebuilds five per-frame flags from the current and previous pad
 * states and cancels opposite pairs. It then performs at most one outcome per frame: run the
 * item's DoAction, go back a menu, or move the cursor with wrap-around, each with a sound cue.
 * Draw places a cursor sprite on a 10 by 10 screen grid at the item's ScreenPos. Update should run
 * before Draw each frame, because Draw reads the pressed state that Update sets and clamps the
 * index Update uses.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

using VELRIVIA;
using RaceGame.Game;
using RaceGame.Graphics;
using RaceGame.Menu;

namespace RaceGame.Menu
{
    //Selects menu options
    public class Selector
    {
        /// <summary>
        /// Read-only outside the class. It changes only through left and right moves in Update and
        /// the clamp in Draw.
        /// </summary>
        public int CurSelected
        {
            get { return curSelected; }
        }

        /// <summary>
        /// Static, so every selector shares one tile set. It is built when the class is first used.
        /// </summary>
        private static TileSet selectorGraphics = new TileSet(VelriviaGame.GetTexture("selectors"), 5, 2);

        //Menus
        List<Selector> menuSelectors;
        /// <summary>
        /// A value of 0 to 3 reads only that pad. Any other value reads all four pads and the
        /// keyboard. Draw also adds it to the tile index, so each value shows a different cursor
        /// tile.
        /// </summary>
        int controllingPlayer;

        //Cur selected
        int curSelected;
        /// <summary>
        /// Update sets this and Draw reads it, so the pressed-looking cursor only reflects input if
        /// Update has already run for the frame.
        /// </summary>
        bool isDepressed;

        //Inputs
        bool yesAction, yesActionHeld, noAction, leftAction, rightAction;

        /// <summary>
        /// Keeps the list it was given and starts on the first menu item, index 0.
        /// </summary>
        public Selector(int controllingPlayer, List<Selector> menuSelectors)
        {
            this.controllingPlayer = controllingPlayer;
            this.menuSelectors = menuSelectors;
            this.curSelected = 0;
        }

        /// <summary>
        /// Reads input, resolves it into one action, and applies it to curMenu. Since curSelected
        /// is used as an index before Draw gets a chance to clamp it, it relies on the index
        /// fitting curMenu.
        /// </summary>
        public void Update(GameTime gameTime, MenuSet curMenu)
        {
            // Every flag is cleared first, so nothing from the previous frame carries over. Each
            // action comes only from comparing this frame's pad state with the previous one.
            isDepressed = false;

            yesAction = false;
            yesActionHeld = false;
            noAction = false;
            leftAction = false;
            rightAction = false;

            switch (controllingPlayer)
            {
                // The rules are the same for every pad. Yes fires on the frame A or Start comes
                // up, not when it goes down. Held is true while either button is down. No fires on
                // the frame B goes down. Left and right fire on a D-pad press edge or when the
                // stick crosses 0.25 on X.
                case 0:
                    {
                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.One);
                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.One);

                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed))
                        {
                            yesAction = true;
                        }
                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                        {
                            yesActionHeld = true;
                        }
                        if (gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released)
                        {
                            noAction = true;
                        }
                        // The stick counts only on the frame it crosses the threshold. For
                        // example, X at -0.2 then -0.3 fires left, but a following -0.5 does not,
                        // because the previous -0.3 is already past -0.25. The stick must come
                        // back above -0.25 before it can fire again.
                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f))
                        {
                            leftAction = true;
                        }
                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f))
                        {
                            rightAction = true;
                        }

                        break;
                    }
                // These cases repeat the player-one rules for pads two, three and four.
                case 1:
                    {
                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.Two);
                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.Two);

                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed))
                        {
                            yesAction = true;
                        }
                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                        {
                            yesActionHeld = true;
                        }
                        if (gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released)
                        {
                            noAction = true;
                        }
                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f))
                        {
                            leftAction = true;
                        }
                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f))
                        {
                            rightAction = true;
                        }

                        break;
                    }
                case 2:
                    {
                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.Three);
                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.Three);

                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed))
                        {
                            yesAction = true;
                        }
                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                        {
                            yesActionHeld = true;
                        }
                        if (gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released)
                        {
                            noAction = true;
                        }
                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f))
                        {
                            leftAction = true;
                        }
                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f))
                        {
                            rightAction = true;
                        }

                        break;
                    }
                case 3:
                    {
                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.Four);
                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.Four);

                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed))
                        {
                            yesAction = true;
                        }
                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                        {
                            yesActionHeld = true;
                        }
                        if (gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released)
                        {
                            noAction = true;
                        }
                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f))
                        {
                            leftAction = true;
                        }
                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f))
                        {
                            rightAction = true;
                        }

                        break;
                    }
                // The flags are ORed over all four pads, so any connected pad can drive this
                // selector. Inputs from different pads in the same frame meet in the cancel step
                // below.
                default:
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            switch (i)
                            {
                                // The keyboard is checked only in this branch, so each key is read
                                // once per Update and counts the same as pad one.
                                case (int)PlayerIndex.One:
                                    {
                                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.One);
                                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.One);

                                        // Z adds a yes without setting yesActionHeld, so a
                                        // keyboard confirm acts on the frame it is pressed and
                                        // never shows the pressed cursor.
                                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed) ||
                                            VelriviaGame.KeyJustPressed(Keys.Z))
                                        {
                                            yesAction = true;
                                        }
                                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                                        {
                                            yesActionHeld = true;
                                        }
                                        // X acts as back on its press edge, alongside B on pad
                                        // one.
                                        if ((gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released) ||
                                             VelriviaGame.KeyJustPressed(Keys.X))
                                        {
                                            noAction = true;
                                        }
                                        // The left and right arrow keys move the cursor on their
                                        // press edge, like the D-pad.
                                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f) ||
                                            VelriviaGame.KeyJustPressed(Keys.Left))
                                        {
                                            leftAction = true;
                                        }
                                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f) ||
                                            VelriviaGame.KeyJustPressed(Keys.Right))
                                        {
                                            rightAction = true;
                                        }

                                        break;
                                    }
                                case (int)PlayerIndex.Two:
                                    {
                                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.Two);
                                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.Two);

                                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed))
                                        {
                                            yesAction = true;
                                        }
                                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                                        {
                                            yesActionHeld = true;
                                        }
                                        if (gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released)
                                        {
                                            noAction = true;
                                        }
                                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f))
                                        {
                                            leftAction = true;
                                        }
                                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f))
                                        {
                                            rightAction = true;
                                        }

                                        break;
                                    }
                                case (int)PlayerIndex.Three:
                                    {
                                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.Three);
                                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.Three);

                                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed))
                                        {
                                            yesAction = true;
                                        }
                                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                                        {
                                            yesActionHeld = true;
                                        }
                                        if (gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released)
                                        {
                                            noAction = true;
                                        }
                                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f))
                                        {
                                            leftAction = true;
                                        }
                                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f))
                                        {
                                            rightAction = true;
                                        }

                                        break;
                                    }
                                case (int)PlayerIndex.Four:
                                    {
                                        GamePadState gamePad = VelriviaGame.GetGamePadState(PlayerIndex.Four);
                                        GamePadState gamePadPrev = VelriviaGame.GetPreviousGamePadState(PlayerIndex.Four);

                                        if ((gamePad.Buttons.A == ButtonState.Released && gamePadPrev.Buttons.A == ButtonState.Pressed) ||
                                           (gamePad.Buttons.Start == ButtonState.Released && gamePadPrev.Buttons.Start == ButtonState.Pressed))
                                        {
                                            yesAction = true;
                                        }
                                        if (gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                                        {
                                            yesActionHeld = true;
                                        }
                                        if (gamePad.Buttons.B == ButtonState.Pressed && gamePadPrev.Buttons.B == ButtonState.Released)
                                        {
                                            noAction = true;
                                        }
                                        if ((gamePad.DPad.Left == ButtonState.Pressed && gamePadPrev.DPad.Left == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X < -0.25f && gamePadPrev.ThumbSticks.Left.X >= -0.25f))
                                        {
                                            leftAction = true;
                                        }
                                        if ((gamePad.DPad.Right == ButtonState.Pressed && gamePadPrev.DPad.Right == ButtonState.Released) ||
                                           (gamePad.ThumbSticks.Left.X > 0.25f && gamePadPrev.ThumbSticks.Left.X <= 0.25f))
                                        {
                                            rightAction = true;
                                        }

                                        break;
                                    }
                            }
                        }

                        break;
                    }
            }

            //Conflicting inputs cancel each other out
            if (yesAction && noAction)
            {
                yesAction = false;
                noAction = false;
            }
            // Opposite moves in one frame, from any mix of pads, stick and keys, also cancel out.
            if (leftAction && rightAction)
            {
                leftAction = false;
                rightAction = false;
            }

            // The order of this chain sets the priority: confirm, then held, then back, then left,
            // then right, and only one of them runs. A confirm is skipped while A or Start is
            // still down. For example, releasing A while holding Start only keeps the cursor
            // pressed. Releasing the last of the two fires DoAction.
            if (yesAction && !yesActionHeld)
            {
                // The action runs on the item under the cursor before the select sound plays.
                curMenu.MenuItems[curSelected].DoAction();

                VelriviaGame.SoundBank.GetCue("menuselect").Play();
            }
            else if (yesActionHeld)
            {
                // While a confirm button is down, back and move inputs are ignored. Their press
                // edges are lost, because by the next frame the previous state already shows the
                // button as pressed.
                isDepressed = true;
            }
            else if (noAction)
            {
                // Goes back through the static menu controller, not through curMenu.
                RaceGame.Menu.GoBackMenu();

                VelriviaGame.SoundBank.GetCue("menuback").Play();
            }
            else if (leftAction)
            {
                curSelected--;

                if (curSelected < 0)
                {
                    // Wraps from the first item to the last. For example, with 4 items, 0 goes to
                    // -1 and becomes 3.
                    curSelected = curMenu.MenuItems.Count - 1;
                }

                VelriviaGame.SoundBank.GetCue("menumove").Play();
            }
            else if (rightAction)
            {
                curSelected++;

                // Wraps past the last item to the first. For example, with 4 items, 3 goes to 4,
                // which equals Count and becomes 0.
                if (curSelected == curMenu.MenuItems.Count)
                {
                    curSelected = 0;
                }

                VelriviaGame.SoundBank.GetCue("menumove").Play();
            }
        }

        /// <summary>
        /// Draws the cursor over the current item, choosing the pressed or normal tile from
        /// isDepressed.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, MenuSet curMenu)
        {
            // The index is kept across menus, so this pulls it down when the current menu is
            // shorter. For example, index 5 on a 3-item menu becomes 2.
            if (curSelected > curMenu.MenuItems.Count - 1)
            {
                curSelected = curMenu.MenuItems.Count - 1;
            }

            MenuItem menuItem = curMenu.MenuItems[curSelected];

            // ScreenPos packs a grid cell as tens digit for the row and units digit for the
            // column. For example, 37 gives y 3 and x 7, so the cursor goes at 7 tenths of the
            // width and 3 tenths of the height.
            int y = menuItem.ScreenPos / 10;
            int x = menuItem.ScreenPos % 10;

            // The pressed tile index is the normal index plus selectorGraphics.Columns. For
            // example, with controllingPlayer 1, the normal tile is 3 and the pressed tile is 3
            // plus Columns.
            if (isDepressed)
            {
                // The row position is pushed down by the scaled height of the menu title tiles.
                // The origin is half the tile size, so the scaled sprite is centred on the grid
                // point.
                spriteBatch.Draw(selectorGraphics.Texture,
                                 new Vector2(x * (VelriviaGame.Width / 10),
                                             y * (VelriviaGame.Height / 10) + MenuSet.MenuTitleSet.TileHeight * RaceGame.scale),
                                 selectorGraphics.Rectangle(2 + controllingPlayer + selectorGraphics.Columns),
                                 Color.White,
                                 0.0f,
                                 new Vector2(selectorGraphics.TileWidth/2, selectorGraphics.TileHeight/2),
                                 RaceGame.scale,
                                 SpriteEffects.None,
                                 0.0f);
            }
            else
            {
                // The normal tile index is 2 plus controllingPlayer. For example, it is 2 for
                // player 0 and 5 for player 3.
                spriteBatch.Draw(selectorGraphics.Texture,
                                 new Vector2(x * (VelriviaGame.Width / 10),
                                             y * (VelriviaGame.Height / 10) + MenuSet.MenuTitleSet.TileHeight * RaceGame.scale),
                                 selectorGraphics.Rectangle(2 + controllingPlayer),
                                 Color.White,
                                 0.0f,
                                 new Vector2(selectorGraphics.TileWidth / 2, selectorGraphics.TileHeight / 2),
                                 RaceGame.scale,
                                 SpriteEffects.None,
                                 0.0f);
            }
        }
    }
}
