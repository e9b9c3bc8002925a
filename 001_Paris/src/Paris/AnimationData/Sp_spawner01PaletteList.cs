/*
 * Palette choices for the spawner: Default is 0 and Flash is 1.
 */
namespace Paris.AnimationData
{
    public enum Sp_spawner01PaletteList
    {
        Default,
        Flash
    }
}
