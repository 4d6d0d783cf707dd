/*
 * A single shared walk-left state. Each UpdatePosition call lowers the player's X velocity by
 * RunningSpeed and passes its absolute value to Map, with the range 0 to MaxRunningSpeed and the
 * bounds 20 and 10, to set the frame rate. It then advances row 1 of the animation.
 */
using System;
using Microsoft.Xna.Framework;
using RaceGame.Graphics;

namespace RaceGame.Game
{
    /// <summary>
    /// walk left state
    /// </summary>
    public class WalkLeft : IState
    {
        /// <summary>
        /// One instance is shared by every player, since the state keeps no per-player data.
        /// </summary>
        private static WalkLeft walkLeft = new WalkLeft();

        private WalkLeft()
        {
        }

        public static WalkLeft GetInstance()
        {
            return walkLeft;
        }
        public void UpdatePosition(Player player)
        {
            float seconds = (float)player.GameTime.ElapsedGameTime.TotalSeconds;

            //moves left 
            player.Vel = new Vector2(player.Vel.X - player.RunningSpeed, player.Vel.Y);

            //sets animation correspondold to walking speed
            player.Sprite.Animation.FramesPerSecond = VELRIVIA.VelriviaGame.Map(Math.Abs( player.Vel.X ), 0, player.MaxRunningSpeed, 20, 10);


            player.Sprite.Animation.UpdateFrame(seconds, 1);
            player.JustPlayedRunningSound = false;



        }

        public string GetState()
        {
            return "WalkLeft";
        }



    }


}
