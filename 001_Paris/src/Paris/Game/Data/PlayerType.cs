/*
 * Lists the two player characters; Count equals 2, the number before it.
 */
namespace Paris.Game.Data
{
    public enum PlayerType
    {
        King,
        Empress,
        Count
    }
}
