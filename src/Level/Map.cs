/*
 * Builds a tile map from an XML file, keeps the camera window over it for a player, and draws the
 * visible tiles. The constructor reads three parts of the document in turn: game objects, graphics
 * layers of tile rows, and a per-tile type grid. The type grid's size comes from the graphics
 * layers, so the layers must be read first. ScrollScreen sets a player's XMajor, YMajor and Center
 * from its sprite position. Draw then reads XMajor and YMajor to pick which rows and columns to
 * render, so ScrollScreen should run before Draw each frame.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRIVIA;
using RaceGame.Graphics;
using RaceGame.Game;

namespace RaceGame.Level
{
    public class Map
    {
        #region Class Variables

        /// <summary>
        /// Set while loading graphics layers and overwritten for every layer and row. The final
        /// values are the row count of the last layer and the tile count of that layer's last row,
        /// so all layers are assumed to share one size.
        /// </summary>
        private int columns;
        private int rows;

        /// <summary>
        /// Indexed [row, column] and filled from the TypeLayer section. Cells with no matching Tile
        /// element in that section stay 0.
        /// </summary>
        private int[,] tileType;

        private List<GraphicsLayer> graphicsLayerList;
        private List<GameObject> gameObjectList;

        #endregion

        #region Constructor

        /// <summary>
        /// A missing attribute makes the Attributes indexer return null, and a non-integer value
        /// makes int.Parse throw, so either one fails the whole constructor.
        /// </summary>
        public Map(string xmlFile)
        {
            graphicsLayerList = new List<GraphicsLayer>();
            gameObjectList = new List<GameObject>();

            GraphicsLayer graphicsLayer;
            TileRow tileRow;

            #region Load xmlFile

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities named in the map file are not fetched
            // during Load.
            doc.XmlResolver = null;
            doc.Load(xmlFile);

            #region Load GameObjects

            XmlNodeList objectNodes = doc.SelectNodes("Map/Objects/GameObject");

            foreach (XmlNode objectNode in objectNodes)
                switch (objectNode.Attributes["Type"].Value)
                {
                    case "PlayerStart":
                        gameObjectList.Add(new PlayerStart(int.Parse(objectNode.Attributes["X"].Value),
                            int.Parse(objectNode.Attributes["Y"].Value), int.Parse(objectNode.Attributes["Value"].Value)));
                        break;
                    case "LevelGoal":
                        gameObjectList.Add(new LevelGoal(int.Parse(objectNode.Attributes["X"].Value),
                            int.Parse(objectNode.Attributes["Y"].Value), int.Parse(objectNode.Attributes["Value"].Value)));
                        break;
                    case "GiftBox":
                        gameObjectList.Add(new GiftBox(int.Parse(objectNode.Attributes["X"].Value),
                            int.Parse(objectNode.Attributes["Y"].Value), int.Parse(objectNode.Attributes["Value"].Value)));
                        break;
                    case "Toy":
                        // Toy reads only X and Y. A Value attribute on a Toy element is ignored.
                        gameObjectList.Add(new Toy(int.Parse(objectNode.Attributes["X"].Value),
                            int.Parse(objectNode.Attributes["Y"].Value)));
                        break;
                }

            #endregion

            #region Load GraphicsLayers

            XmlNodeList graphicsLayerNodes = doc.SelectNodes("Map/GraphicsLayer");

            foreach (XmlNode graphicsLayerNode in graphicsLayerNodes)
            {
                graphicsLayerList.Add(new GraphicsLayer());

                // Takes the layer just added so its rows can be filled in place.
                graphicsLayer = graphicsLayerList[graphicsLayerList.Count - 1];

                XmlNodeList tileRowNodes = graphicsLayerNode.SelectNodes("TileRow");
                // Example: layers of 15 and 20 rows leave rows at 20, because the last layer wins.
                rows = tileRowNodes.Count;

                foreach (XmlNode tileRowNode in tileRowNodes)
                {
                    graphicsLayer.TileRowList.Add(new TileRow());
                    tileRow = graphicsLayer.TileRowList[graphicsLayer.TileRowList.Count - 1];

                    XmlNodeList tileNodes = tileRowNode.SelectNodes("Tile");
                    columns = tileNodes.Count;

                    foreach (XmlNode node in tileNodes)
                        tileRow.TileList.Add(new Tile(int.Parse(node.Attributes["Position"].Value),
                                                      int.Parse(node.Attributes["Rotation"].Value)));
                }
            }

            #endregion

            #region Load TypeLayer

            // Sized from the last graphics layer. A type layer with more rows or more tiles per
            // row than that layer throws IndexOutOfRangeException. If no graphics layer exists the
            // array is 0 by 0.
            tileType = new int[rows, columns];

            int v, h;

            XmlNodeList typeLayerNodes = doc.SelectNodes("Map/TypeLayer/TileRow");

            v = 0;
            foreach (XmlNode tileRowNode in typeLayerNodes)
            {
                XmlNodeList tileNodes = tileRowNode.SelectNodes("Tile");

                h = 0;
                foreach (XmlNode node in tileNodes)
                {
                    tileType[v, h] = int.Parse(node.Attributes["Type"].Value);

                    h++;
                }

                v++;
            }

            #endregion

            #endregion
        }

        #endregion

        #region Properties

        public int Columns
        {
            get { return columns; }
        }

        public int Rows
        {
            get { return rows; }
        }

        /// <summary>
        /// The setter replaces the grid without changing Rows or Columns, so a new array should
        /// keep the same dimensions.
        /// </summary>
        public int[,] TileType
        {
            get { return tileType; }
            set { tileType = value; }
        }

        public List<GraphicsLayer> GraphicsLayerList
        {
            get { return graphicsLayerList; }
        }

        public List<GameObject> GameObjectList
        {
            get { return gameObjectList; }
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Same as GraphicsLayerList[index]. Throws ArgumentOutOfRangeException outside 0 to Count
        /// - 1.
        /// </summary>
        public GraphicsLayer this[int index]
        {
            get { return graphicsLayerList[index]; }
        }

        #endregion

        #region Methods

        #region Method: ScrollScreen(Player player)

        /// <summary>
        /// Dividing the sprite position by the scaled tile size turns it into tile units. XMajor
        /// and YMajor are the first visible tile column and row. Example: 40 columns, XVisableArea
        /// 20, position 5.5 tiles gives floor(5.5 - 10) = -5, clamped to 0. Position 35.2 gives 25,
        /// clamped to 40 - 20 = 20, so the window never runs past the last column.
        /// </summary>
        public void ScrollScreen(Player player)
        {
            // Determine the center of the player in world coords
            Vector2 centerInWorld = new Vector2(
                player.Sprite.Position.X / (player.TileSet.TileWidth * RaceGame.scale),
                player.Sprite.Position.Y / (player.TileSet.TileHeight * RaceGame.scale));

            // Update the xStart and yStart, but limit the value
            // this way we don't scroll off the edge of the map
            player.XMajor = (int)MathHelper.Clamp((int)Math.Floor(
                centerInWorld.X - player.XVisableArea / 2f), 0, columns - player.XVisableArea);
            // Same clamp as XMajor, using rows and YVisableArea.
            player.YMajor = (int)MathHelper.Clamp((int)Math.Floor(
                centerInWorld.Y - player.YVisableArea / 2f), 0, rows - player.YVisableArea);

            // Center is the window's top-left edge in scaled pixels and is not floored, so it can
            // sit between tiles. Its upper limit is one tile past the limit used for XMajor and
            // YMajor.
            player.Center = new Vector2(
                MathHelper.Clamp((centerInWorld.X - player.XVisableArea / 2f) *
                    (player.TileSet.TileWidth * RaceGame.scale),
                    0, (columns - player.XVisableArea + 1) *
                    (player.TileSet.TileWidth * RaceGame.scale)),
                MathHelper.Clamp((centerInWorld.Y - player.YVisableArea / 2f) *
                    (player.TileSet.TileHeight * RaceGame.scale),
                    0, (rows - player.YVisableArea + 1) * (player.TileSet.TileHeight * RaceGame.scale)));
        }        

        #endregion

        #region Method: Draw(SpriteBatch spriteBatch, TileSet tileSet, int playerIndex, List<Player> players)

        /// <summary>
        /// Each layer is drawn in list order over the player's visible window. Tile indices come
        /// straight from XMajor and YMajor, so ScrollScreen's clamp must keep the window inside
        /// every layer's rows and columns.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, TileSet tileSet, int playerIndex, List<Player> players)
        {
            int layerNum = 0;

            Player player = players[playerIndex];

            // The two branches differ only in tint: grey 70,70,70 when IsAdditiveBlending is set,
            // white otherwise.
            if (player.IsAdditiveBlending)
            {
                foreach (GraphicsLayer graphicsLayer in graphicsLayerList)
                {
                    for (int v = player.YMajor; v < player.YMajor + player.YVisableArea; v++)
                    {
                        TileRow row = graphicsLayer.TileRowList[v];
                        for (int h = player.XMajor; h < player.XMajor + player.XVisableArea; h++)
                        {
                            Tile tile = row.TileList[h];

                            // The destination point is the tile's centre because the origin is
                            // half a tile, so rotation turns the tile in place. Rotation counts
                            // quarter turns: 1 gives PI/2, 2 gives PI.
                            spriteBatch.Draw(tileSet.Texture,
                                new Rectangle(
                                (int)((h * tileSet.TileWidth + tileSet.TileWidth / 2) * RaceGame.scale),
                                (int)((v * tileSet.TileHeight + tileSet.TileHeight / 2) * RaceGame.scale),
                                (int)(tileSet.TileWidth * RaceGame.scale), (int)(tileSet.TileHeight * RaceGame.scale)),
                                tileSet.Rectangle(tile.Position), new Color(70, 70, 70),
                                tile.Rotation * (float)(Math.PI / 2),
                                new Vector2(tileSet.TileWidth / 2, tileSet.TileHeight / 2),
                                SpriteEffects.None, 0.0f);
                        }
                    }

                    // Objects and every player are drawn after the second-to-last layer, so the
                    // last layer covers them. With a single layer, Count - 2 is -1 and never
                    // matches, so nothing but tiles is drawn.
                    if (layerNum == graphicsLayerList.Count - 2)
                    {
                        // Objects flagged IsGotten are left out of the frame.
                        foreach (GameObject gameObject in gameObjectList)
                            if (!gameObject.IsGotten)
                                gameObject.Draw(spriteBatch);

                        foreach (Player searchPlayer in players)
                            searchPlayer.Draw(spriteBatch);
                    }

                    layerNum++;
                }
            }
            else
            {
                foreach (GraphicsLayer graphicsLayer in graphicsLayerList)
                {
                    for (int v = player.YMajor; v < player.YMajor + player.YVisableArea; v++)
                    {
                        TileRow row = graphicsLayer.TileRowList[v];
                        for (int h = player.XMajor; h < player.XMajor + player.XVisableArea; h++)
                        {
                            Tile tile = row.TileList[h];

                            spriteBatch.Draw(tileSet.Texture,
                                new Rectangle(
                                (int)((h * tileSet.TileWidth + tileSet.TileWidth / 2) * RaceGame.scale),
                                (int)((v * tileSet.TileHeight + tileSet.TileHeight / 2) * RaceGame.scale),
                                (int)(tileSet.TileWidth * RaceGame.scale), (int)(tileSet.TileHeight * RaceGame.scale)),
                                 tileSet.Rectangle(tile.Position), Color.White,
                                 tile.Rotation * (float)(Math.PI / 2),
                                 new Vector2(tileSet.TileWidth / 2, tileSet.TileHeight / 2), SpriteEffects.None, 0.0f);
                        }
                    }

                    if (layerNum == graphicsLayerList.Count - 2)
                    {
                        foreach (GameObject gameObject in gameObjectList)
                            if (!gameObject.IsGotten)
                                gameObject.Draw(spriteBatch);

                        foreach (Player searchPlayer in players)
                            searchPlayer.Draw(spriteBatch);
                    }

                    layerNum++;
                }
            }
        }

        #endregion
        #endregion
    }
}
