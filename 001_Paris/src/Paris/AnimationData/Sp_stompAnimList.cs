/*
 * Enumerates stomp animation clips, with implicit values from StompIdle (0) to StompHitWall (6).
 */
namespace Paris.AnimationData
{
    public enum Sp_stompAnimList
    {
        StompIdle,
        StompAttackDown,
        StompAttackRight,
        StompAttackUp,
        StompBackInPlace,
        StompGoingBack,
        StompHitWall
    }
}
