/*
 * Shows the title screen: animated background lines drawn additively, the title image centred over
 * them and, after a wait, a prompt to press a button. Once the wait timer is no longer active, any
 * face button or Start on any of four pads, or the Z key, starts a three-second fade-out and plays
 * a select sound. When that fade-out finishes, the game state changes to the menus.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace RaceGame.Title
{
    public class TitleScreen
    {
        private LineControl lineControl;
        private GraphicsDevice device;

        /// <summary>
        /// Gates input and the prompt: neither responds until this timer stops being active.
        /// </summary>
        private Game.Timer canContinueTimer;
        private Graphics.Effects.ScreenFade fadeIn;
        private Graphics.Effects.ScreenFade fadeOut;

        private Texture2D titleTex;

        public TitleScreen(GraphicsDevice device)
        {
            this.device = device;

            lineControl = new LineControl();

            // The first showing waits four seconds before accepting input; Reset shortens this to
            // one second.
            canContinueTimer = new Game.Timer(4.0f);
            fadeIn = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEIN, 1.0f);
            fadeOut = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEOUT, 3.0f);
            // RUNANDCONTINUE is set only here; the fade-out rebuilt in Reset keeps whatever type
            // ScreenFade gives it.
            fadeOut.FadeTimer.Type = Game.TimerType.RUNANDCONTINUE;
            fadeOut.FadeTimer.IsActive = false;

            titleTex = VELRIVIA.VelriviaGame.GetTexture("title");
        }

        /// <summary>
        /// Rebuilds the wait timer and both fades, while the lines and the title texture are kept.
        /// </summary>
        public void Reset()
        {
            canContinueTimer = new Game.Timer(1.0f);
            fadeIn = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEIN, 1.0f);
            fadeOut = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEOUT, 3.0f);
            fadeOut.FadeTimer.IsActive = false;
        }

        #region Update & Draw

        public void Update(GameTime gameTime)
        {
            lineControl.Update(gameTime);

            // Timers advance before input is checked, so a press can be read on the same frame the
            // wait ends.
            canContinueTimer.Update(gameTime);

            fadeIn.Update(gameTime);
            fadeOut.Update(gameTime);

            if (!canContinueTimer.IsActive)
            {
                PressAnyButtonToContinue();
            }

            // A press leads to the state change only after the full fade-out has run.
            if (fadeOut.FadeTimer.JustFinishedCycle)
            {
                RaceGame.ChangeGameState(GameState.MENUS);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The lines use additive blending on black, so overlapping lines brighten; the title,
            // prompt and fades then use a second, alpha-blended batch on top.
            device.Clear(new Color(0, 0, 0));

            #region Graphcis begin / end

            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
            device.SamplerStates[0].MinFilter = TextureFilter.Point;
            device.SamplerStates[0].MagFilter = TextureFilter.Point;

            // Background Lines
            lineControl.Draw(spriteBatch);

            spriteBatch.End();

            // Overlay Text
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
            device.SamplerStates[0].MinFilter = TextureFilter.Point;
            device.SamplerStates[0].MagFilter = TextureFilter.Point;

            spriteBatch.Draw(titleTex, new Vector2(VELRIVIA.VelriviaGame.Width / 2, VELRIVIA.VelriviaGame.Height / 2), null, Color.White, 0.0f,
                new Vector2(titleTex.Width / 2, titleTex.Height / 2), RaceGame.scale * 1.5f, SpriteEffects.None, 0.0f);


            // The prompt disappears again once the fade-out starts.
            if (!canContinueTimer.IsActive && !fadeOut.FadeTimer.IsActive)
            {
                // Placed a sixth of the width from the left and a ninth of the height above the
                // bottom, so at 1280 by 720 it sits at about (213, 640).
                spriteBatch.DrawString(RaceGame.GameFonts[0], "Press Any Button To Continue", new Vector2(VELRIVIA.VelriviaGame.Width / 6,
                VELRIVIA.VelriviaGame.Height - (VELRIVIA.VelriviaGame.Height / 9)), Color.Black,
                    0.0f, Vector2.Zero, RaceGame.fontScaledown, SpriteEffects.None, 0.0f);
            }

            if (fadeIn.FadeTimer.IsActive)
            {
                fadeIn.Draw(spriteBatch);
            }

            if (fadeOut.FadeTimer.IsActive)
            {
                fadeOut.Draw(spriteBatch);
            }

            spriteBatch.End();

            #endregion
        }

        /// <summary>
        /// Polls pads one to four on every call. The IsActive check means only the first press
        /// starts the fade and plays the cue, and later presses during the fade do nothing. Pad
        /// buttons count while held, but Z counts only on the frame it is first pressed.
        /// </summary>
        public void PressAnyButtonToContinue()
        {
            for (int i = 0; i < 4; i++)
            {
                GamePadState padState;
                switch (i)
                {
                    case 0: padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.One); break;
                    case 1: padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.Two); break;
                    case 2: padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.Three); break;
                    case 3: padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.Four); break;
                    default: padState = VELRIVIA.VelriviaGame.GetGamePadState(PlayerIndex.One); break;
                }

                if (padState.Buttons.A == ButtonState.Pressed || padState.Buttons.B == ButtonState.Pressed ||
                    padState.Buttons.X == ButtonState.Pressed || padState.Buttons.Y == ButtonState.Pressed ||
                    padState.Buttons.Start == ButtonState.Pressed || VELRIVIA.VelriviaGame.KeyJustPressed(Keys.Z))
                {
                    if (!fadeOut.FadeTimer.IsActive)
                    {
                        fadeOut.FadeTimer.IsActive = true;
                        Cue menuselect = VELRIVIA.VelriviaGame.SoundBank.GetCue("menuselect");
                        menuselect.Play();
                    }
                }
            }
        }

        #endregion
    }
}
