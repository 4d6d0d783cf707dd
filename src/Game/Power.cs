using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace RaceGame.Game
{
    /**
     * An abstract class for powers. The Update and Draw methods need to be overriden.
     */
    public abstract class Power
    {

        /// <summary>
        /// Seconds since the power was applied. Subclasses add elapsed time in Update.
        /// </summary>
        float timer;
        /// <summary>
        /// Subclasses set this once Timer passes their effect time.
        /// </summary>
        bool isFinished;
        
        public abstract void Update(GameTime gameTime, Game.Player player);
        public abstract void Draw(SpriteBatch spriteBatch);  
        

        public float Timer
        {
            get { return timer; }
            set { timer = value; }
        }

        public bool IsFinished
        {
            get { return isFinished; }
            set { isFinished = value; }
        }
       
    }
}
