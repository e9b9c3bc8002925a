using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor.Projectiles
{
    /// <summary>
    /// The Bomber's bomb: dropped from the bomber, it falls under gravity and blows up on the
    /// first ground or wall it meets.
    /// </summary>
    public class Bomb : Projectile
    {
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            if (stateStep == FSM.StateStep.Enter && BodyComponent != null)
            {
                BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            if (stateStep == FSM.StateStep.Enter && IsVisibleOnScreen)
                Scene2d.Active.ApplyGeneralCameraShake(new Vector2(2f, 2f), 0.2f);
        }
    }
}
