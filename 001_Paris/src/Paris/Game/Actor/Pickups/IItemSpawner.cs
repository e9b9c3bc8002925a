/*
 * Contract for spawning a count of items of one ItemInfo at a position, on behalf of a creating
 * GameObject2d.
 */
using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Game.Data;

namespace Paris.Game.Actor.Pickups
{
	public interface IItemSpawner
	{
		void Spawn(GameObject2d creator, Vector3 position, int count, ItemInfo itemInfo, float dropBurstSpeedRatio);
	}
}
