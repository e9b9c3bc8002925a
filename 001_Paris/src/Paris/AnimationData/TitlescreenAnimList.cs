/*
 * Enumerates title screen clips, where each cycle member pairs with an intro member.
 */
namespace Paris.AnimationData
{
    public enum TitlescreenAnimList
    {
        MenusMoondust,
        MenusTitleflinthookCycle,
        MenusTitleflinthookIntro,
        MenusTitlestarCycle,
        MenusTitlestarIntro
    }
}
