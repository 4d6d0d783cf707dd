/*
 * Two fade directions, in and out, as enum values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RaceGame.Graphics.Effects
{
    public enum FadeType
    {
        FADEIN,
        FADEOUT
    }
}
