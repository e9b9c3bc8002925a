/*
 * Defines a destructible scene prop whose visuals come from a static table indexed by its
 * BreakableType: idle animation, optional remains animation, the piece animations it breaks into,
 * and whether those pieces bounce. Init preallocates pools for the pieces, a poison cloud and a
 * timed explosion according to the configured options, and Reset and ResetBody set up the
 * collision masks. The Idle state shows the idle animation and turns on collision once the object
 * passes startCollidingAtPos. On death the Init step disables collision, shows remains or hides
 * the sprite, and starts the optional timed explosion and trap effects. Later Dead updates wait
 * for that explosion to finish before playing the death sound and scattering the pieces once.
 * Packets carry the body's CollideWith mask and startCollidingAtPos.
 */
using System;
using System.Collections.Generic;
using Paris;
using Paris.System;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Networking;
using Paris.Game.Data;
using Paris.System.FSM;
using Paris.Engine.Audio;
using Paris.Engine.Physic;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Damage;
using System.IO;
using Paris.Engine.Graphics;
using System.ComponentModel;
using Paris.Game.Actor.Objects;

namespace Paris.Game.Actor.Objects
{
    public class BreakableObject : Character
    {
        /// <summary>
        /// Indexed by (int)BreakableType through Info, so the entries must stay in the same order
        /// as the BreakableTypes enum; there are 18 entries, matching every enum value before
        /// Count.
        /// </summary>
        public static readonly BreakableInfo[] BREAKABLE_INFO = new BreakableInfo[]
        {
            new BreakableInfo()
            {
                // Each element of pieces spawns one piece, so a repeated animation yields several
                // copies of that fragment. The explosive barrel reuses the Barrel01 remains and
                // pieces, and the poison barrel reuses the Barrel04 pieces. Jugs and pouches set
                // no death animation, so they vanish on death, and pouches leave bouncy at false.
                idle = BreakablesAnimList.Barrel01Idle,
                death = BreakablesAnimList.Barrel01Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Barrel01Break01, 
                    BreakablesAnimList.Barrel01Break02, 
                    BreakablesAnimList.Barrel01Break02, 
                    BreakablesAnimList.Barrel01Break03, 
                    BreakablesAnimList.Barrel01Break04, 
                    BreakablesAnimList.Barrel01Break04 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Barrel02Idle,
                death = BreakablesAnimList.Barrel02Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Barrel02Break01, 
                    BreakablesAnimList.Barrel02Break02, 
                    BreakablesAnimList.Barrel02Break02, 
                    BreakablesAnimList.Barrel02Break03, 
                    BreakablesAnimList.Barrel02Break04, 
                    BreakablesAnimList.Barrel02Break04 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Barrel03Idle,
                death = BreakablesAnimList.Barrel03Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Barrel03Break01, 
                    BreakablesAnimList.Barrel03Break02, 
                    BreakablesAnimList.Barrel03Break02, 
                    BreakablesAnimList.Barrel03Break03, 
                    BreakablesAnimList.Barrel03Break04, 
                    BreakablesAnimList.Barrel03Break04 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Barrel04Idle,
                death = BreakablesAnimList.Barrel04Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Barrel04Break01, 
                    BreakablesAnimList.Barrel04Break02, 
                    BreakablesAnimList.Barrel04Break03, 
                    BreakablesAnimList.Barrel04Break03, 
                    BreakablesAnimList.Barrel04Break02, 
                    BreakablesAnimList.Barrel04Break01 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Barrel01ExplosiveIdle,
                death = BreakablesAnimList.Barrel01Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Barrel01Break01, 
                    BreakablesAnimList.Barrel01Break02, 
                    BreakablesAnimList.Barrel01Break02, 
                    BreakablesAnimList.Barrel01Break03, 
                    BreakablesAnimList.Barrel01Break04, 
                    BreakablesAnimList.Barrel01Break04 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Barrel01PoisonIdle,
                death = BreakablesAnimList.Barrel01PoisonBottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Barrel04Break01, 
                    BreakablesAnimList.Barrel04Break02, 
                    BreakablesAnimList.Barrel04Break03, 
                    BreakablesAnimList.Barrel04Break03, 
                    BreakablesAnimList.Barrel04Break02, 
                    BreakablesAnimList.Barrel04Break01 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Basket01Idle,
                death = BreakablesAnimList.Basket01Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Basket01Break01, 
                    BreakablesAnimList.Basket01Break02, 
                    BreakablesAnimList.Basket01Break02, 
                    BreakablesAnimList.Basket01Break03, 
                    BreakablesAnimList.Basket01Break03, 
                    BreakablesAnimList.Basket01Break04
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Basket02Idle,
                death = BreakablesAnimList.Basket02Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Basket02Break01, 
                    BreakablesAnimList.Basket02Break02, 
                    BreakablesAnimList.Basket02Break02, 
                    BreakablesAnimList.Basket02Break03, 
                    BreakablesAnimList.Basket02Break03
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Crate01Idle,
                death = BreakablesAnimList.Crate01Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Crate01Break01, 
                    BreakablesAnimList.Crate01Break02, 
                    BreakablesAnimList.Crate01Break02, 
                    BreakablesAnimList.Crate01Break03, 
                    BreakablesAnimList.Crate01Break04, 
                    BreakablesAnimList.Crate01Break04 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Crate02Idle,
                death = BreakablesAnimList.Crate02Bottom,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Crate02Break01, 
                    BreakablesAnimList.Crate02Break02, 
                    BreakablesAnimList.Crate02Break02, 
                    BreakablesAnimList.Crate02Break03, 
                    BreakablesAnimList.Crate02Break04, 
                    BreakablesAnimList.Crate02Break04 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Jug01Idle,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Jug01Break01,
                    BreakablesAnimList.Jug01Break02, 
                    BreakablesAnimList.Jug01Break02, 
                    BreakablesAnimList.Jug01Break03, 
                    BreakablesAnimList.Jug01Break03, 
                    BreakablesAnimList.Jug01Break03 
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Jug02Idle,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Jug02Break01, 
                    BreakablesAnimList.Jug02Break02, 
                    BreakablesAnimList.Jug02Break02, 
                    BreakablesAnimList.Jug02Break03, 
                    BreakablesAnimList.Jug02Break04, 
                    BreakablesAnimList.Jug02Break04,
                    BreakablesAnimList.Jug02Break05
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Jug03Idle,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                { 
                    BreakablesAnimList.Jug03Break01, 
                    BreakablesAnimList.Jug03Break02, 
                    BreakablesAnimList.Jug03Break03, 
                    BreakablesAnimList.Jug03Break03, 
                    BreakablesAnimList.Jug03Break04, 
                    BreakablesAnimList.Jug03Break05,
                    BreakablesAnimList.Jug03Break05
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Jug04Idle,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                {
                    BreakablesAnimList.Jug04Break01,
                    BreakablesAnimList.Jug04Break01,
                    BreakablesAnimList.Jug04Break02,
                    BreakablesAnimList.Jug04Break02,
                    BreakablesAnimList.Jug04Break03,
                    BreakablesAnimList.Jug04Break03,
                    BreakablesAnimList.Jug04Break04
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Jug05Idle,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                {
                    BreakablesAnimList.Jug05Break01,
                    BreakablesAnimList.Jug05Break01,
                    BreakablesAnimList.Jug05Break02,
                    BreakablesAnimList.Jug05Break02,
                    BreakablesAnimList.Jug05Break03,
                    BreakablesAnimList.Jug05Break03,
                    BreakablesAnimList.Jug05Break04,
                    BreakablesAnimList.Jug05Break04,
                    BreakablesAnimList.Jug05Break05,
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Jug06Idle,
                bouncy = true,
                pieces = new BreakablesAnimList[]
                {
                    BreakablesAnimList.Jug06Break01,
                    BreakablesAnimList.Jug06Break02,
                    BreakablesAnimList.Jug06Break02,
                    BreakablesAnimList.Jug06Break03,
                    BreakablesAnimList.Jug06Break03,
                    BreakablesAnimList.Jug06Break04
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Pouch01Idle,
                pieces = new BreakablesAnimList[]
                {
                    BreakablesAnimList.Pouch01Break01,
                    BreakablesAnimList.Pouch01Break02,
                    BreakablesAnimList.Pouch01Break02,
                    BreakablesAnimList.Pouch01Break03
                }
            },
            new BreakableInfo()
            {
                idle = BreakablesAnimList.Pouch02Idle,
                pieces = new BreakablesAnimList[]
                {
                    BreakablesAnimList.Pouch02Break01,
                    BreakablesAnimList.Pouch02Break02,
                    BreakablesAnimList.Pouch02Break02
                }
            }
        };

        /// <summary>
        /// One row of the breakable table. A null death hides the sprite when the object dies
        /// instead of showing remains. The length of pieces is both the pool size reserved in Init
        /// and the number of fragments spawned on death. bouncy is passed straight to each spawned
        /// fragment.
        /// </summary>
        public class BreakableInfo
        {
            public BreakablesAnimList idle;
            public BreakablesAnimList? death;
            public BreakablesAnimList[] pieces;
            public bool bouncy;
        }
        
        /// <summary>
        /// Values index BREAKABLE_INFO. Count has no table entry and is hidden from the property
        /// grid, so it is not a usable type.
        /// </summary>
        public enum BreakableTypes
        {
            Barrel01,
            Barrel02,
            Barrel03,
            Barrel04,
            BarrelExplosive,
            BarrelPoison,
            Basket01,
            Basket02,
            Crate01,
            Crate02,
            Jug01,
            Jug02,
            Jug03,
            Jug04,
            Jug05,
            Jug06,
            Pouch01,
            Pouch02,
            [Browsable(false)]
            Count,
        }

        /// <summary>
        /// Also used as the camera shake duration for trap explosions and as the last argument to
        /// every spawned fragment.
        /// </summary>
        private const float HIT_FLASH_DURATION = 0.3f;

        /// <summary>
        /// Compared with Position.Y in the Idle update to decide when collision turns on. It is
        /// sent and received in network packets.
        /// </summary>
        private float startCollidingAtPos;

        /// <summary>
        /// Timed explosion started on death when DeathTimer is set. The Dead update holds off
        /// spawning pieces while it is still active, and null means there is nothing to wait for.
        /// </summary>
        protected MegaBigExplosionFX explosion;

        /// <summary>
        /// Defaults: the object stays in the scene after death, is not solid, has no gravity and no
        /// debris, and DeathTimer 0 means no timed explosion.
        /// </summary>
        public BreakableObject()
        {
            DisapearOnDeath = false;
            PhysicalCollision = false;
            HasGravity = false;
            ExplosionPattern = BigExplosionFX.Patterns.Pattern1;
            SpawnDebrisOnDeath = false;
            DeathTimer = 0f;
        }

        /// <summary>
        /// The base hurt flash is turned off; DoHurt applies its own white color effect instead.
        /// </summary>
        protected override bool FlashOnHurt
        {
            get
            {
                return false;
            }
        }

        public override bool ShakeScreenOnDeath
        {
            get
            {
                return false;
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Category("Class"),
        Description("Type of breakable this object is.")]
        public BreakableTypes BreakableType
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Category("Class"),
        Description("Type of explosion (simple effect, unrelated to exploding trap).")]
        public BigExplosionFX.Patterns ExplosionPattern
        {
            get;
            set;
        }

        [Category("Class"),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Description("Quantity of debris to spawn.")]
        public bool SpawnDebrisOnDeath
        {
            get;
            set;
        }

        [Category("Class"),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Description("Amount of seconds the object will be exploding. 0 Means the object doesn't explode.")]
        public float DeathTimer
        {
            get;
            set;
        }

        [Category("Class"),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Description("If set to true, object will have gravity.")]
        public bool HasGravity
        {
            get;
            set;
        }

        [Category("Class"),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Description("If set to true, this breakable can generate poison clouds.")]
        public bool HasPoisonTrap
        {
            get;
            set;
        }

        [Category("Class"),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Description("If set to true, this breakable can generate damaging explosions.")]
        public bool HasExplosionTrap
        {
            get;
            set;
        }

        [Category("Class"),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.AllActorInstances),
        Description("Objects physically collide with it")]
        public bool PhysicalCollision
        {
            get;
            set;
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.Five;
            }
        }

        /// <summary>
        /// During a live session a state change is sent only by the host while the object is alive,
        /// or by the peer that set damageDoneLocally once it is dead. Outside the Playing state the
        /// base rule applies.
        /// </summary>
        public override bool ShouldUpdateNetwork
        {
            get
            {
                if (NetworkManagerBase.Singleton.CurrentNetState == NetworkSessionState.Playing)
                {
                    return fsm.HasChanged && (((NetworkManagerBase.Singleton.IsHost && !fsm.IsInState((byte)States.Dead))) || ((fsm.IsInState((byte)States.Dead) && damageDoneLocally)));
                }
                else
                {
                    return base.ShouldUpdateNetwork;
                }
            }
        }

        private BreakableInfo Info
        {
            get
            {
                // Looks up this object's row by casting BreakableType to an index.
                return BREAKABLE_INFO[(int)BreakableType];
            }
        }

        /// <summary>
        /// Reserves pooled objects ahead of time so breaking does not have to create them. The
        /// fragment pool is sized to the number of entries in pieces, so all of them can be spawned
        /// at once. The poison cloud and the timed explosion each get one instance, and only when
        /// this object can produce them.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Alloc the thingy
            BreakablesAnimList[] pieces = Info.pieces;
            // Types with no pieces reserve no fragment pool.
            if (pieces != null && pieces.Length > 0)
            {
                GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_PERISTENT, pieces.Length);
            }

            if(HasPoisonTrap)
            {
                PoisonCloud.Allocate(1, false);
            }

            if (DeathTimer > 0f)
            {
                MegaBigExplosionFX.AllocateInstances(1);
            }
        }

