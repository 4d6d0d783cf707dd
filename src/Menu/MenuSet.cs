using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using VELRIVIA;
using RaceGame.Graphics;

namespace RaceGame.Menu
{
    /**
     * Represents a set of menu buttons that group together.
     */
    public class MenuSet
    {
        //gets a tile set of the title graphics, so we don't have to load it for each instance of MenuSet
        static TileSet menuTitleSet = new TileSet(VelriviaGame.GetTexture("menutitles"),16,2);

        /// <summary>
        /// Each MenuSet holds one menu's title, its buttons, up to four help lines and the menu
        /// that Back returns to.
        /// </summary>
        MenuName menuName;
        List<MenuItem> menuItems;
        /// <summary>
        /// Tile index of this menu's title in menuTitleSet.
        /// </summary>
        int graphicNo;
        /// <summary>
        /// Grid cell on a 10x10 screen grid: the ones digit is the column and the tens digit is the
        /// row. For example, 34 on a 1280x720 screen draws at x = 4*128 = 512, y = 3*72 = 216.
        /// </summary>
        int screenPos;

        int helpPos;
        int helpBoxPos;
        string[] helpStrings;

        MenuName back;

        public MenuSet(MenuName menuName, int graphicNo, int screenPos, int helpPos, int helpBoxPos, MenuName back, string string1, string string2, string string3, string string4)
        {
            menuItems = new List<MenuItem>();
            this.menuName = menuName;
            this.graphicNo = graphicNo;
            this.screenPos = screenPos;
            this.helpPos = helpPos;
            this.helpBoxPos = helpBoxPos;
            this.back = back;
            // Always holds exactly four entries; any of them may be null.
            this.helpStrings = new string[] { string1, string2, string3, string4 };
        }

        public List<MenuItem> MenuItems
        {
            get { return menuItems; }
            set { menuItems = value; }
        }

        public MenuName Back
        {
            get { return back; }
        }

        public static TileSet MenuTitleSet
        {
            get { return menuTitleSet; }
        }

        /**
         * Draws the MenuSet on screen, highlighting the currently selected item.
         */ 
        public void Draw(GameTime gameTime,SpriteBatch spriteBatch,float alpha,List<Selector> selectors)
        {
            //draw the headline of the menuset
            spriteBatch.Draw(menuTitleSet.Texture, new Vector2(screenPos % 10 * (VelriviaGame.Width / 10),screenPos / 10 * (VelriviaGame.Height/10)), menuTitleSet.Rectangle(graphicNo), new Color(255, 255, 255, (byte)alpha), 
                0.0f, new Vector2(menuTitleSet.TileWidth / 2,menuTitleSet.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0.0f);

            //draw menu options
            for (int i = 0; i < menuItems.Count; i++)
            {
                MenuItem menuItem = menuItems[i];

                // Starts false and is set when any selector's CurSelected equals this index.
                // With null or empty selectors, every item takes the second branch below.
                bool isSelected = false;

                if (selectors != null && selectors.Count > 0)
                {
                    foreach (Selector selector in selectors)
                    {
                        if (selector.CurSelected == i)
                        {
                            isSelected = true;
                        }
                    }
                }


                // This branch uses tile GraphicNo + Columns, the same column one row down in the
                // 16x2 sheet. For example, GraphicNo 3 uses tile 19.
                if (isSelected)
                {
                    //draw the highlighted state of the corresponding button
                    spriteBatch.Draw(menuTitleSet.Texture, new Vector2(menuItem.ScreenPos % 10 * (VelriviaGame.Width / 10), menuItem.ScreenPos / 10 * (VelriviaGame.Height / 10)), menuTitleSet.Rectangle(menuItem.GraphicNo + menuTitleSet.Columns), new Color(255, 255, 255, (byte)alpha),
                    0.0f, new Vector2(menuTitleSet.TileWidth / 2, menuTitleSet.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0.0f);
                }
                else
                {
                    //draw the unhighlighted state of the corresponding button
                    spriteBatch.Draw(menuTitleSet.Texture, new Vector2(menuItem.ScreenPos % 10 * (VelriviaGame.Width / 10), menuItem.ScreenPos / 10 * (VelriviaGame.Height / 10)), menuTitleSet.Rectangle(menuItem.GraphicNo), new Color(255, 255, 255, (byte)alpha),
                    0.0f, new Vector2(menuTitleSet.TileWidth / 2, menuTitleSet.TileHeight / 2), RaceGame.scale, SpriteEffects.None, 0.0f);
                }
            }
        }
    }
}
