/*
 * Holds the race setup chosen in the menus: the player count, the level and one selected-character
 * slot per player.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace RaceGame.Game
{
    public class RaceControl
    {
        private int numberOfPlayers;
        private LevelName level;
        private int[] selectedCharacter;

        public RaceControl()
        {
        }

        #region Properties

        public int NumberOfPlayers
        {
            get { return numberOfPlayers; }
        }

        public int[] SelectedCharacter
        {
            get { return selectedCharacter; }
            set { selectedCharacter = value; }
        }

        public LevelName Level
        {
            get { return level; }
            set { level = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Reallocates the character array to the new count, so earlier selections are dropped and
        /// every slot starts at 0; call this before filling SelectedCharacter.
        /// </summary>
        public void SetNumberOfPlayers(int players)
        {
            numberOfPlayers = players;
            selectedCharacter = new int[numberOfPlayers];
        }

        #endregion
    }
}
