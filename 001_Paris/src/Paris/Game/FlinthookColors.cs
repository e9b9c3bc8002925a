using Microsoft.Xna.Framework;

namespace Paris.Game
{
    /// <summary>
    /// The game's palette, shared by menus, the HUD and effects.
    /// </summary>
    public static class FlinthookColors
    {
        public static readonly Color Gold = new Color(255, 200, 40);
        public static readonly Color Pink = new Color(255, 84, 148);
        public static readonly Color Mint = new Color(62, 220, 160);
        public static readonly Color DarkTealGrey = new Color(74, 104, 112);
        public static readonly Color SpaceBackground = new Color(16, 14, 36);
        public static readonly Color CursedInner = new Color(182, 97, 243);
        public static readonly Color CursedBackground = new Color(89, 10, 173);

        /// <summary>
        /// The inline code that makes the text after it take the colour, as "|cRRGGBBAA|".
        /// </summary>
        public static string ToTributeTextCode(Color color)
        {
            return string.Format("|c{0:X2}{1:X2}{2:X2}{3:X2}|", color.R, color.G, color.B, color.A);
        }
    }
}
