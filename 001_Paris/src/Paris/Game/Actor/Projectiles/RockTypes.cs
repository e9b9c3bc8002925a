/*
 * Rock sizes from Dust to Large; Count equals 5, the number of sizes.
 */
namespace Paris.Game.Actor.Projectiles
{
	public enum RockTypes
	{
		Dust,
		Tiny,
		Small,
		Medium,
		Large,
		Count,
	}
}
