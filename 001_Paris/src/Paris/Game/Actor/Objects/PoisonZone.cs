/*
 * Defines an invisible sensor that poisons players inside a rectangle placed relative to its
 * position. PostTick asks the scene's player spawner whether the zone's sector is in player reach.
 * When that answer changes, the zone tells the collision manager to read its attack box again. Out
 * of reach, both the attack box type and the box itself are empty; in reach, a zero-damage POISON
 * hit is dealt, and players it touches get IsPoisoned set.
 */
namespace Paris.Game.Actor.Objects
{
    using Paris;
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Engine.Graphics;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.CompilerServices;
    using Microsoft.Xna.Framework;

    public class PoisonZone : GameObject2d
    {
        private bool wasInReach;

        public PoisonZone()
        {
            // Default zone is 20 × 20, centred on the object's position.
            this.Zone = new Rectangle(-10, -10, 20, 20);
        }

        public override CollisionMask GetAttackBoxType()
        {
            if (!this.wasInReach)
            {
                return CollisionMask.NONE;
            }
            return CollisionMask.ATTACK_BOX_DAMAGE;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.SENSOR;
        }

        public override Rectangle GetAttackBox()
        {
            // In the editor the box is returned even when out of reach, so RenderEditor can always
            // draw it.
            if (!ContextManager.Singleton.EditorMode && !this.wasInReach)
            {
                return Rectangle.Empty;
            }
            Vector2 vector = base.Position2D;
            Rectangle zone = this.Zone;
            // Casting the position to int truncates it, so the box moves in whole pixels.
            zone.X += (int) vector.X;
            zone.Y += (int) vector.Y;
            return zone;
        }

        public override string GetEditorTexture()
        {
            return @"Editor\Objects\Hazard";
        }

        public override void PostTick(float deltaTime)
        {
            base.PostTick(deltaTime);
            PlayerSpawner playerSpawner = (PlayerSpawner) Scene2d.Active.PlayerSpawner;
            if (playerSpawner != null)
            {
                bool inReach = playerSpawner.IsObjectInPlayerReach(this.sectorPos);
                if (inReach != this.wasInReach)
                {
                    this.wasInReach = inReach;
                    // The attack box depends on wasInReach, so the collision manager must reload
                    // it on every change.
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                }
            }
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            if (base.Selected)
            {
                Renderer singleton = Renderer.Singleton;
                Rectangle attackBox = this.GetAttackBox();
                singleton.DrawRectangle(attackBox, Microsoft.Xna.Framework.Color.Indigo);
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Starts in reach, so the box is live from the first frame until the next PostTick
            // checks.
            this.wasInReach = true;
            // The hit carries no damage and only the POISON flag. DamageID is set to int.MinValue.
            this.attackBoxDmgInfo = new DamageInfo(this, 0f, DamageFlag.POISON) { DamageID = -2147483648 };
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);
            if (attackee is Player)
            {
                ((Player) attackee).IsPoisoned = true;
            }
        }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Zone to inflict poison damage")]
        public Rectangle Zone { get; set; }
    }
}
