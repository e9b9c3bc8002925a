/*
 * Hazard is an animated object that damages players through the attack box of its current
 * animation frame. Reset builds its damage info from RawDamage with flinching disabled. After each
 * attack-box collision the damage info gets a refreshed ID.
 */
namespace Paris.Game.Actor.Objects
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using Microsoft.Xna.Framework;
    using Paris.Engine;
    using Paris.Engine.Scene;
    using Paris.Engine.Physic;
    using global::System.ComponentModel;
    using Paris.Engine.GameObject;

    public class Hazard : AnimatedGameObject
    {
        /// <summary>
        /// Read only when Reset builds the damage info, so a changed value takes effect at the next
        /// Reset.
        /// </summary>
        private float rawDamage = 10.0f;

        [Category("Class"), Description("Raw Damage")]
        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.CLASS_TEMPLATE)]
        public float RawDamage
        {
            get
            {
                return rawDamage;
            }
            set
            {
                rawDamage = value;
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Rebuilt on every Reset so that the current RawDamage is used. DISABLE_DAMAGE_FLINCH
            // is passed with it.
            this.attackBoxDmgInfo = new DamageInfo(this, this.RawDamage, DamageFlag.DISABLE_DAMAGE_FLINCH);
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Player;
        }

        public override Rectangle GetAttackBox()
        {
            // The hit area follows the animator's current frame, so it changes as the animation
            // plays.
            return this.Animator.GetAttackBox();
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.CheckAttackBoxCollisions;
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);
            // The base class handles the hit first. The shared damage info then gets its ID
            // refreshed before the next contact.
            this.attackBoxDmgInfo.RefreshID();
        }
    }
}
