/*
 * Enumerates wagon clips: wagon states, pullring states and Wagon2 states, then WagonsNope01 and
 * Pullring at 11 and 12.
 */
namespace Paris.AnimationData
{
    public enum WagonAnimList
    {
        ClosedIdle,
        Closing,
        OpenedIdle,
        Opening,
        PullringPopout,
        PullringIdle,
        PullringPopin,
        Wagon2ClosedIdle,
        Wagon2Closing,
        Wagon2OpenedIdle,
        Wagon2Opening,
        WagonsNope01,
        Pullring
    }
}
