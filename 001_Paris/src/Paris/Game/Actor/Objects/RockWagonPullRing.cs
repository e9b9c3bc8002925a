/*
 * Defines a hook ring on a RockWagon that is exposed to the hook only while the space around it is
 * clear. States follow the States enum: Idle hides the ring and turns off its collision, Exposed
 * makes it hookable, and Dead hides it for good. Each tick both Idle and Exposed check
 * HasEnoughSpace and move to the other state when the answer flips. A HookPullEnd calls PullOpen
 * on the linked wagon and kills the ring. The ring deactivates itself as soon as the wagon is
 * missing, inactive, or no longer points to this ring.
 */
namespace Paris.Game.Actor.Objects
{
    using Paris;
    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Engine.Messaging;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.System.FSM;
    using global::System;

    public class RockWagonPullRing : Actor2d
    {
        public const string PROJECT_TEMPLATE = @"Objects\Platforms\RockWagon\RockWagonPullRing";

        protected override void AddStates()
        {
            base.AddStates();
            base.fsm.AddState(new FSM.State(this.StateIdle));
            base.fsm.AddState(new FSM.State(this.StateExposed));
            base.fsm.AddState(new FSM.State(this.StateDead));
        }

        public override void CreateBody()
        {
            base.CreateBody();
            if (base.BodyComponent != null)
            {
                base.BodyComponent.CollisionType = CollisionMask.ATTACK_BOX_HOOKABLE;
                base.BodyComponent.CollideWith = CollisionMask.HOOK;
            }
        }

        private bool HasEnoughSpace()
        {
            Microsoft.Xna.Framework.Rectangle rect = base.BodyComponent.GetCollisionAtWorldPos();
            // Inflate widens both sides by 12, so a 16-pixel-wide body is tested as 40 pixels wide
            // with the same height.
            rect.Inflate(12, 0);
            Microsoft.Xna.Framework.Vector2 vector;
            // Any overlap with a platform, goal, trigger or wall counts as blocked. The out vector
            // is not used.
            return !Scene2d.Active.CollisionManager.IsRectCollidingWithPlayfield(rect, PlayfieldMask.PLATFORM | PlayfieldMask.GOAL | PlayfieldMask.TRIGGER | PlayfieldMask.WALL, false, false, out vector);
        }

        public void Kill()
        {
            base.fsm.ChangeState(2);
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            // Only an Exposed ring (state 1) notifies a hook whose owner's CollideWith includes
            // the hookable mask.
            if (base.fsm.IsInState(1) && ((otherBody.Owner != null) && ((otherBody.CollideWith & CollisionMask.ATTACK_BOX_HOOKABLE) != CollisionMask.NONE)))
            {
                base.SendMessage(otherBody.Owner, 0x10, new HookMessageInfo(childBody));
            }
            return base.OnCollision(childBody, otherBody);
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            // Suspending the scene runs Reset, so the space check picks the state again from
            // scratch.
            this.Reset();
        }

        public override void ProcessMessage(global::Paris.Engine.ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
            RockWagon childLink = null;
            MessageType type = (MessageType) messageType;
            if (type == MessageType.HookPullEnd)
            {
                // Any other link type is skipped, but the ring is still killed.
                childLink = base.Link as RockWagon;
                if (childLink != null)
                {
                    childLink.PullOpen();
                }
                this.Kill();
            }
        }

        public void Revive()
        {
            base.fsm.ChangeState(0);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            RockWagon link = base.Link as RockWagon;
            // The ring must still be the wagon's current PullRing; once the wagon swaps rings or
            // goes inactive, this one clears its link and deactivates.
            if (((link == null) || !link.Active) || (link.PullRing != this))
            {
                base.Link = null;
                this.Active = false;
            }
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            base.Animator.CurrentAnimation = 5;
            // In the editor the ring is shown without a state change or space check.
            if (ContextManager.Singleton.EditorMode)
            {
                base.Animator.Visible = true;
            }
            else if (this.HasEnoughSpace())
            {
                base.Animator.Visible = true;
                // With space the ring starts Exposed and visible; otherwise it starts Idle and
                // hidden.
                base.fsm.SetState(1);
            }
            else
            {
                base.Animator.Visible = false;
                base.fsm.SetState(0);
            }
        }

        public virtual void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.EXECUTE:
                    // These settings are applied again on every EXECUTE while dead, so the ring
                    // stays unhookable and hidden.
                    base.BodyComponent.CollisionType = CollisionMask.NONE;
                    base.BodyComponent.CollideWith = CollisionMask.NONE;
                    base.Animator.Visible = false;
                    break;
            }
        }

        public virtual void StateExposed(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    base.Animator.Visible = true;
                    base.BodyComponent.CollisionType = CollisionMask.ATTACK_BOX_HOOKABLE;
                    base.BodyComponent.CollideWith = CollisionMask.HOOK;
                    break;

                case FSM.StateStep.EXECUTE:
                    // Losing space plays clip 6 and falls back to Idle. StateIdle keeps the ring
                    // visible until that clip finishes.
                    if (!this.HasEnoughSpace())
                    {
                        base.Animator.CurrentAnimation = 6;
                        base.fsm.ChangeState(0);
                    }
                    else if (base.Animator.Finished && (base.Animator.CurrentAnimation != 5))
                    {
                        base.Animator.CurrentAnimation = 5;
                    }
                    break;
            }
        }

        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    base.BodyComponent.CollisionType = CollisionMask.NONE;
                    base.BodyComponent.CollideWith = CollisionMask.NONE;
                    break;

                case FSM.StateStep.EXECUTE:
                    if (!this.HasEnoughSpace())
                    {
                        // While blocked, the ring is hidden only after the current clip ends, so a
                        // retract clip can finish playing.
                        if (base.Animator.Finished && base.Animator.Visible)
                        {
                            base.Animator.Visible = false;
                        }
                        break;
                    }
                    // Space has returned: clip 4 plays and the ring becomes Exposed, where ENTER
                    // restores visibility and collision.
                    base.Animator.CurrentAnimation = 4;
                    base.fsm.ChangeState(1);
                    break;
            }
        }

        public enum States
        {
            Idle,
            Exposed,
            Dead,
            Count,
            Custom = 3
        }
    }
}
