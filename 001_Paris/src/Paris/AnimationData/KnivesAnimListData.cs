/*
 * Provides a fixed table of 108 rectangles, read by position with one per animation frame in
 * order; nothing is computed at runtime. Each entry is built from float literals cast to int,
 * which in C# truncates toward zero, but every literal here is already whole, so the casts leave
 * the values unchanged. Because lookup is positional, inserting or removing one entry shifts the
 * meaning of every entry after it.
 */
using Paris.Engine.Graphics.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Game.Data;
using Paris.Engine.Audio;

namespace Paris.AnimationData
{
    /// <summary>
    /// Static holder whose only state is the table below, so it has no instances. The runtime fills
    /// the table once, before the type is first used, and it is reached only through the class
    /// name.
    /// </summary>
    public static class KnivesAnimListData
    {
        /// <summary>
        /// Each Rectangle takes X, Y, Width and Height. Every entry here has X = -20, so a box
        /// starts 20 units left of the reference point and reaches Width - 20 to its right. For
        /// example, the first entry spans -20 to 29 across and, with Y = -4 and Height = 7, spans
        /// -4 to 3 down. Y is close to minus half the height, so the boxes sit nearly centred
        /// vertically on that point. readonly fixes only the array reference: slots can still be
        /// reassigned, and because the field is static every reader would see such a change.
        /// </summary>
        public static readonly Rectangle[] ATTACKBOX_INFO = new Rectangle[] {  //Defines Rectangles for all Animation Frames
            new Rectangle((int)(-20f), (int)(-4f), (int)( 49f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 46f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 47f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-9f), (int)( 61f), (int)( 18f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 47f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 94f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 54f), (int)( 12f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 52f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-2f), (int)( 39f), (int)( 6f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 38f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 42f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-2f), (int)( 83f), (int)( 6f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 65f), (int)( 13f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 64f), (int)( 15f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 51f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 41f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 47f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 57f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 45f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 65f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-13f), (int)( 54f), (int)( 27f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 47f), (int)( 14f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 50f), (int)( 14f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 42f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-14f), (int)( 74f), (int)( 30f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 53f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 55f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-2f), (int)( 78f), (int)( 5f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 45f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 50f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 43f), (int)( 12f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 50f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-2f), (int)( 50f), (int)( 5f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 48f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 85f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 89f), (int)( 15f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 83f), (int)( 14f)),
            new Rectangle((int)(-20f), (int)(-8f), (int)( 60f), (int)( 17f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 47f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 48f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 47f), (int)( 12f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 53f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 86f), (int)( 12f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 54f), (int)( 12f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 67f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-8f), (int)( 61f), (int)( 16f)),
            new Rectangle((int)(-20f), (int)(-9f), (int)( 50f), (int)( 18f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 52f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-10f), (int)( 57f), (int)( 20f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 52f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 58f), (int)( 14f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 46f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 50f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-12f), (int)( 105f), (int)( 26f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 50f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-13f), (int)( 50f), (int)( 25f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 45f), (int)( 15f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 66f), (int)( 12f)),
            new Rectangle((int)(-20f), (int)(-10f), (int)( 53f), (int)( 20f)),
            new Rectangle((int)(-20f), (int)(-14f), (int)( 45f), (int)( 30f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 43f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 54f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 53f), (int)( 12f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 39f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 50f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 40f), (int)( 6f)),
            new Rectangle((int)(-20f), (int)(-9f), (int)( 56f), (int)( 18f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 51f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-13f), (int)( 59f), (int)( 17f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 43f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 47f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 80f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-9f), (int)( 51f), (int)( 19f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 52f), (int)( 13f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 44f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 45f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-10f), (int)( 70f), (int)( 18f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 48f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 43f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 52f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 48f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-6f), (int)( 58f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-8f), (int)( 52f), (int)( 17f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 47f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 43f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 45f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 57f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 54f), (int)( 15f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 47f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 50f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-10f), (int)( 60f), (int)( 23f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 76f), (int)( 11f)),
            new Rectangle((int)(-20f), (int)(-10f), (int)( 79f), (int)( 20f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 47f), (int)( 8f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 56f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 56f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 55f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 82f), (int)( 15f)),
            new Rectangle((int)(-20f), (int)(-3f), (int)( 49f), (int)( 7f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 44f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 47f), (int)( 9f)),
            new Rectangle((int)(-20f), (int)(-4f), (int)( 42f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 53f), (int)( 13f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 71f), (int)( 18f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 53f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 73f), (int)( 13f)),
            new Rectangle((int)(-20f), (int)(-5f), (int)( 66f), (int)( 10f)),
            new Rectangle((int)(-20f), (int)(-7f), (int)( 84f), (int)( 15f))
        };
    }
}
