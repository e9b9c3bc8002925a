/*
 * Lists six starfield item kinds, stars by size and then nebula and planet; the hidden Count is 6.
 */
using System.ComponentModel;

namespace Paris.Game.Effects
{
    public enum StarfieldItemTypes
    {
        SmallStar,
        MediumStar,
        BigStar,
        HugeStar,
        Nebula,
        Planet,

        [Browsable(false)]
        Count
    }
}
