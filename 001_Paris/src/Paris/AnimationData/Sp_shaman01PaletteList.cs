/*
 * Palette choices for the shaman: Default is 0 and Flash is 1.
 */
namespace Paris.AnimationData
{
    public enum Sp_shaman01PaletteList
    {
        Default,
        Flash
    }
}
