/*
 * Contract for anything that reports a state string and moves a Player.
 */
namespace RaceGame.Game
{
    public interface IState
    {
        string GetState();
        void UpdatePosition(Player player);
    }
}
