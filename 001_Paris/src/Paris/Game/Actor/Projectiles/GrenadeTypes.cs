/*
 * Grenade kinds; Count is 2, the number of members declared before it.
 */
namespace Paris.Game.Actor.Projectiles
{
	public enum GrenadeTypes
	{
		Normal,
		Ghost,
		Count,
	}
}
