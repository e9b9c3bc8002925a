/*
 * Enumerates tutorial ending clips; the two later lighthouse members follow the island clips at
 * values 7 and 8.
 */
namespace Paris.AnimationData
{
    public enum TutorialendingAnimList
    {
        TutoendingLighthouseGwarlock,
        TutoendingLighthouseLight,
        Island0,
        Island1Nohovering,
        Island2,
        Island3,
        Island4,
        TutoendingLighthouseGwarlockLoop,
        TutoendingLighthouseGwarlockHide
    }
}
