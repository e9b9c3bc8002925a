/*
 * Lists the five hub menu entries; Count is 5.
 */
namespace Paris.Game.Menu
{
    public enum HubItems
    {
        Bounty,
        Challenges,
        Lore,
        Relic,
        BlackMarket,

        Count
    }
}
