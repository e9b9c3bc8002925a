/*
 * Holds a static table of five attack-box rectangles, one per animation frame by position; every
 * entry is all zeros, so no frame's box has a position or any area.
 */
using Paris.Engine.Graphics.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Game.Data;
using Paris.Engine.Audio;

namespace Paris.AnimationData
{
    public static class BomberAnimListData
    {
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[] {  //Defines Rectangles for all Animation Frames
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f))
        };
    }
}
