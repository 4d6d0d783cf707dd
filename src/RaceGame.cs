using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using PostProcessing;
using RaceGame.Game;
using RaceGame.Menu;
using RaceGame.Title;

namespace RaceGame
{
    /// <summary>
    /// The game: loads the content, holds the one instance of each part and runs the part that
    /// the current GameState names.
    /// </summary>
    public class RaceGame : VELRIVIA.VelriviaGame
    {
        /// <summary>
        /// The art is 16-pixel tiles and frames drawn at twice their size.
        /// </summary>
        public static float scale = 2.0f;
        public static float fontScaledown = 0.5f;
        /// <summary>
        /// [0] is the text font, [1] the large font for places.
        /// </summary>
        public static SpriteFont[] GameFonts;
        /// <summary>
        /// The options menu's choice, an index into BloomSettings.PresetSettings.
        /// </summary>
        public static int HappinessOption;

        public static RaceControl RaceControl { get; private set; }
        public static Race Race { get; private set; }
        public static MenuControl Menu { get; private set; }
        public static EndOfRace EndOfRace { get; private set; }

        private GameState gameState;
        private TitleScreen titleScreen;
        private PostProcessEffect blur;

        public RaceGame()
        {
            texturesToLoad = new string[] { "all", "back1", "back2", "back3", "back4", "back5", "back6",
                "bigcakesfinal", "boyblue", "boybluebw", "boygreen", "boygreenbw", "boyorange", "boyorangebw",
                "boyred", "boyredbw", "caketown", "cloudtiles", "first", "go", "linesdark", "linesdarker",
                "linesdarkest", "lineslight", "linesmedium", "linesmediumdark", "linesmediumlight", "menutitles",
                "next", "onepixel", "prev", "selector", "selectors", "spotlight", "spritesheet", "title" };
            fontsToLoad = new string[] { "gamefont", "placefont" };
        }

        protected override void Initialize()
        {
            audioEngine = new AudioEngine("Content/Audio/RaceGame.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Audio/RaceGame.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Audio/RaceGame.xsb");

            base.Initialize();
        }

        /// <summary>
        /// The parts are made only now, since several of them load textures in static fields.
        /// </summary>
        protected override void PostLoadInit()
        {
            GameFonts = new SpriteFont[] { GetFont("gamefont"), GetFont("placefont") };

            RaceControl = new RaceControl();
            Race = new Race(graphics, device);
            Menu = new MenuControl("Content/menus.xml", device);
            EndOfRace = new EndOfRace(device);
            titleScreen = new TitleScreen(device);
            gameState = GameState.TITLE;
        }

        /// <summary>
        /// Entering TITLE resets the title screen. MENUS entered from the title starts again at the
        /// first menu, and from the results goes on where the menus were. RACE builds the blur from
        /// the happiness chosen so far; MenuControl starts the race itself.
        /// </summary>
        public static void ChangeGameState(GameState newState)
        {
            RaceGame game = (RaceGame)Instance;

            switch (newState)
            {
                case GameState.TITLE:
                    game.titleScreen.Reset();
                    break;
                case GameState.MENUS:
                    if (game.gameState == GameState.TITLE)
                        Menu.Reset();
                    else
                        Menu.Continue();
                    break;
                case GameState.RACE:
                    game.blur = new PostProcessEffect(game.Content, game.device);
                    game.blur.AddComponent(new GaussBlurComponent(game.Content, game.device));
                    game.blur.IsFinal = true;
                    game.blur.LoadContent();
                    break;
            }

            game.gameState = newState;
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            audioEngine.Update();

            switch (gameState)
            {
                case GameState.TITLE:
                    titleScreen.Update(gameTime);
                    break;
                case GameState.MENUS:
                    Menu.Update(gameTime);
                    break;
                case GameState.RACE:
                    Race.Update(gameTime);
                    break;
                case GameState.ENDOFRACE:
                    EndOfRace.Update(gameTime);
                    break;
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            switch (gameState)
            {
                case GameState.TITLE:
                    titleScreen.Draw(gameTime, spriteBatch);
                    break;
                case GameState.MENUS:
                    Menu.Draw(gameTime, spriteBatch);
                    break;
                case GameState.RACE:
                    Race.Draw(gameTime, spriteBatch);
                    // The race is blurred by the happiness preset.
                    device.ResolveBackBuffer(ResolveTexture);
                    blur.InputTexture = ResolveTexture;
                    blur.Draw(gameTime);
                    break;
                case GameState.ENDOFRACE:
                    EndOfRace.Draw(spriteBatch);
                    break;
            }

            base.Draw(gameTime);
        }
    }
}
