/*
 * Runs a pooled grenade from throw to blast as a two-state machine. Throw fills in the owner,
 * damage and motion on an object taken from the pool and may tell network peers about it. Reset
 * puts the grenade back into Fly with its body switched on. Fly counts down a fuse and watches for
 * playfield and attack-box contact, while Explode hides the grenade, spawns an explosion effect
 * that carries the stored damage, and deactivates the grenade once that effect is gone. Freezing
 * holds off the whole tick for a set time.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System.Networking;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.System.Network.Packets;
using Paris.System.FSM;

namespace Paris.Game.Actor.Projectiles
{
    /// <summary>
    /// Thrown grenade: it flies in an arc under scaled gravity and blows up when it touches the
    /// playfield or its target, or when its fuse runs out. The blast carries the thrower's damage.
    /// </summary>
    public class Grenade : Actor2d, IFreezable
    {
        /// <summary>
        /// Seconds of flight before the grenade blows up on its own.
        /// </summary>
        private const float FUSE_DURATION = 2f;

        /// <summary>
        /// Values are passed as byte state ids to SetState, ChangeState and IsInState.
        /// </summary>
        enum States
        {
            Fly = 0,
            Explode,
            Count
        }

        private float fuseTimer;
        private float freezeTimer;
        /// <summary>
        /// Damage handed to the explosion; when it is null, the blast falls back to a zero-damage
        /// hit with this grenade type's flags.
        /// </summary>
        private DamageInfo explosionDamage;
        private GameFX explosion;

        public Character Owner { get; private set; }

        public GrenadeTypes GrenadeType { get; private set; }

        public float GravityFactor { get; private set; }

        public Grenade()
        {
            GravityFactor = 1f;
        }

        /// <summary>
        /// Damage flags carried by the blast of a grenade of this type.
        /// </summary>
        public static DamageFlag GetGrenadeTypeOfDamage(GrenadeTypes type)
        {
            return DamageFlag.Explosion;
        }

        /// <summary>
        /// Throws a pooled grenade from the position with the speed. Returns null when the pool
        /// has none free.
        /// </summary>
        public static Grenade Throw(Character owner, Vector3 position, Vector3 speed, GrenadeTypes type, DamageInfo dmgInfo, bool sendNetwork = true, float gravityFactor = 1f)
        {
            Grenade grenade = GameObjectPoolManager.Singleton.SpawnObject(PlayerSettings.GRENADE_TEMPLATE, position, false, false) as Grenade;
            if (grenade != null)
            {
                grenade.Owner = owner;
                grenade.GrenadeType = type;
                grenade.GravityFactor = gravityFactor;
                grenade.explosionDamage = dmgInfo;
                // The flying grenade's own hit carries zero damage and no flags, so touching a
                // target only sets off the blast, which holds the real damage.
                grenade.attackBoxDmgInfo = new DamageInfo(owner, 0f, DamageFlag.None);
                grenade.Animator.CurrentAnimation = (int)type;
                grenade.BodyComponent.Displacement.Speed = speed;
                grenade.BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * gravityFactor;
                // The fall is capped at the normal gravity maximum even when gravityFactor scales
                // the pull.
                grenade.BodyComponent.Displacement.MaxSpeed = new Vector3(1000f, PlayerSettings.GRAVITY_MAX.Y, 0f);

                // Peers are only told about the throw when the caller asks for it and a connection
                // is up.
                if (sendNetwork && NetworkManagerBase.Singleton.IsConnected)
                    NetworkManagerBase.Singleton.PacketMan.Write((byte)GamePacketType.ShootGrenade, new ShootGrenadeExtraInfo(grenade), false);
            }
            return grenade;
        }

        public override void Init()
        {
            base.Init();
            // Allocates one explosion effect of the type that StateExplode later spawns.
            GameFX.AllocateFX(GameFX.Types.Explosion, 1);
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateFly));
            fsm.AddState(new FSM.State(StateExplode));
        }

        public override void Reset()
        {
            base.Reset();
            // A grenade reused from the pool must not start frozen or keep a link to an old
            // explosion, and it needs its body turned back on because Explode turned it off.
            freezeTimer = 0f;
            explosion = null;
            Animator.Visible = true;
            BodyComponent.Enabled = true;
            BodyComponent.Displacement.Enabled = true;
            BodyComponent.CollisionType = CollisionMask.AttackBox;
            BodyComponent.CollideWith = CollisionMask.Player;
            BodyComponent.CollideWithTiles = PlayfieldMask.Platform;
            fsm.SetState((byte)States.Fly);
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            Active = false;
        }

        public override CollisionMask GetAttackBoxType()
        {
            // Grenades thrown by a friendly owner hit enemies; all others, including ownerless
            // ones, hit players.
            return Owner != null && Owner.IsFriendly ? CollisionMask.AttackBox | CollisionMask.Enemy : CollisionMask.AttackBox | CollisionMask.Player;
        }

        public override Rectangle GetAttackBox()
        {
            // Only the flying grenade has a hit area; once it explodes, the damage is carried by
            // the effect.
            return fsm.IsInState((byte)States.Fly) ? Animator.GetAttackBox() : Rectangle.Empty;
        }

        public override void AttackBoxCollided(GameObject2d attackee)
        {
            base.AttackBoxCollided(attackee);
            // The Fly check stops a second explosion, and the owner check keeps the thrower from
            // setting off its own grenade.
            if (fsm.IsInState((byte)States.Fly) && attackee != Owner)
                fsm.ChangeState((byte)States.Explode);
        }

        public void Freeze(float duration, bool friendly)
        {
            // Only friendly freezes with a positive duration take effect; any other freeze is
            // ignored.
            if (duration > 0f && friendly)
            {
                freezeTimer = duration;
                BodyComponent.Displacement.Enabled = false;
            }
        }

        public override void Tick(float deltaTime)
        {
            // base.Tick is skipped for the whole freeze. Movement comes back on the tick where the
            // timer runs out, and base.Tick runs again from the next tick.
            if (freezeTimer > 0f)
            {
                freezeTimer -= deltaTime;
                if (freezeTimer <= 0f)
                    BodyComponent.Displacement.Enabled = true;
                return;
            }
            base.Tick(deltaTime);
        }

        public void StateFly(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    fuseTimer = FUSE_DURATION;
                    break;
                case FSM.StateStep.Update:
                    fuseTimer -= deltaTime;
                    // Any playfield contact sets the grenade off, as does the fuse. Example: with
                    // no contact at all, it explodes on the first Update at which 2 s of flight
                    // have passed.
                    if (fuseTimer <= 0f || BodyComponent.PlayfieldCollision != Vector2.Zero)
                        fsm.ChangeState((byte)States.Explode);
                    break;
            }
        }

        public void StateExplode(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.Visible = false;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.Enabled = false;
                    BodyComponent.Enabled = false;

                    // The effect spawns 20 units above the grenade's position.
                    explosion = GameFX.Spawn(GameFX.Types.Explosion, Position + new Vector3(0f, -20f, 0f));
                    if (explosion != null)
                    {
                        explosion.Animator.CurrentAnimation = 2;
                        CollisionMask targets = Owner != null && Owner.IsFriendly ? CollisionMask.Enemy : CollisionMask.Player;
                        // Targets follow the owner's side in the same way as the flight hit does.
                        explosion.SetAttackBox(targets, explosionDamage ?? new DamageInfo(Owner, 0f, GetGrenadeTypeOfDamage(GrenadeType)));
                    }
                    AudioManager.Singleton.PlaySound((int)SndID.ExplosionSmall, -1);
                    Scene2d.Active.ApplyGeneralCameraShake(new Vector2(2f, 2f), 0.3f);
                    break;
                case FSM.StateStep.Update:
                    // The grenade stays active until its effect ends; if no effect could be
                    // spawned, it deactivates on the first Update.
                    if (explosion == null || !explosion.Active)
                    {
                        explosion = null;
                        Active = false;
                    }
                    break;
            }
        }
    }
}
