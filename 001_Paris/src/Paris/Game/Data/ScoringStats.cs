/*
 * Names the nine statistics used in scoring, with Count closing the list at value 9.
 */
using Microsoft.Xna.Framework;

namespace Paris.Game.Data
{
    public enum ScoringStats
    {
        HighestCombo,
        DamageTaken,
        EnemyKilled,
        RoomsExplored,
        CreditsCollected,
        MissionsCompleted,
        RelicsCollected,
        CursesCollected,
        SecondsSpent,
        Count
    }
}
