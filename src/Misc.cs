namespace RaceGame
{
    /// <summary>
    /// The GameState determines what part of the game the game is currently in.  For example, the title screen, the options menu, playing the game, etc.
    /// </summary>
    public enum GameState
    {
        /// <summary>
        /// The top-level mode of the game; exactly one applies at any time.
        /// </summary>
        TITLE,
        MENUS,
        RACE,
        ENDOFRACE
    }
}

namespace RaceGame.Game
{
    /// <summary>
    /// Different levels
    /// </summary>
    public enum LevelName
    {
        CakeTown,
    };

    public enum PowerType
    {
        All,
        Next,
        Prev,
        First
    };

    /// <summary>
    /// How a timer ends. The countdown uses CYCLE and checks JustFinishedCycle each time a period
    /// wraps.
    /// </summary>
    public enum TimerType
    {
        RUNANDSTOP,
        RUNANDCONTINUE,
        CYCLE
    }
}

namespace RaceGame.Input
{
    /// <summary>
    /// The eight directions a title line moves in take 0 to 7, as LineParticle draws them; CLEAN
    /// lies outside that range, so a draw never lands on it.
    /// </summary>
    public enum Direction
    {
        LEFT,
        UPLEFT,
        UP,
        UPRIGHT,
        RIGHT,
        DOWNRIGHT,
        DOWN,
        DOWNLEFT,
        CLEAN = -1
    }
}