        /// <summary>
        /// Returns the area used for the timed explosion. It is the body's collision rectangle
        /// offset into world space when a body with a non-empty rectangle exists; otherwise it is
        /// the current animation frame's rectangle.
        /// </summary>
        protected Rectangle GetRegion()
        {
            if (BodyComponent != null && !BodyComponent.CollisionRect.IsEmpty)
            {
                return ParisMath.OffsetExt(BodyComponent.CollisionRect, this);
            }
            else
            {
                return Animator.GetCurrentFrameRect(true);
            }
        }

        public override void Reset()
        {
            base.Reset();

            // ResetBody sets the base masks first, and the gravity block below then adds
            // displacement settings on top of them.
            ResetBody();

            // With gravity on, the object starts at rest and falls with the player gravity
            // acceleration, capped at GRAVITY_MAX, while colliding with ENEMY objects from the
            // start.
            if (HasGravity)
            {
                BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
                BodyComponent.Displacement.Speed = Vector3.Zero;
                BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;

                BodyComponent.CollideWith = CollisionMask.ENEMY;
            }

            fsm.SetState((byte)States.Idle);

            // With only one hit point there is nothing useful to show, so HP display with the
            // analyser is turned off for it.
            if (MaxHP == 1)
            {
                displayHPWithAnalyser = false;
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        /// <summary>
        /// The base may leave BodyComponent null; the masks are applied only when a body was
        /// actually created.
        /// </summary>
        public override void CreateBody()
        {
            base.CreateBody();
            if (this.BodyComponent != null)
            {
                ResetBody();
            }
        }

        /// <summary>
        /// Sets the collision masks used while the object is alive. It shares the
        /// InvalidateRigidBody step with the Dead state, which clears the same masks.
        /// </summary>
        private void ResetBody()
        {
            if (BodyComponent != null)
            {
                // The body starts colliding with nothing. The Idle update later switches it to
                // ENEMY by position, unless gravity sets it right away below.
                BodyComponent.CollideWith = CollisionMask.NONE;
                // The DAMAGE type is what lets attacks find it, matching GetVulnerabilityType.
                BodyComponent.CollisionType = CollisionMask.DAMAGE;

                // When PhysicalCollision is on, the body also counts as ENEMY and as floor and
                // wall playfield, so it acts as solid.
                if (PhysicalCollision)
                {
                    BodyComponent.CollisionType |= CollisionMask.ENEMY;
                    BodyComponent.PlayfieldType = PlayfieldMask.FLOOR | PlayfieldMask.WALL_SIDE | PlayfieldMask.WALL_TOP;
                }

                if (HasGravity)
                { 
                    BodyComponent.CollideWith = CollisionMask.ENEMY;
                }

                // It only collides with floor tiles and does not link to the objects it touches.
                BodyComponent.CollideWithTiles = PlayfieldMask.FLOOR;
                BodyComponent.LinkWithCollidedObjects = false;

                // Called after the masks change so the collision manager receives the updated
                // body.
                Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
            }
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.DAMAGE;
        }

        /// <summary>
        /// Packet layout: base data, a bool telling whether a body exists, CollideWith as an int
        /// only when it does, then startCollidingAtPos as a float. ReadPacket must read in exactly
        /// this order.
        /// </summary>
        public override void WritePacket(BinaryWriter packetWriter)
        {
            base.WritePacket(packetWriter);
            packetWriter.Write(BodyComponent != null);

            if (BodyComponent != null)
            {
                packetWriter.Write((int) BodyComponent.CollideWith);
            }

            packetWriter.Write(startCollidingAtPos);
        }

        public override bool ReadPacket(BinaryReader packetReader)
        {
            bool result = base.ReadPacket(packetReader);

            // The flag mirrors WritePacket. When it is true the mask is written into the local
            // body, so the receiver needs a body whenever the sender had one.
            if (packetReader.ReadBoolean())
            {
                BodyComponent.CollideWith = (CollisionMask)packetReader.ReadInt32();
            }

            startCollidingAtPos = packetReader.ReadSingle();
            return result;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.BreakableObjects;
        }

        /// <summary>
        /// Replaces the base hurt handling with a short white flash that only runs when the hit
        /// actually did damage.
        /// </summary>
        protected override void DoHurt(DamageInfo dmg, int effectiveDamage)
        {
            if (effectiveDamage > 0)
                ApplyColorFX(Color.White, (byte)255, BreakableObject.HIT_FLASH_DURATION, true);
        }

        #region States

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                // Entering Idle shows the table's idle animation and re-enables HP display.
                case FSM.StateStep.STATE_INIT:
                {
                    Animator.CurrentAnimation = (int)Info.idle;
                    displayHPWithAnalyser = true;
                    break;
                }
                case FSM.StateStep.STATE_UPDATE:
                {
                    // Collision stays off until the object moves past startCollidingAtPos. For
                    // example, with the value 0 and Position.Y at 50, the first update switches
                    // CollideWith from NONE to ENEMY. The check on NONE keeps this from
                    // overwriting a mask that is already set.
                    if ((BodyComponent != null) && (BodyComponent.CollideWith == CollisionMask.NONE) && (Position.Y > startCollidingAtPos))
                    {
                        BodyComponent.CollideWith = CollisionMask.ENEMY;
                    }

                    // A negative Y playfield collision zeroes the speed, so a falling breakable
                    // stops where it hit.
                    if(BodyComponent.PlayfieldCollision.Y < 0)
                    {
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                    }

                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // Death runs in two phases. This Init step turns off collision and visuals and
                // starts any timed explosion and traps. The Update step waits for that explosion
                // and then breaks the object apart.
                case FSM.StateStep.STATE_INIT:
                {
                    // Make sure no sound is played
                    List<SoundItem> deathSnd = DeathSnd;
                    // DeathSnd is cleared around the base call so the base Dead handling plays no
                    // sound. It is restored so that PlayDeathSound in the Update step, when the
                    // pieces fly, can use it.
                    DeathSnd = null;
                    base.StateDead(stateStep, deltaTime);
                    DeathSnd = deathSnd;

                    if (BodyComponent != null)
                    {
                        // A dead breakable no longer gets hit and no longer blocks movement.
                        BodyComponent.CollisionType = CollisionMask.NONE;
                        BodyComponent.PlayfieldType = PlayfieldMask.NONE;

                        Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    }

                    // Types with remains show their bottom animation; jugs and pouches simply
                    // disappear.
                    if (Info.death.HasValue)
                    {
                        Animator.CurrentAnimation = (int)Info.death.Value;
                    }
                    else
                    {
                        Animator.Visible = false;
                    }

                    ApplyColorFX(Color.White, (byte)255, BreakableObject.HIT_FLASH_DURATION, true);

                    // Any nonzero DeathTimer spawns the timed explosion over GetRegion, and the
                    // pieces then wait for it. With 0 the field is cleared so the Update step
                    // breaks the object right away.
                    if (DeathTimer != 0f)
                    {
                        explosion = MegaBigExplosionFX.SpawnWithTimer(GetRegion(), DeathTimer, ExplosionPattern);
                    }
                    else
                    {
                        explosion = null;
                    }

                    // Explosion trap: an immediate large explosion 20 units above the object that
                    // damages enemies, players, other breakables and obstacles for 20. The local
                    // variable named explosion shadows the field, so the field still holds only
                    // the timed explosion.
                    if(HasExplosionTrap)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.ExplosionSmall, AudioManager.INVALID_AUDIO_INDEX);

                        GameFX explosion = GameFX.Spawn(GameFX.Types.Explosion, Position + new Vector3(0f, -20f, 0f));

                        // A player who landed the last hit is credited as the damage dealer;
                        // otherwise the breakable itself is.
                        GameObject2d dmgDealer = lastHitOwner as Player != null ? lastHitOwner : this;
                        explosion.Animator.CurrentAnimation = (int)ExplosionsAnimList.ExplosionLarge96;
                        explosion.SetAttackBox(CollisionMask.ENEMY | CollisionMask.PLAYER | CollisionMask.DAMAGE | CollisionMask.OBSTACLE, new DamageInfo(dmgDealer, 20f, (DamageFlag)0x41));

                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(2.0f, 2.0f), HIT_FLASH_DURATION);
                    }

                    // Poison trap: spawns a cloud at the object's position with the barrel-burst
                    // animation and shakes the camera like the explosion trap. Its instance was
                    // reserved in Init.
                    if(HasPoisonTrap)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.ExplosionSmall, AudioManager.INVALID_AUDIO_INDEX);

                        PoisonCloud.Spawn(this, Position, false, PoisonCloud.SpawnAnimations.BarrelExplode, true);

                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(2.0f, 2.0f), HIT_FLASH_DURATION);
                    }

                    break;
                }
                case FSM.StateStep.STATE_UPDATE:
                {
                    // The dead flag makes this block run only once; later updates fall through.
                    if (!dead)
                    {
                        // The break happens on the first update with no timed explosion, or on the
                        // first update after that explosion is no longer active.
                        if (explosion == null || !explosion.Active)
                        {
                            PlayDeathSound();

                            BreakablesAnimList[] pieces = Info.pieces;
                            if (Info.pieces != null)
                            {
                                // Every entry in pieces spawns one fragment from the reserved pool
                                // at the object's position, launched around angle -π/2 with a
                                // spread of 0.1π.
                                for (int i = 0; i < pieces.Length; i++)
                                {
                                    BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_PERISTENT, Animator.AnimationSetPath, (int)pieces[i], Info.bouncy, 150f, 250f, Position, -(float)Math.PI/2f, 0.1f * (float)Math.PI, HIT_FLASH_DURATION);
                                }
                            }

                            dead = true;
                        }
                    }

                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        #endregion
    }
}
