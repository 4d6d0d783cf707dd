/*
 * Runs a Player's jump from one shared instance: the first call starts the jump, sets a deadline
 * and plays the jump cue, and later calls add a fading boost while the jump is unreleased.
 */
using Microsoft.Xna.Framework;

namespace RaceGame.Game
{
    public class Jump : IState
    {
        private static Jump jump=new Jump();

        /// <summary>
        /// All per-player jump data lives on Player, so this single instance serves every player.
        /// </summary>
        private Jump() { }

        public static Jump GetInstance()
        {
            return jump;
        }

        public void UpdatePosition(Player player)
        {
            if (player.IsJumping)
                    {
                        if (!player.JumpReleased)
                        {
                            // JumpTime is start plus MaxAirTime, so the factor falls from
                            // MaxAirTime to 0; with MaxAirTime 0.5, at 0.2 s Vel.Y drops by
                            // JumpStrength * 0.3.
                            player.Vel = new Vector2(player.Vel.X, player.Vel.Y - player.JumpStrength * (MathHelper.Clamp(player.JumpTime - (float)player.GameTime.TotalGameTime.TotalSeconds,0f,player.MaxAirTime)));
                        }
                    }
                    else
                    {
                        player.IsJumping = true;
                        player.JumpReleased = false;
                        player.JumpTime = (float)player.GameTime.TotalGameTime.TotalSeconds + player.MaxAirTime;
                        player.Vel = new Vector2(player.Vel.X, player.Vel.Y - player.JumpStrength);
                        var jumping = VELRIVIA.VelriviaGame.SoundBank.GetCue("jump");
                        jumping.Play();
                    }
        }

        public string GetState()
        {
            return "Jump";
        }
    }
}
