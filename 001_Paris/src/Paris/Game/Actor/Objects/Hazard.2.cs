/*
 * Damaging animated object that hurts only players, using piercing damage of RawDamage and an
 * attack box taken from the current animation frame. Reset builds the damage record, and after
 * each attack-box hit the record's ID is refreshed through RefreshID.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.GameObject;
using Paris.Engine.Physic;
using Paris.Engine.Scene;

namespace Paris.Game.Actor.Objects
{
    public class Hazard : AnimatedGameObject
    {
        [Description("Raw Damage")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
        [Category("Class")]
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
        private float rawDamage = 10;

        public override void Reset()
        {
            base.Reset();
            // Rebuilt on every reset, so a RawDamage value changed since the last reset takes
            // effect here.
            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.Pierce);
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Player; 
        }

        public override Rectangle GetAttackBox()
        {
            // The hit area follows the animator's current frame rather than a fixed rectangle.
            return this.Animator.GetAttackBox();
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            //The reason hazard is a game object group is because spikestrap splits into one object per tile,
            //but it needs to not hurt the player more than once.
            return GameObjectGroup.GroupType.Enemy;
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);

            // Runs after the base handling, so the hit just dealt is reported with the record's
            // previous ID.
            this.attackBoxDmgInfo.RefreshID();
        }
    }
}
