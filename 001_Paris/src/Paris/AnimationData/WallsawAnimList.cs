/*
 * Enumerates wall saw clips: two saw clips come first, then the track pieces, grouped by
 * orientation.
 */
namespace Paris.AnimationData
{
    public enum WallsawAnimList
    {
        SawHorizontalIdle,
        SawHorizontalBounceturn,
        SawtrackHorizontalBackleft,
        SawtrackHorizontalBackmiddle,
        SawtrackHorizontalBackright,
        SawtrackHorizontalFontleft,
        SawtrackHorizontalFontmiddle,
        SawtrackHorizontalFontright,
        /// <summary>
        /// Vertical track pieces start at 8, after the six horizontal pieces at values 2 to 7.
        /// </summary>
        SawtrackVerticalBackbottom,
        SawtrackVerticalBackmiddle,
        SawtrackVerticalBacktop,
        SawtrackVerticalFontbottom,
        SawtrackVerticalFontmiddle,
        SawtrackVerticalFonttop
    }
}
