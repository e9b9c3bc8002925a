/*
 * Runs an invisible rectangular area that damages players, active only while the object is within
 * player reach. PostTick asks the PlayerSpawner whether the object's sector is in reach. When that
 * answer changes, PostTick invalidates the object in the collision manager so the attack box and
 * its type are read again. Reset builds the damage info from RawDamage, and the damage ID is
 * refreshed after each collision.
 */
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using System.ComponentModel;
using Paris.Damage;

namespace Paris.Game.Actor.Objects
{
    public class HazardZone : GameObject2d
    {
        /// <summary>
        /// Relative to Position. The default covers 20 by 20 units centred on the object.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Zone to inflict damage"), Category("Instance")]
        public Rectangle Zone { get; set; }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Raw Damage"), Category("Instance")]
        public float RawDamage { get; set; }

        /// <summary>
        /// Reach state from the last PostTick. It starts true on Reset, so the zone is live until
        /// the first check says otherwise.
        /// </summary>
        bool wasInReach;

        public HazardZone()
        {
            RawDamage = 10f;
            Zone = new Rectangle(-10, -10, 20, 20);
        }

        public override void Reset()
        {
            base.Reset();
            wasInReach = true;
            // RawDamage changes take effect only at the next Reset, since the damage info is built
            // here.
            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.None);
        }

        public override void PostTick(float deltaTime)
        {
            base.PostTick(deltaTime);

            PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            var inReach = playerSpawner.IsObjectInPlayerReach(sectorPos);
            if (inReach != wasInReach)
            {
                wasInReach = inReach;
                // The object is only invalidated when reach changes, not on every frame.
                Scene2d.Active.CollisionManager.InvalidateGameObject(this);
            }
        }

        public override CollisionMask GetAttackBoxType()
        {
            if (!wasInReach)
                return CollisionMask.None;

            return CollisionMask.Player;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Hazard;
        }

        public override Rectangle GetAttackBox()
        {
            
            // In the editor the box is always returned, so RenderEditor can draw it.
            if (!ContextManager.Singleton.EditorMode && !wasInReach)
                return Rectangle.Empty;
            Vector2 p = Position2D;
            Rectangle attBox = Zone;
            // For example, Position (100, 50) with the default zone gives (90, 40, 20, 20). The
            // float position is truncated by the int casts.
            attBox.X += (int)p.X;
            attBox.Y += (int)p.Y;
            return attBox;
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);
            // A new ID after each hit lets receivers that skip processed IDs, as HazardPiston
            // does, treat the next contact as a new hit.
            attackBoxDmgInfo.RefreshID();
        }

        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\Hazard";
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                Renderer renderer = Renderer.Singleton;
                var areZone = GetAttackBox();
                renderer.DrawRectangle(areZone, Color.Red);
            }
        }
    }


}
