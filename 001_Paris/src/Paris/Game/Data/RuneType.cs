/*
 * Lists six rune types; None is 6, and the hidden Count equals it.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
    public enum RuneType
    {
        Blessing,
        Protection,
        Nourish,
        Feast,
        Wealth,
        Prosperity,

        None,

        [Browsable(false)]
        Count = None
    }
}
