/*
 * Runs a piston hazard that keeps HazardSpout's idle timer and direction-based box rotation but
 * uses its own animations and hit handling. Its vulnerability box is rotated the same way as the
 * attack box. DoDamage handles each damage ID once, deflects IDeflectable attackers, spawns a hit
 * effect for players, and returns false. StateSpout steps CutterUp, then CutterUpIdle, then
 * CutterDown by incrementing CurrentAnimation, so these must stay consecutive in PistonAnimList.
 * After CutterDown finishes, the piston returns to Idle.
 */
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.Damage;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
    class HazardPiston : HazardSpout
    {
        public override void Init()
        {
	        base.Init();
        }
        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.ActorAttackbox;
        }

        public override Microsoft.Xna.Framework.Rectangle GetVulnerabilityBox()
        {
            var ret = Animator.GetVulnerabilityBox();
            // The box is moved into coordinates relative to Position before TurnRect rotates it
            // around the origin, then moved back to world space.
            ret = ParisMath.OffsetExt(ret, -Position);
            return ParisMath.OffsetExt(TurnRect(ret, Direction), Position);
        }

        #region Public Overiden Methods

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // A damage ID that was already recorded is ignored, so one attack touching the piston
            // over several frames is handled once.
            if (HitAlreadyProcessed(dmg.DamageID))
                return false;

            AddHitToProcessed(dmg.DamageID);

            // Deflectable attackers are deflected; players only get a solid-hit effect. Any other
            // attacker only has its ID recorded.
            if (hurtFrom is IDeflectable)
            {
                (hurtFrom as IDeflectable).Deflect();
            }
            else if (hurtFrom is Player)
            {
                GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.GetAttackBox(), GetVulnerabilityBox());
            }

            // Returns false in every branch.
            return false;
        }

        #region States Methods

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // The base Enter is not called, so the piston keeps its animator visible and
                    // unpaused, unlike HazardSpout's idle state.
                    mTimer = 0;
                    // In the editor the raised cutter pose is shown instead of the idle pose.
                    if (!ContextManager.Singleton.EditorMode)
                        Animator.CurrentAnimation = (int)PistonAnimList.Idle;
                    else
                        Animator.CurrentAnimation = (int)PistonAnimList.CutterUpIdle;
                    UpdateAnimationRotation();
                    break;
                case FSM.StateStep.Tick:
                    // The base tick counts mTimer up to SpoutDelay and then changes to Spout.
                    base.StateIdle(stateStep, deltaTime);
                    break;
                default:
                    break;
            }
        }

        public override void StateSpout(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)PistonAnimList.CutterUp;
                    UpdateAnimationRotation();
                    break;
                case FSM.StateStep.Tick:
                    var currentAnim=((PistonAnimList)Animator.CurrentAnimation);
                    switch (currentAnim)
                    {
                        case PistonAnimList.CutterUp:
                            if (Animator.Finished)
                            {
                                ++Animator.CurrentAnimation;
                                UpdateAnimationRotation();
                            }
                            break;
                        case PistonAnimList.CutterUpIdle:
                            // The hold pose stays until mTimer exceeds SpoutDuration. The other
                            // two animations advance when they finish.
                            if (mTimer > SpoutDuration)
                            {
                                ++Animator.CurrentAnimation;
                                UpdateAnimationRotation();
                            }
                            else
                            {
                                mTimer += deltaTime;
                            }
                            break;
                        case PistonAnimList.CutterDown:
                            if (Animator.Finished)
                            {
                                mFsm.ChangeState((byte)HazardSpoutStates.Idle);
                            }
                            break;
                        default:
                            // Any animation outside the three cutter animations throws, so Spout
                            // must only run with one of them current.
                            throw new global::System.IndexOutOfRangeException();

                    }
                    break;
                case FSM.StateStep.Leave:      
                    break;
                default:
                    break;
            }
        }

        #endregion
    #endregion

    }
}
