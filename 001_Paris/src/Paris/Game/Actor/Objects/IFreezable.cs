/*
 * Contract for objects that can be frozen for a duration, with a friendly flag.
 */
namespace Paris.Game.Actor.Objects
{
	public interface IFreezable
	{
		void Freeze(float duration, bool friendly);
	}
}
