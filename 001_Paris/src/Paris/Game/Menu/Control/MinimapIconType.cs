/*
 * Lists the 35 minimap icon kinds, with Count closing the list at 35. The enum is internal to its
 * assembly because it has no access modifier.
 */
namespace Paris.Game.Menu.Control
{
    enum MinimapIconType
    {
        Battle,
        BigTreasure,
        Boss,
        BossTreasure,
        /// <summary>
        /// Horizontal and vertical passages each have an open door, a locked door and a wall icon.
        /// </summary>
        DoorH,
        DoorHLocked,
        WallH,
        DoorV,
        DoorVLocked,
        WallV,
        DevilDeal,
        ErrorLoading,
        Hardcore,
        Hero,
        Key,
        Library,
        Room,
        Shop,
        Shrine,
        Start,
        Traversal,
        SmallTreasure,
        MediumTreasure,
        Helm,
        UnvisitedRoom,
        Tipsman,
        CursedShrine,
        Executioner,
        Gambling,
        FoodShop,
        SubweaponShop,
        PerkCard,
        SecretStash,
        FreeFood,
        MapDisabled,

        Count
    }
}
