/*
 * Enumerates splash effect clips; most liquids order Enter, In, Exit, but the blood group puts
 * ExitBlood before InBlood.
 */
namespace Paris.AnimationData
{
    public enum SplasheffectsAnimList
    {
        EnterWater,
        InWater,
        ExitWater,
        EnterLava,
        InLava,
        ExitLava,
        EnterWaterGreen,
        InWaterGreen,
        ExitWaterGreen,
        EnterBlood,
        ExitBlood,
        InBlood,
        WaterSplashbig,
        WaterSplashsmall
    }
}
