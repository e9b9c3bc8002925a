/*
 * Provides a fixed table of 100 rectangles, one per animation frame by position, giving each
 * frame's attack box as X, Y, Width and Height. Every entry has zero width and height, so no
 * frame's box covers any area. Only one entry differs from all zeros, and it places its empty box
 * at -275, -124. The float literals are cast to int, which keeps each value unchanged because all
 * of them are whole. Lookup is positional, so adding or removing an entry shifts every later
 * frame's box.
 */
using Paris.Engine.Graphics.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Game.Data;
using Paris.Engine.Audio;

namespace Paris.AnimationData
{
    /// <summary>
    /// Static class holding only the table, which the runtime initialises once before first use; no
    /// instance exists, and no member here changes the table.
    /// </summary>
    public static class PlayerAnimListData
    {
        /// <summary>
        /// The entry at -275, -124 still has zero area. However, XNA's Rectangle.IsEmpty is true
        /// only when X, Y, Width and Height are all zero, so a test with IsEmpty treats that entry
        /// as non-empty while every other entry reports empty. Contains for any point is still
        /// false for it, because X &lt;= px &lt; X + Width has no solution when Width is 0.
        /// readonly covers only the array reference: individual slots can be reassigned, and the
        /// static field shares any such change with every reader.
        /// </summary>
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[] {  //Defines Rectangles for all Animation Frames
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)(-275f), (int)(-124f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f)),
            new Rectangle((int)( 0f), (int)( 0f), (int)( 0f), (int)( 0f))
        };
    }
}
