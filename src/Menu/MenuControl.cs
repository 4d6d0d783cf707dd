/*
 * Loads menu screens and their items from an XML file and then runs them. MenuControl keeps the
 * menu sets, a name-to-index dictionary and the selectors that act on the active set, while each
 * MenuItem writes its action into shared race settings and may ask for a menu switch. A switch
 * starts a one-second crossfade, in which the previous menu and background are drawn beneath the
 * new ones fading in. Selector input and drawing pause while the crossfade or either screen fade
 * runs. Going back from a set whose Back is the title screen starts a fade-out that ends with a
 * state change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml;

namespace RaceGame.Menu
{
    /// <summary>
    /// One menu entry as read from XML: how it is shown, which setting it changes and which menu,
    /// if any, it opens.
    /// </summary>
    public class MenuItem
    {
        private string itemName;
        private bool showText;
        private int graphicNo;
        private int screenPos;
        private ItemAction action;
        private int actionValue;
        private MenuName link;

        public MenuItem(string itemName, bool showText, int graphicNo, int screenPos,
            ItemAction action, int actionValue, MenuName link)
        {
            this.itemName = itemName;
            this.showText = showText;
            this.graphicNo = graphicNo;
            this.screenPos = screenPos;
            this.action = action;
            this.actionValue = actionValue;
            this.link = link;
        }

        #region Properties

        public string ItemName
        {
            get { return itemName; }
        }

        public bool ShowText
        {
            get { return showText; }
        }

        public int GraphicNo
        {
            get { return graphicNo; }
        }

        public int ScreenPos
        {
            get { return screenPos; }
        }

        public ItemAction Action
        {
            get { return action; }
        }

        public int ActionValue
        {
            get { return actionValue; }
        }

        public MenuName Link
        {
            get { return link; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// The action is applied before the link is followed, so a link to ToRace starts the race
        /// after the chosen setting has been stored.
        /// </summary>
        public void DoAction()
        {
            switch (action)
            {
                case ItemAction.SetPlayers:
                    // actionValue becomes the player count, which also resets the per-player
                    // character choices.
                    RaceGame.RaceControl.SetNumberOfPlayers(actionValue);
                    break;
                case ItemAction.SetLevel:
                    // The level is preset before the inner switch, so any ActionValue other than 0
                    // still leaves CakeTown selected.
                    RaceGame.RaceControl.Level = Game.LevelName.CakeTown;
                    switch (actionValue)
                    {
                        case 0: RaceGame.RaceControl.Level = Game.LevelName.CakeTown; break;
                    }
                    break;
                case ItemAction.SetHappiness:
                    RaceGame.HappinessOption = actionValue;
                    break;
                // Null leaves the settings unchanged, so the item acts only through its link.
                case ItemAction.Null:
                    break;
            }

            if (link != MenuName.Null)
            {
                RaceGame.Menu.SwitchMenu(link);
            }
        }

        #endregion
    }

    public class MenuControl
    {
        /// <summary>
        /// Starts at -1 so the constructor's first randomBackground call may return any of the six
        /// backgrounds; afterwards it holds the background being shown or faded in.
        /// </summary>
        private int curBackground = -1;

        private GraphicsDevice device;

        /// <summary>
        /// Menu sets in XML order; index 0 is the first MenuSet in the file, which Reset returns
        /// to.
        /// </summary>
        private List<MenuSet> menus;
        /// <summary>
        /// Selectors update and draw against the active set.
        /// </summary>
        private List<Selector> selectors;
        /// <summary>
        /// Indices into menus; lastMenuSet is drawn beneath the active set during a crossfade.
        /// </summary>
        private int activeMenuSet;
        private int lastMenuSet;

        /// <summary>
        /// One-second timer; while active it drives alpha and keeps selectors from updating or
        /// drawing.
        /// </summary>
        private Game.Timer crossfade;
        /// <summary>
        /// Alpha of the new background and menu. It is 255 when no crossfade is running, and Draw
        /// treats any other value as the signal to draw the previous menu underneath.
        /// </summary>
        private float alpha;
        private int lastBackground;

        /// <summary>
        /// Both fades block selectors while active; only the end of fadeOut leads to a state
        /// change.
        /// </summary>
        private Graphics.Effects.ScreenFade fadeIn;
        private Graphics.Effects.ScreenFade fadeOut;
        /// <summary>
        /// Where the fade-out leads when it finishes; Update acts only on ToTitleScreen.
        /// </summary>
        MenuName linkTo;

        /// <summary>
        /// Maps each menu name to its position in menus, filled in XML order.
        /// </summary>
        Dictionary<MenuName, int> menuDictionary;

        public MenuControl(string xmlFile, GraphicsDevice device)
        {
            this.device = device;
            this.menus = new List<MenuSet>();
            this.menuDictionary = new Dictionary<MenuName, int>();
            this.selectors = new List<Selector>();
            selectors.Add(new Selector(-1, selectors));

            fadeIn = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEIN, 1.0f);
            fadeOut = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEOUT, 3.0f);
            // The fade-out is set to keep running and switched off until GoBackMenu starts it.
            fadeOut.FadeTimer.Type = Game.TimerType.RUNANDCONTINUE;
            fadeOut.FadeTimer.IsActive = false;

            crossfade = new Game.Timer(1.0f);
            // Switched off at once so no crossfade runs until SwitchMenu.
            crossfade.IsActive = false;
            linkTo = MenuName.MainMenu;

            // curBackground is still -1 here, so any index from 0 to 5 is accepted.
            curBackground = randomBackground();

            #region XML Reading
            // Open the document
            XmlDocument menuDoc = new XmlDocument();
            // Load throws if the file is missing or not well-formed XML. Every attribute read
            // below is required: a missing one returns null from Attributes and the Value access
            // throws, and int.Parse or bool.Parse throw on malformed text.
            menuDoc.Load(xmlFile);

            // Get MenuSet nodes
            XmlNodeList setList = menuDoc.SelectNodes("Menus/MenuSet");
            // loop for all MenuSetNodes
            foreach (XmlNode setRead in setList)
            {
                // Read Attributes from XML into menus List
                MenuName setName = MenuName.MainMenu;
                
                // An unrecognised SetName keeps MainMenu; since menuDictionary.Add rejects
                // duplicate keys, two sets resolving to the same name make the constructor throw.
                switch (setRead.Attributes["SetName"].Value)
                {
                    case "MainMenu": setName = MenuName.MainMenu; break;
                    case "GameModeMenu": setName = MenuName.GameModeMenu; break;
                    case "PlayersMenu": setName = MenuName.PlayersMenu; break;
                    case "FullRaceDifficultyMenu": setName = MenuName.FullRaceDifficultyMenu; break;
                    case "SingleRacePlayersMenu": setName = MenuName.SingleRacePlayersMenu; break;
                    case "SingleRaceDifficultyMenu": setName = MenuName.SingleRaceDifficultyMenu; break;
                    case "SingleRaceTrackMenu": setName = MenuName.SingleRaceTrackMenu; break;
                    case "OptionsMenu": setName = MenuName.OptionsMenu; break;
                    case "SelectTrack": setName = MenuName.SelectTrack; break;
                    case "ToRace": setName = MenuName.ToRace; break;
                }

                MenuName backName = MenuName.MainMenu;

                // Back also accepts ToTitleScreen and Null, which GoBackMenu handles specially;
                // unknown values keep MainMenu.
                switch (setRead.Attributes["Back"].Value)
                {
                    case "MainMenu": backName = MenuName.MainMenu; break;
                    case "GameModeMenu": backName = MenuName.GameModeMenu; break;
                    case "PlayersMenu": backName = MenuName.PlayersMenu; break;
                    case "FullRaceDifficultyMenu": backName = MenuName.FullRaceDifficultyMenu; break;
                    case "SingleRacePlayersMenu": backName = MenuName.SingleRacePlayersMenu; break;
                    case "SingleRaceDifficultyMenu": backName = MenuName.SingleRaceDifficultyMenu; break;
                    case "SingleRaceTrackMenu": backName = MenuName.SingleRaceTrackMenu; break;
                    case "OptionsMenu": backName = MenuName.OptionsMenu; break;
                    case "ToTitleScreen": backName = MenuName.ToTitleScreen; break;
                    case "Null": backName = MenuName.Null; break;
                    case "SelectTrack": backName = MenuName.SelectTrack; break;
                    case "ToRace": backName = MenuName.ToRace; break;
                }

                menus.Add(new MenuSet(setName,
                    int.Parse(setRead.Attributes["GraphicNo"].Value),
                    int.Parse(setRead.Attributes["ScreenPos"].Value),
                    int.Parse(setRead.Attributes["HelpPos"].Value),
                    int.Parse(setRead.Attributes["HelpBoxPos"].Value),
                    backName,
                    setRead.Attributes["String1"].Value,
                    setRead.Attributes["String2"].Value,
                    setRead.Attributes["String3"].Value,
                    setRead.Attributes["String4"].Value)
                    );

                // Records the index of the set just added; SwitchMenu finds sets only through this
                // dictionary.
                menuDictionary.Add(setName, menus.Count - 1);

                // Get Menu Nodes in this sets Nodes
                XmlNodeList menuList = setRead.SelectNodes("MenuItem");
                // loop for all menu nodes
                foreach (XmlNode menuNode in menuList)
                {
                    // Read attributes
                    ItemAction itemAction = ItemAction.SetPlayers;
                    // Unknown Action values keep the default SetPlayers.
                    switch (menuNode.Attributes["Action"].Value)
                    {
                        case "SetLevel": itemAction = ItemAction.SetLevel; break;
                        case "SetPlayers": itemAction = ItemAction.SetPlayers; break;
                        case "SetRace": itemAction = ItemAction.SetRace; break;
                        case "SetHappiness": itemAction = ItemAction.SetHappiness; break;
                        case "Null": itemAction = ItemAction.Null; break;
                    }
                    
                    // Unknown Link values keep MainMenu.
                    MenuName link = MenuName.MainMenu;
                    // A Link of "Null" keeps the item on the current menu.
                    switch (menuNode.Attributes["Link"].Value)
                    {
                        case "MainMenu": link = MenuName.MainMenu; break;
                        case "GameModeMenu": link = MenuName.GameModeMenu; break;
                        case "PlayersMenu": link = MenuName.PlayersMenu; break;
                        case "FullRaceDifficultyMenu": link = MenuName.FullRaceDifficultyMenu; break;
                        case "SingleRacePlayersMenu": link = MenuName.SingleRacePlayersMenu; break;
                        case "SingleRaceDifficultyMenu": link = MenuName.SingleRaceDifficultyMenu; break;
                        case "SingleRaceTrackMenu": link = MenuName.SingleRaceTrackMenu; break;
                        case "OptionsMenu": link = MenuName.OptionsMenu; break;
                        case "SelectTrack": link = MenuName.SelectTrack; break;
                        case "ToRace": link = MenuName.ToRace; break;
                        case "Null": link = MenuName.Null; break;
                    }

                    // Add to the last item in menus menu items list
                    menus[menus.Count - 1].MenuItems.Add(new MenuItem(
                        menuNode.Attributes["ItemName"].Value,
                        bool.Parse(menuNode.Attributes["ShowText"].Value),
                        int.Parse(menuNode.Attributes["GraphicNo"].Value),
                        int.Parse(menuNode.Attributes["ScreenPos"].Value),
                        itemAction,
                        int.Parse(menuNode.Attributes["ActionValue"].Value),
                        link)
                        );
                }
            }
            #endregion
        }

        #region Reset & Continue
        /// <summary>
        /// Returns to the first set read from the XML, with fresh fades and no crossfade; the
        /// current background and the selectors are kept.
        /// </summary>
        public void Reset()
        {
            fadeIn = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEIN, 1.0f);
            fadeOut = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEOUT, 3.0f);
            fadeOut.FadeTimer.Type = Game.TimerType.RUNANDCONTINUE;
            fadeOut.FadeTimer.IsActive = false;

            crossfade = new Game.Timer(1.0f);
            crossfade.IsActive = false;

            activeMenuSet = 0;
            lastMenuSet = 0;
        }

        /// <summary>
        /// Like Reset, but keeps the active and previous menu sets so the menu that was showing
        /// comes back.
        /// </summary>
        public void Continue()
        {
            fadeIn = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEIN, 1.0f);
            fadeOut = new Graphics.Effects.ScreenFade(Graphics.Effects.FadeType.FADEOUT, 3.0f);
            fadeOut.FadeTimer.Type = Game.TimerType.RUNANDCONTINUE;
            fadeOut.FadeTimer.IsActive = false;

            crossfade = new Game.Timer(1.0f);
            crossfade.IsActive = false;

            //Selectors should remain unchanged
        }
        #endregion

        #region Methods

        /// <summary>
        /// ToRace leaves the menu state untouched and hands control to the race. Any other name
        /// must be a key in menuDictionary or the lookup throws; ToTitleScreen and Null are never
        /// keys, because the SetName parsing cannot produce them.
        /// </summary>
        public void SwitchMenu(MenuName newMenu)
        {
            if (newMenu == MenuName.ToRace)
            {
                RaceGame.ChangeGameState(GameState.RACE);
                RaceGame.Race.NewRace();
            }
            else
            {
                // The old background is kept so it can be drawn underneath; randomBackground
                // rerolls until the new one differs from it.
                lastBackground = curBackground;
                curBackground = randomBackground();

                crossfade.IsActive = true;
                // The set that was showing is remembered so Draw can layer it beneath the new one
                // during the crossfade.
                lastMenuSet = activeMenuSet;
                activeMenuSet = menuDictionary[newMenu];
            }
        }

        /// <summary>
        /// ToTitleScreen starts the fade-out and leaves the state change to Update. Null ignores
        /// the back request, and any other target switches with a crossfade.
        /// </summary>
        public void GoBackMenu()
        {
            switch (menus[activeMenuSet].Back)
            {
                case MenuName.ToTitleScreen: 
                    linkTo = MenuName.ToTitleScreen;
                    fadeOut.FadeTimer.IsActive = true;
                    break;
                case MenuName.Null: break;
                default: SwitchMenu(menus[activeMenuSet].Back); break;
            }
        }

        /// <summary>
        /// Rolls a float from 0 to 70 and maps each band of 10 to backgrounds 0 to 5, repeating
        /// until the result differs from curBackground. A roll of 60 or more leaves newBack equal
        /// to curBackground, so it just causes another roll. For example, 34.2 gives 3, which is
        /// accepted unless 3 is current.
        /// </summary>
        private int randomBackground()
        {
            int newBack = curBackground;

            while (newBack == curBackground)
            {
                float ran = VELRIVIA.VelriviaGame.Random(0f, 70f);

                if (ran < 10f)
                {
                    newBack = 0;
                }
                else if (ran < 20f)
                {
                    newBack = 1;
                }
                else if (ran < 30f)
                {
                    newBack = 2;
                }
                else if (ran < 40f)
                {
                    newBack = 3;
                }
                else if (ran < 50f)
                {
                    newBack = 4;
                }
                else if (ran < 60f)
                {
                    newBack = 5;
                }
            }

            return newBack;
        }

        #endregion

        #region Update & Draw

        public void Update(GameTime gameTime)
        {
            // Selectors get no update while any transition runs, so no further menu action can
            // start mid-transition.
            if (!crossfade.IsActive && !fadeIn.FadeTimer.IsActive && !fadeOut.FadeTimer.IsActive)
            {
                foreach (Selector sel in selectors)
                {
                    sel.Update(gameTime, this.menus[activeMenuSet]);
                }
            }

            fadeIn.Update(gameTime);
            fadeOut.Update(gameTime);

            // Reset to fully opaque every frame, so Draw layers the old menu only while a
            // crossfade is running.
            alpha = 255.0f;
            if (crossfade.IsActive)
            {
                crossfade.Update(gameTime);
                // Alpha climbs from 0 to 255 over the one second crossfade, fading in the new
                // background and menu.
                alpha = MathHelper.Clamp(VELRIVIA.VelriviaGame.Map(crossfade.Time, 0, crossfade.Length, 0, 255), 0, 255);

                // Time is zeroed and the timer stopped so the next SwitchMenu starts a new
                // crossfade from the beginning.
                if (crossfade.JustFinishedCycle)
                {
                    crossfade.Time = 0.0f;
                    crossfade.IsActive = false;
                }
            }

            // The end of the fade-out changes state only when GoBackMenu asked for the title
            // screen.
            if (fadeOut.FadeTimer.JustFinishedCycle)
            {
                if(linkTo == MenuName.ToTitleScreen) RaceGame.ChangeGameState(GameState.TITLE);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            device.Clear(Color.White);

            // Point filtering keeps the scaled pixel art sharp instead of interpolated.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
            device.SamplerStates[0].MinFilter = TextureFilter.Point;
            device.SamplerStates[0].MagFilter = TextureFilter.Point;

            // During a crossfade the previous background and menu are drawn fully opaque first,
            // without selectors, and the new ones are drawn over them at the current alpha.
            if (alpha != 255.0f)
            {
                DrawBackground(spriteBatch, lastBackground, 255.0f);
                menus[lastMenuSet].Draw(gameTime, spriteBatch, 255.0f, null);
            }

            DrawBackground(spriteBatch, curBackground, alpha);
            menus[activeMenuSet].Draw(gameTime, spriteBatch, alpha, selectors);

            // Selectors are drawn over the menu only when nothing is transitioning; both screen
            // fades are drawn last, on top of everything.
            if (!crossfade.IsActive && !fadeIn.FadeTimer.IsActive && !fadeOut.FadeTimer.IsActive)
            {
                foreach (Selector sel in selectors)
                {
                    sel.Draw(gameTime, spriteBatch, menus[activeMenuSet]);
                }
            }

            fadeIn.Draw(spriteBatch);
            fadeOut.Draw(spriteBatch);

            spriteBatch.End();
        }

        /// <summary>
        /// Chooses a texture by index 0 to 5, falling back to the first one for any other value. It
        /// tiles that texture 100 by 100 from the top-left, with each copy offset by the texture
        /// size times RaceGame.scale.
        /// </summary>
        public void DrawBackground(SpriteBatch spriteBatch, int background, float alpha)
        {
            Texture2D backTex = VELRIVIA.VelriviaGame.GetTexture("back1");
            switch (background)
            {
                case 0: backTex = VELRIVIA.VelriviaGame.GetTexture("back1"); break;
                case 1: backTex = VELRIVIA.VelriviaGame.GetTexture("back2"); break;
                case 2: backTex = VELRIVIA.VelriviaGame.GetTexture("back3"); break;
                case 3: backTex = VELRIVIA.VelriviaGame.GetTexture("back4"); break;
                case 4: backTex = VELRIVIA.VelriviaGame.GetTexture("back5"); break;
                case 5: backTex = VELRIVIA.VelriviaGame.GetTexture("back6"); break;
            }

            for (int j = 0; j < 100; j++)
            {
                for (int i = 0; i < 100; i++)
                {
                    // The byte cast truncates the alpha, so 127.9 becomes 127; callers pass values
                    // between 0 and 255.
                    spriteBatch.Draw(backTex, new Vector2(backTex.Width * RaceGame.scale * i, backTex.Height * RaceGame.scale * j), null,
                        new Color(255, 255, 255, (byte)alpha), 0.0f, Vector2.Zero, RaceGame.scale, SpriteEffects.None, 0.0f);
                }
            }
        }

        #endregion
    }
}
