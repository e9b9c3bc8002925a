/*
 * Gives a projectile a life timer that both gates its attack box and ends its life, with an
 * optional lobbed arc for heavy shots and flames where it dies. StateIdle resets and advances the
 * timer, IsActivated compares it with the class settings, and GetAttackBox uses that to hide the
 * hit area during the early part of the flight.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor.Projectiles
{
    /// <summary>
    /// Cannon shot, straight or lobbed. It only hurts once a share of its life has passed, so it
    /// cannot hit the cannon that fires it, and dies when its life runs out. An incendiary ball
    /// leaves a trail of flames where it dies.
    /// </summary>
    public class CannonBall : Projectile
    {
        /// <summary>
        /// Seconds spent in Idle since Idle was last entered: reset to zero on Enter and grown on
        /// each Update.
        /// </summary>
        private float aliveTimer;

        [Category("Class")]
        [Description("Share of the life after which the ball hurts (0 to 1).")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float ActivatedTimeRatio { get; set; }

        [Category("Class")]
        [Description("Life of the ball in seconds; 0 lives until it hits something.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float AliveTime { get; set; }

        [Category("Class")]
        [Description("Leaves flames where it dies.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public bool IsIncendiary { get; set; }

        private bool IsActivated
        {
            // A zero or negative life makes the ball hurt at once. Example: AliveTime 2 and ratio
            // 0.25 give a harmless first 0.5 s, after which the ball hurts until it dies at 2 s.
            get { return AliveTime <= 0f || aliveTimer >= AliveTime * ActivatedTimeRatio; }
        }

        public override Rectangle GetAttackBox()
        {
            return IsActivated ? base.GetAttackBox() : Rectangle.Empty;
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    aliveTimer = 0f;
                    // Only shots flagged Heavy get the lobbed arc; other shots keep the motion
                    // they were given at launch.
                    if (BodyComponent != null && (Flags & BulletFlags.Heavy) != 0)
                    {
                        Vector3 speed = BodyComponent.Displacement.Speed;
                        BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * BulletData.LOBBED_CANNONBALL_GRAVITY_ACCEL_FACTOR + new Vector3(BulletData.LOBBED_CANNONBALL_BASE_ACCEL, 0f, 0f);
                        // The horizontal cap is the launch X speed, read before the acceleration
                        // is changed, while the fall is capped at a scaled share of the normal
                        // gravity maximum.
                        BodyComponent.Displacement.MaxSpeed = new Vector3(speed.X, PlayerSettings.GRAVITY_MAX.Y * BulletData.LOBBED_CANNONBALL_GRAVITY_SPEED_FACTOR, 0f);
                    }
                    break;
                case FSM.StateStep.Update:
                    aliveTimer += deltaTime;
                    // Kill is only asked for while the ball is still in Idle, once a positive life
                    // has run out.
                    if (AliveTime > 0f && aliveTimer >= AliveTime && fsm.IsInState((byte)States.Idle))
                        Kill();
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            // The flames spawn once, on entering Dead, at the ball's last position and facing, and
            // belong to the same owner.
            if (stateStep == FSM.StateStep.Enter && IsIncendiary)
                FlameTrailSpreader.Spawn(Owner, Position, IsFacingRight, false);
        }
    }
}
