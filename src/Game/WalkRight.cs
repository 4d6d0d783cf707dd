/*
 * Moves a Player rightward from one shared instance: each update adds RunningSpeed to horizontal
 * velocity, sets the animation rate from that velocity, advances the frame and clears the
 * running-sound flag.
 */
using System;
using Microsoft.Xna.Framework;

namespace RaceGame.Game
{
    public class WalkRight : IState
    {
        private static WalkRight walkRight= new WalkRight();

        private WalkRight()
        {          
        }

        public static WalkRight GetInstance()
        {
            return walkRight;
        }


        public void UpdatePosition(Player player)
        {
            float deltaTime = (float)player.GameTime.ElapsedGameTime.TotalSeconds;
            player.Vel = new Vector2(player.Vel.X + player.RunningSpeed, player.Vel.Y);
            // Passes |Vel.X| over 0 to MaxRunningSpeed, with 20 and 10, to Map to set frames per
            // second.
            player.Sprite.Animation.FramesPerSecond = VELRIVIA.VelriviaGame.Map(Math.Abs(player.Vel.X), 0, player.MaxRunningSpeed, 20f,10f);
            player.Sprite.Animation.UpdateFrame(deltaTime, 0);
            player.JustPlayedRunningSound = false;
        }

        public string GetState()
        {
            return "WalkRight";
        }

    }
}
