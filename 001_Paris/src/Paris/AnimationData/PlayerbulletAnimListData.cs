/*
 * Holds a static table of seven attack-box rectangles, one per frame by position. Only the first
 * is non-zero: a 16 by 16 box spanning -7 to 9 across and -8 to 8 down from the reference point.
 * The other six have no area.
 */
using Paris.Engine.Graphics.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Game.Data;
using Paris.Engine.Audio;

namespace Paris.AnimationData
{
    public static class PlayerbulletAnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[] {  //Defines Rectangles for all Animation Frames
            new Rectangle((int)(-7f), (int)(-8f), (int)( 16f), (int)( 16f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f))
        };
    }
}
