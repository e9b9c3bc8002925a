/*
 * Holds fixed integers for scoring. There are bonus amounts for gold, cores, combos, kills,
 * curses, explored rooms and relics, penalty amounts for damage and elapsed time, and the
 * ScoreStatLocs table.
 */
namespace Paris.Game.Data
{
    class ScoringSettings
    {
        public static readonly int[] ScoreStatLocs = new int[] { 987, 988, 989, 990, 991, 992, 993, 994, 995 };

        //-=RUN=-

        public const int GOLD_BONUS_AMOUNT = 1;
        public const int CORE_BONUS_AMOUNT = 2500;
        public const int COMBO_BONUS_AMOUNT = 10;
        public const int ENEMY_KILL_BONUS_AMOUNT = 5;
        public const int CURSE_BONUS_AMOUNT = 500;
        public const int ROOM_EXPLORATION_BONUS_AMOUNT = 50;
        public const int RELIC_BONUS_AMOUNT = 100;

        public const int DAMAGE_PENALTY_AMOUNT = 1;

        public const int TIME_PENALTY_INTERVAL_SECONDS = 2;
        public const int TIME_PENALTY_AMOUNT = 1;
    }
}
