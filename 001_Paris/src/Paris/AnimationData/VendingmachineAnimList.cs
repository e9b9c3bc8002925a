/*
 * Enumerates shop platform clips; the Bg50percent members mirror WindowIdle and WindowOpen at
 * values 3 and 4.
 */
namespace Paris.AnimationData
{
    public enum VendingmachineAnimList
    {
        ShopPlatformBottom,
        ShopPlatformWindowIdle,
        ShopPlatformWindowOpen,
        ShopPlatformWindowIdleBg50percent,
        ShopPlatformWindowOpenBg50percent
    }
}
