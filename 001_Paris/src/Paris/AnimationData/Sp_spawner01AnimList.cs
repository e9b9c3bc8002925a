/*
 * Enumerates spawner animation clips: body clips take values 0–4 and egg clips take 5–7.
 */
namespace Paris.AnimationData
{
    public enum Sp_spawner01AnimList
    {
        Spawner01Idle,
        Spawner01PrePuke,
        Spawner01Puke,
        Spawner01PukeEnd,
        Spawner01Turn,
        Spawner01EggGrowing,
        Spawner01EggIdle,
        Spawner01EggRushing
    }
}
