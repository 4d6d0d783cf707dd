/*
 * Serves as a Game base class. A subclass fills texturesToLoad, fontsToLoad and effectsToLoad
 * before LoadContent runs, then uses PostLoadInit for setup that needs the loaded assets.
 * Initialize chooses a full-screen mode and records the viewport size. base.Initialize then leads
 * to LoadContent, which builds the SpriteBatch, the resolve texture and the asset dictionaries.
 * Each Update moves the current input states into the previous-state fields before polling again.
 * Comparing the two gives the static just-pressed and just-released queries.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace VELRIVIA{
/// <summary>
/// Base game that picks a screen mode, loads named content, and tracks input for the current and
/// previous frame. The static accessors read a single instance, so a VelriviaGame must be
/// constructed before any of them is used.
/// </summary>
public class VelriviaGame : Game{
   /// <summary>
   /// Assigned in the constructor, so if several games are constructed, the last one is the one all
   /// static members read.
   /// </summary>
   private static VelriviaGame instance;
   public static int someInt;
   #region Fields
    #region Informational Variables            
        /// <summary>
        /// Zero until Initialize copies the viewport size. SetStereoPan divides by Width / 2, so it
        /// needs Initialize to have run.
        /// </summary>
        protected int width;
        protected int height;
        #endregion

        #region Drawing Variables
        protected GraphicsDevice device;
        protected SpriteBatch spriteBatch;
        /// <summary>
        /// Created in LoadContent at the viewport size. It can be replaced through the static
        /// ResolveTexture setter.
        /// </summary>
        protected ResolveTexture2D resolveTexture;
        #endregion

        #region Texture Variables
        /// <summary>
        /// Keyed by the bare names from the matching array, not the full content path. Each
        /// dictionary stays null when its array is null.
        /// </summary>
        protected Dictionary<string, Texture2D> textureDictionary;
        /// <summary>
        /// Must be set before LoadContent runs. Entries are names relative to texturePath.
        /// </summary>
        protected string[] texturesToLoad;
        #endregion

        #region Font Variables
        protected Dictionary<string, SpriteFont> fontDictionary;
        protected string[] fontsToLoad;
        #endregion

        #region Effect Variables
        protected Dictionary<string, Effect> effectDictionary;
        protected string[] effectsToLoad;
        #endregion

        #region Audio Variables
        protected AudioEngine audioEngine;
        protected SoundBank soundBank;
        protected WaveBank waveBank;
        #endregion

        #region Input Variables
        /// <summary>
        /// Each prev field holds the state polled in the previous Update, and the other field holds
        /// this frame's.
        /// </summary>
        private MouseState prevMouseState, mouseState;
        private KeyboardState prevKeyboardState, keyboardState;
        private GamePadState prevGamePadState1, gamePadState1;
        private GamePadState prevGamePadState2, gamePadState2;
        private GamePadState prevGamePadState3, gamePadState3;
        private GamePadState prevGamePadState4, gamePadState4;
        #endregion

        /// <summary>
        /// Shared by the static Random helper through the instance.
        /// </summary>
        protected Random random = new Random();
        #endregion

        #region Path Variables

        /// <summary>
        /// Prepended to each name from the load arrays. Example: "car" is loaded as
        /// "Content/Textures/car".
        /// </summary>
        protected string texturePath = "Content/Textures/";
        protected string fontPath = "Content/Fonts/";
        protected string effectPath = "Content/Effects/";

        #endregion

        protected GraphicsDeviceManager graphics;
        #region Constructor
            public VelriviaGame()
            {
                // Creating the GraphicsDeviceManager here ties it to this game before Initialize
                // needs a graphics device.
                graphics = new GraphicsDeviceManager(this);
                instance = this;
            }
        #endregion

        #region Initialize
            protected override void Initialize()
            {
                // Tries full-screen modes from largest to smallest. With the full-screen flag, a
                // size only succeeds when the adapter lists that exact width and height. Exit is
                // requested when none of the four sizes is listed.
                if (!InitGraphicsMode(1280, 720, true))
                    if (!InitGraphicsMode(1024, 768, true))
                        if (!InitGraphicsMode(800, 600, true))
                            if (!InitGraphicsMode(640, 480, true))
                                Exit();

                // Read after the mode is applied, so width and height match the real back buffer.
                // base.Initialize comes last because it starts LoadContent, which depends on
                // device, width and height.
                device = graphics.GraphicsDevice;
                width = device.Viewport.Width;
                height = device.Viewport.Height;
                base.Initialize();
            }
        #endregion

        #region LoadContent and PostLoadInit
            protected override void LoadContent()
            {
                spriteBatch = new SpriteBatch(device);
              // Matches the viewport size, with a single mip level in Color format.
              resolveTexture = new ResolveTexture2D(device, width, height, 1, SurfaceFormat.Color);
                if (texturesToLoad != null)
                {
                    textureDictionary = new Dictionary<string, Texture2D>();
                    for (int i = 0; i < texturesToLoad.Length; i++)
                    {
                        string tempString = texturesToLoad[i];
                        Texture2D tempTexture = Content.Load<Texture2D>(texturePath + tempString);
                        // Dictionary.Add throws on a repeated name, so each array must hold
                        // distinct names. A missing asset makes Content.Load throw.
                        textureDictionary.Add(tempString, tempTexture);
                    }
                }

                if (fontsToLoad != null)
                {
                    fontDictionary = new Dictionary<string, SpriteFont>();
                    for (int i = 0; i < fontsToLoad.Length; i++)
                    {
                        string tempString = fontsToLoad[i];
                        SpriteFont tempFont = Content.Load<SpriteFont>(fontPath + tempString);
                        fontDictionary.Add(tempString, tempFont);
                    }
                }

                if (effectsToLoad != null)
                {
                    effectDictionary = new Dictionary<string, Effect>();
                    for (int i = 0; i < effectsToLoad.Length; i++)
                    {
                        string tempString = effectsToLoad[i];
                        Effect tempEffect = Content.Load<Effect>(effectPath + tempString);
                        effectDictionary.Add(tempString, tempEffect);
                    }
                }

                // Runs only after all three dictionaries are filled, so overrides can call
                // GetTexture, GetFont and GetEffect.
                PostLoadInit();
            }

            protected virtual void PostLoadInit()
            { }
        #endregion

        #region UnloadContent
            protected override void UnloadContent()
            {
            }
        #endregion

        #region Update
            protected override void Update(GameTime gameTime)
            {
                // Anything run inside base.Update that reads the static input queries still sees
                // the states polled during the previous Update.
                base.Update(gameTime);

                // The previous state is saved before the new poll. Reversing the two lines would
                // make both fields equal, and KeyJustPressed and KeyJustReleased would never
                // return true.
                prevMouseState = mouseState;
                mouseState = Mouse.GetState();
                prevKeyboardState = keyboardState;
                keyboardState = Keyboard.GetState();

                prevGamePadState1 = gamePadState1;
                gamePadState1 = GamePad.GetState(PlayerIndex.One);
                prevGamePadState2 = gamePadState2;
                gamePadState2 = GamePad.GetState(PlayerIndex.Two);
                prevGamePadState3 = gamePadState3;
                gamePadState3 = GamePad.GetState(PlayerIndex.Three);
                prevGamePadState4 = gamePadState4;
                gamePadState4 = GamePad.GetState(PlayerIndex.Four);
            }
        #endregion

        #region Utility Functions
            /// <summary>
            /// NextDouble returns values in [0, 1), so the result lies in [low, high). Example: low
            /// 2, high 5 and NextDouble 0.5 give 3.5.
            /// </summary>
            public static float Random(float low, float high)    
            {
                return (float)instance.random.NextDouble() * (high - low) + low;
            }
            
            /// <summary>
            /// Maps screenX to a pan from -1 at the left edge to 1 at the right edge. Example:
            /// Width 1280 and screenX 960 give (960 - 640) / 640 = 0.5. The emitter sits at that x
            /// and at depthZ, and the listener is a default listener.
            /// </summary>
            public static void SetStereoPan(Cue cue, float screenX, float depthZ)
            {
                AudioListener listener = new AudioListener();
                AudioEmitter emitter = new AudioEmitter();

                float panPosition = (screenX - Width / 2) / (Width / 2);

                emitter.Position = new Vector3(panPosition, 0, depthZ);

                cue.Apply3D(listener, emitter);
            }

            /// <summary>
            /// Uses a fixed depth of -1 for the emitter.
            /// </summary>
            public static void SetStereoPan(Cue cue, float screenX)
            {
                SetStereoPan(cue, screenX, -1.0f);
            }
       #endregion

        #region Accessors

            public static SoundBank SoundBank
            {
                get
                {
                    return instance.soundBank;
                }
            }

            public static int Width
            {
                get
                {
                    return instance.width;
                }
            }

            public static int Height
            {
                get
                {
                    return instance.height;
                }
            }

            public static SpriteBatch SpriteBatch
            {
                get
                {
                    return instance.spriteBatch;
                }
            }

            /// <summary>
            /// The setter replaces the instance's texture for every later reader of this property.
            /// </summary>
            public static ResolveTexture2D ResolveTexture
            {
                get
                {
                    return instance.resolveTexture;
                }
                set
                {
                    instance.resolveTexture = value;
                }
            }

            public static VelriviaGame Instance
            {
                get
                {
                    return instance;
                }
            }

        #endregion

        #region Input Accessors
            /// <summary>
            /// Any index outside One to Four falls back to player one's state. GetGamePadState does
            /// the same.
            /// </summary>
            public static GamePadState GetPreviousGamePadState(PlayerIndex index)
            {
                switch (index)
                {
                    case PlayerIndex.One:
                        return instance.prevGamePadState1;
                    case PlayerIndex.Two:
                        return instance.prevGamePadState2;
                    case PlayerIndex.Three:
                        return instance.prevGamePadState3;
                    case PlayerIndex.Four:
                        return instance.prevGamePadState4;
                    default:
                        return instance.prevGamePadState1;
                }
            }

            public static GamePadState GetGamePadState(PlayerIndex index)
            {
                switch (index)
                {
                    case PlayerIndex.One:
                        return instance.gamePadState1;
                    case PlayerIndex.Two:
                        return instance.gamePadState2;
                    case PlayerIndex.Three:
                        return instance.gamePadState3;
                    case PlayerIndex.Four:
                        return instance.gamePadState4;
                    default:
                        return instance.gamePadState1;
                }
            }

            /// <summary>
            /// Returns null instead of throwing when no textures were loaded or the name is
            /// unknown. GetFont and GetEffect behave the same way.
            /// </summary>
            public static Texture2D GetTexture(string textureName)
            {
                if (instance.textureDictionary == null || !(instance.textureDictionary.ContainsKey(textureName)))
                    return null;
                else
                    return instance.textureDictionary[textureName];
            }

            public static SpriteFont GetFont(string fontName)
            {
                if (instance.fontDictionary == null || !(instance.fontDictionary.ContainsKey(fontName)))
                    return null;
                else
                    return instance.fontDictionary[fontName];
            }
            public static Effect GetEffect(string effectName)
            {
                if (instance.effectDictionary == null || !(instance.effectDictionary.ContainsKey(effectName)))
                    return null;
                else
                    return instance.effectDictionary[effectName];
            }

            /// <summary>
            /// True on every frame the key is held, not only the first one.
            /// </summary>
            public static bool KeyPressed(Keys key)
            {
                return instance.keyboardState.IsKeyDown(key);
            }
            /// <summary>
            /// True only on the first Update where the key is down after being up, so holding the
            /// key reports it once.
            /// </summary>
            public static bool KeyJustPressed(Keys key)
            {
                return (instance.prevKeyboardState.IsKeyUp(key) &&
                    (instance.keyboardState.IsKeyDown(key)));
            }

            public static bool KeyJustReleased(Keys key)
            {
                return (instance.prevKeyboardState.IsKeyDown(key) &&
                    instance.keyboardState.IsKeyUp(key));
            }

            
            /// <summary>
            /// Linear remap from one range to another, not clamped. Example: Map(5, 0, 10, 100,
            /// 200) gives 150, and a value of 20 gives 300. When istart equals istop, the float
            /// division gives infinity or NaN.
            /// </summary>
            public static float Map(float value, float istart, float istop,
                            float ostart, float ostop)
            {
                return ostart + (ostop - ostart) * ((value - istart) / (istop - istart));
            }
        #endregion

        #region InitGraphicsMode
            /// <summary>
            /// In windowed mode, any size no larger than the current desktop mode is accepted. In
            /// full screen, only an exact supported mode is accepted. Returns false without
            /// changing any settings when no mode fits.
            /// </summary>
            bool InitGraphicsMode(int iWidth, int iHeight, bool bFullScreen)
            {
                if (!bFullScreen)
                {
                    if ((iWidth <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width) &&
                        (iHeight <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height))
                    {
                        graphics.PreferredBackBufferWidth = iWidth;
                        graphics.PreferredBackBufferHeight = iHeight;
                        graphics.IsFullScreen = bFullScreen;
                        graphics.ApplyChanges();
                        return true;
                    }
                }
                else
                {
                    DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;
                    foreach (DisplayMode dM in modes)
                    {
                        if ((dM.Width == iWidth) && (dM.Height == iHeight))
                        {
                            graphics.PreferredBackBufferWidth = iWidth;
                            graphics.PreferredBackBufferHeight = iHeight;
                            graphics.IsFullScreen = bFullScreen;
                            graphics.ApplyChanges();
                            return true;
                        }
                    }
                }
                return false;
            }
        #endregion
    }
}
