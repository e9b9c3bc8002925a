/*
 * Contract for projectiles that can be deflected or killed; it exposes their body, attack damage
 * info and friendliness.
 */
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Physic;

namespace Paris.Game.Actor.Projectiles
{
	public interface IDeflectable
	{
		bool IsFriendly { get; }
		RigidBody BodyComponent { get; }
		DamageInfo GetAttackBoxDamageInfo();
		bool Deflect();
		void Kill();
	}
}
