/*
 * Runs a player-owned attack effect whose position is driven by its own RigidBody rather than set
 * directly. Init builds the body, then starts the effect hidden and with its attack off; callers
 * switch the visual and the attack on and off separately through the two write-only flags. Each
 * PostTick copies the body position onto the object and its animator. When a damage message with a
 * Character receiver arrives, the owning Player is told to bounce off that character's body.
 */
using Paris.Engine.GameObject;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Microsoft.Xna.Framework;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using Paris.Game;
using Paris.Engine;
using Paris.Damage;

namespace Paris.Game.Actor.FXs
{
    public class FallFastAttackFX : AnimatedGameObject, IObjectWithBodyComponent
    {
        #region Properties

        public RigidBody BodyComponent { get; set; }

        public Player Owner { get; set; }

        /// <summary>
        /// Keeps the body's Enabled flag in step with the object's Active state, so a deactivated
        /// effect stops taking part in physics.
        /// </summary>
        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                if (BodyComponent != null)
                    BodyComponent.Enabled = value;
                base.Active = value;
            }
        }

        /// <summary>
        /// The sound plays only on a hidden-to-visible change; setting true while already visible
        /// just reassigns Visible.
        /// </summary>
        public bool VisualEnabled
        {
            set
            {
                if (!Animator.Visible)
                {
                    if (value)
                        AudioManager.Singleton.PlaySound(325);
                }
                Animator.Visible = value;
            }
        }

        /// <summary>
        /// Toggling the body alone is not enough: the collision manager is invalidated so it
        /// re-reads this object's boxes.
        /// </summary>
        public bool AttackEnabled
        {
            set
            {
                if (BodyComponent != null)
                    BodyComponent.Enabled = value;
                Scene2d.Active.CollisionManager.InvalidateGameObject(this);
            }
        }

        /// <summary>
        /// Reports true so collision treats the attack box as changing per animation frame.
        /// </summary>
        public override bool HasDynamicBoxes
        {
            get 
            {
                return true;
            }
        }

        #endregion


        #region Public Methods

        public FallFastAttackFX()
        {
            
        }

        #region AnimatedGameObject Overrides
        public override Rectangle GetAttackBox()
        {
            return Animator.GetAttackBox();
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.DamageBox;
        }

        public override void Init()
        {
            base.Init();
            // The body must exist before the two flags below run, because AttackEnabled writes to
            // BodyComponent.Enabled.
            CreateBody();
            VisualEnabled = false;
            AttackEnabled = false;
        }

        public override void Reset()
        {
            base.Reset();

            // Restores a pooled body to a fresh state at the object's current position with zero
            // speed, before the flags below turn the effect off again.
            if (BodyComponent != null)
            {
                BodyComponent.Reset();
                BodyComponent.Enabled = true;
                BodyComponent.FallThru = false;
                BodyComponent.Position = Position;
                BodyComponent.Displacement.Enabled = true;
                BodyComponent.Displacement.Speed = Vector3.Zero;
            }

            VisualEnabled = false;
            AttackEnabled = false;
        }
        #endregion

        public void SetDamageInfo(DamageInfo attackBoxDmgInfo)
        {
            this.attackBoxDmgInfo = attackBoxDmgInfo;
            // invalidate collision manager
            Scene2d.Active.CollisionManager.InvalidateGameObject(this);
        }

        /// <summary>
        /// The body owns movement: after the base tick, its position is copied back to the object
        /// and the animator.
        /// </summary>
        public override void PostTick(float deltaTime)
        {
            base.PostTick(deltaTime);

            if (BodyComponent != null)
            {
                Position = BodyComponent.Position;
                Animator.SetPosition(Position);
            }
        }

        public override void PostCollision(RigidBody contact)
        {
            base.PostCollision(contact);

            Position = BodyComponent.Position;
        }

        /// <summary>
        /// A frame two pixels wide or narrower is widened to 10x10 so the object can still be
        /// picked.
        /// </summary>
        public override Rectangle GetSelectionZone()
        {
            Rectangle res = Animator.GetCurrentFrameRect(true);
            if (res.Width <= 2)
            {
                res.Width = 10;
                res.Height = 10;
            }

            return res;
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch (messageType)
            {
                // The receiver must be a Character; Owner is dereferenced here, so it must be
                // assigned before damage is dealt.
                case 9:
                    DamageExtraInfo inf = (DamageExtraInfo)param;
                    Character c = inf.Receiver as Character;
                    if (c != null)
                        Owner.HandleEnemyBounce(c.BodyComponent);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Protected / Internal / Private Methods
        /// <summary>
        /// The body is created once, sized from the attack box at that moment. It collides with no
        /// masks and no tiles.
        /// </summary>
        protected virtual void CreateBody()
        {
            if (BodyComponent == null)
            {
                BodyComponent = new RigidBody(this, Animator.GetAttackBox());
                BodyComponent.Position = Position;
                BodyComponent.CollideWith = CollisionMask.None;
                BodyComponent.CollideWithTiles = PlayfieldMask.None;
            }
        }
        #endregion
    }
}
