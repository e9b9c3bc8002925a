/*
 * Implements IItemSpawner by forwarding each spawn request, with its count and burst speed ratio,
 * unchanged to Pickup.SpawnMany.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;

namespace Paris.Game.Actor;

public class PickupItemSpawner : IItemSpawner
{
    public void Spawn(GameObject2d creator, Vector3 position, int count, ItemInfo itemInfo, float dropBurstSpeedRatio)
    {
        Pickup.SpawnMany(creator, position, count, itemInfo, dropBurstSpeedRatio);
    }
}
