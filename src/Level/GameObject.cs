using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRIVIA;
using RaceGame.Game;
using RaceGame.Graphics;

namespace RaceGame.Level
{
    /// <summary>
    /// An object placed on a map tile. XPos and YPos are its column and row, as in the map file;
    /// a racer whose bounds cover that tile runs over it until the object is gotten.
    /// </summary>
    public abstract class GameObject
    {
        //the level's tile set, shared by every object
        static TileSet tileSet = new TileSet(VelriviaGame.GetTexture("caketown"), 98, 33);

        private int xPos;
        private int yPos;
        private bool isGotten;

        protected GameObject(int xPos, int yPos)
        {
            this.xPos = xPos;
            this.yPos = yPos;
        }

        public int XPos
        {
            get { return xPos; }
        }

        public int YPos
        {
            get { return yPos; }
        }

        public bool IsGotten
        {
            get { return isGotten; }
            set { isGotten = value; }
        }

        public abstract void RunOverObject(Player player);
        public abstract void Draw(SpriteBatch spriteBatch);

        /// <summary>
        /// Draws one tile of the level's set at the object's tile, as Map draws its tiles.
        /// </summary>
        protected void DrawTile(SpriteBatch spriteBatch, int position)
        {
            spriteBatch.Draw(tileSet.Texture,
                new Rectangle(
                (int)((xPos * tileSet.TileWidth + tileSet.TileWidth / 2) * RaceGame.scale),
                (int)((yPos * tileSet.TileHeight + tileSet.TileHeight / 2) * RaceGame.scale),
                (int)(tileSet.TileWidth * RaceGame.scale), (int)(tileSet.TileHeight * RaceGame.scale)),
                tileSet.Rectangle(position), Color.White, 0.0f,
                new Vector2(tileSet.TileWidth / 2, tileSet.TileHeight / 2), SpriteEffects.None, 0.0f);
        }
    }

    /// <summary>
    /// Where racer PlayerNo starts; it is not drawn, and running over it does nothing.
    /// </summary>
    public class PlayerStart : GameObject
    {
        private int playerNo;

        public PlayerStart(int xPos, int yPos, int playerNo)
            : base(xPos, yPos)
        {
            this.playerNo = playerNo;
        }

        public int PlayerNo
        {
            get { return playerNo; }
        }

        public override void RunOverObject(Player player)
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
        }
    }

    /// <summary>
    /// The finish: a racer who runs over it has finished, at the race timer's time. It stays for
    /// the other racers.
    /// </summary>
    public class LevelGoal : GameObject
    {
        private int tile;

        public LevelGoal(int xPos, int yPos, int tile)
            : base(xPos, yPos)
        {
            this.tile = tile;
        }

        public override void RunOverObject(Player player)
        {
            // The racer stays in range for several updates; only the first one sets the time.
            if (!player.HasFinishedRace)
            {
                player.HasFinishedRace = true;
                player.FinishTime = RaceGame.Race.RaceTimer.Time;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTile(spriteBatch, tile);
        }
    }

    /// <summary>
    /// Gives one power to a racer with room for it; the display holds three, so a racer holding
    /// three is refused and the box stays.
    /// </summary>
    public class GiftBox : GameObject
    {
        private static int maxPowers = 3;
        private int tile;

        public GiftBox(int xPos, int yPos, int tile)
            : base(xPos, yPos)
        {
            this.tile = tile;
        }

        public override void RunOverObject(Player player)
        {
            if (player.CurPowers.Count < maxPowers)
            {
                player.AddPower();
                IsGotten = true;
            }
            else
            {
                player.CantPickup();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTile(spriteBatch, tile);
        }
    }

    /// <summary>
    /// A racer carrying a cat drops it for the toy, which is then gotten; a racer with no cat
    /// leaves it.
    /// </summary>
    public class Toy : GameObject
    {
        private static int tile = 50;

        public Toy(int xPos, int yPos)
            : base(xPos, yPos)
        {
        }

        public override void RunOverObject(Player player)
        {
            if (player.HasCat)
            {
                // Past its effect time, the cat ends at the racer's next update.
                foreach (Power power in player.PowerEffects)
                    if (power is CatPower)
                        power.Timer = float.MaxValue;

                IsGotten = true;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTile(spriteBatch, tile);
        }
    }

    /// <summary>
    /// A switch that shows or hides its BlockObject. No map holds one yet, so only what Player
    /// reads is here.
    /// </summary>
    public abstract class Switch : GameObject
    {
        protected Switch(int xPos, int yPos)
            : base(xPos, yPos)
        {
        }

        public bool IsShowing { get; protected set; }
        public float PressedOnTime { get; protected set; }
        public float PressedOffTime { get; protected set; }
        public GameObject BlockObject { get; protected set; }
    }
}
