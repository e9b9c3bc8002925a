/*
 * Enumerates spike trap clips grouped by state, each with Left, Middle and Right pieces, so
 * OnMiddle is 7.
 */
namespace Paris.AnimationData
{
    public enum SpikestrapAnimList
    {
        BackToOffLeft,
        BackToOffMiddle,
        BackToOffRight,
        OffLeft,
        OffMiddle,
        OffRight,
        OnLeft,
        OnMiddle,
        OnRight,
        WarningLeft,
        WarningMiddle,
        WarningRight
    }
}
