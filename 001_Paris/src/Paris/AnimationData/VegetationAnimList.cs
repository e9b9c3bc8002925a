/*
 * Enumerates vegetation clips as three sets of three variants each, with values 0 to 8.
 */
namespace Paris.AnimationData
{
    public enum VegetationAnimList
    {
        Basic01,
        Basic02,
        Basic03,
        Mines01,
        Mines02,
        Mines03,
        Warship01,
        Warship02,
        Warship03
    }
}
