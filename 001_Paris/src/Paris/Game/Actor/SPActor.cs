using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Base of the game's actors that can be hit: it turns away hits that do no damage, with the
    /// deflect effect and sound. Character and the machines that are not characters derive from it.
    /// </summary>
    public class SPActor : Actor2d
    {
        /// <summary>
        /// Effect spawned where a deflected hit lands.
        /// </summary>
        public virtual GameFX.Types DeflectFXType
        {
            get { return GameFX.Types.HitSolid; }
        }

        /// <summary>
        /// Shows a hit as deflected: the effect at the overlap of the attack box and the given box,
        /// the deflect sound, and a deflectable attacker sent back.
        /// </summary>
        protected virtual void DeflectDamage(GameObject2d hurtFrom, DamageInfo dmg, Rectangle box)
        {
            if (hurtFrom == null)
                return;

            Rectangle attackBox = hurtFrom.GetAttackBox();
            if (attackBox.Intersects(box))
                GameFX.Spawn(DeflectFXType, attackBox, box);
            else
                GameFX.Spawn(DeflectFXType, hurtFrom.Position);

            AudioManager.Singleton.PlaySound((int)SndID.HeroBulletsHitShield, -1);

            IDeflectable deflectable = hurtFrom as IDeflectable;
            if (deflectable != null)
                deflectable.Deflect();
        }
    }
}
