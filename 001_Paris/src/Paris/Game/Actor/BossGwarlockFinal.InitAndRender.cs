/*
 * Sets up, resets and draws a multi-part final boss made of parallel lists: physics bodies,
 * animators, background tints, black tints and animation offsets, all indexed together. Slot 0 is
 * the main body; slots 1 and 2 are extra bodies with empty rectangles; slots 3 to 8 are six
 * crushers and slots 9 and 10 are two sweepers. Init builds these slots and the extra animators
 * and pools once. Reset then puts every slot back to its starting pose, spawns four eye objects
 * outside the editor, and picks the first state of the main state machine. Render draws every slot
 * from its body position plus its offset, and applies tint and flash overlays on top.
 */
namespace Paris.Game.Actor
{
    using Paris;
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Engine.Graphics;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game;
    using Paris.System.FSM;
    using Microsoft.Xna.Framework;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;

    public partial class BossGwarlockFinal : Enemy, IObjectWithMultipleBodyComponents
    {
        /// <summary>
        /// Exposed to the level editor. Init reads it to load the normal gwarlock animator, so it
        /// must hold a valid path before Init runs.
        /// </summary>
        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.LevelEditor), Description("Animation set used for normal gwarlock."), FilePath(@"2d\Animations\", "JSON (.json)|*.json")]
        public string NormalGwarlockAnimationSet { get; set; }

        /// <summary>
        /// Exposed to the level editor as a position offset; nothing in this part of the class
        /// reads it.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.LevelEditor), Category("Class"), Description("Position of gwarlock to land.")]
        public Vector3 DeathGoodGwarlockLandOffset { get; set; }

        [Category("Class"), Description("Position of gwarlock to land."), GameObjectAttributes(GameObjectAttributes.PropertyScope.LevelEditor)]
        public Vector3 DeathGoodGemLandOffset { get; set; }

        /// <summary>
        /// In editor mode, moving the boss also redraws the crusher and sweeper previews. This runs
        /// only once Init has filled every body slot (count equals BODY_COUNT), so a half-built
        /// list is never indexed.
        /// </summary>
        public override Vector3 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                if (ContextManager.Singleton.EditorMode && (bodyComponents.Count == BODY_COUNT))
                {
                    int num;
                    num = 0;
                    // Crusher x does not depend on the boss position: crusher n sits at
                    // CrusherOffsetX plus n box widths. For example, n = 2 gives CrusherOffsetX +
                    // 2 * width. Its y is that crusher's hidden offset.
                    while (num < 6)
                    {
                        bodyComponents[3 + num].Position = new Vector3((float)(CrusherOffsetX + (CrusherCollisionBox.Width * num)), (float)GetCrusherHideOffsetY(num), 0f);
                        animators[3 + num].SetPosition(bodyComponents[3 + num].Position);
                        num++;
                    }
                    num = 0;
                    // Sweepers in slots 9 and 10 are placed from base.Position, which still holds
                    // the previous value here, because the new value is only assigned below.
                    while (num < 2)
                    {
                        bodyComponents[9 + num].Position = base.Position + SWEEPER_OFFSETS[num];
                        animators[9 + num].SetPosition(bodyComponents[9 + num].Position);
                        num++;
                    }
                }
                base.Position = value;
            }
        }

        public override bool HasDynamicBoxes
        {
            get
            {
                return true;
            }
        }

        public override bool IsBoss
        {
            get
            {
                return true;
            }
        }

        public List<BossGwarlockFinalEye> Eyes
        {
            get
            {
                return this.eyes;
            }
        }

        public List<RigidBody> BodyComponents
        {
            get
            {
                return this.bodyComponents;
            }
        }

        /// <summary>
        /// Dying alone does not count as dead. deathFinished must also be set, so the whole death
        /// sequence plays out before the object is treated as dead.
        /// </summary>
        public override bool IsDead
        {
            get
            {
                return (base.IsDead && this.deathFinished);
            }
        }

        /// <summary>
        /// State 9 is the state Reset enters outside the editor. While the machine is in it, the
        /// boss takes the highest object priority.
        /// </summary>
        public override PrioritySettings.Priority ObjectPriority
        {
            get
            {
                if (this.fsm.IsInState((byte)9))
                {
                    return PrioritySettings.Priority.HIGHEST;
                }
                return base.ObjectPriority;
            }
        }

        /// <summary>
        /// Builds the slot layout once. The order of Add calls fixes every index used later: 0
        /// main, 1 and 2 extras, 3 to 8 crushers, 9 and 10 sweepers. Each slot pushes one entry
        /// onto each parallel list, so the lists stay the same length.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Four pooled eye objects, matching the four eyes Reset spawns.
            GameObjectPoolManager.Singleton.AddPool("Enemy\\Boss\\BossGwarlockFinalEye", 4);
            this.bodyComponents.Clear();
            this.animators.Clear();
            this.crushers.Clear();
            // Slot 0 reuses the inherited body and animator, so the base class keeps driving the
            // main body.
            this.bodyComponents.Add(base.BodyComponent);
            this.animators.Add(base.Animator);
            this.bodyBackgroundTints.Add(0f);
            this.bodyBlackTints.Add(0);
            // Slots 1 and 2 get zero-size rectangles, so they have no real collision area. Reset
            // disables both bodies.
            RigidBody item = new RigidBody(this, new Rectangle(0, 0, 0, 0));
            this.bodyComponents.Add(item);
            AnimatedObject2d a = new AnimatedObject2d();
            a.AnimationSetPath = base.AnimationSet;
            a.Init();
            this.animators.Add(a);
            this.bodyBackgroundTints.Add(0f);
            this.bodyBlackTints.Add(0);
            RigidBody secondBody = new RigidBody(this, new Rectangle(0, 0, 0, 0));
            this.bodyComponents.Add(secondBody);
            AnimatedObject2d secondAnimator = new AnimatedObject2d();
            secondAnimator.AnimationSetPath = base.AnimationSet;
            secondAnimator.Init();
            this.animators.Add(secondAnimator);
            this.bodyBackgroundTints.Add(0f);
            this.bodyBlackTints.Add(0);
            // Odd crushers have their collision box moved up by its full height. For example, a
            // box at Y 0 with height 64 ends at Y -64. Reset also flips these crushers vertically,
            // so they hang from above while even ones rise from below.
            for (int i = 0; i < 6; i++)
            {
                Rectangle crusherCollisionBox = this.CrusherCollisionBox;
                if ((i % 2) != 0)
                {
                    crusherCollisionBox.Y = -crusherCollisionBox.Height + crusherCollisionBox.Y;
                }
                RigidBody crusherBody = new RigidBody(this, crusherCollisionBox);
                this.bodyComponents.Add(crusherBody);
                AnimatedObject2d crusherAnimator = new AnimatedObject2d();
                crusherAnimator.AnimationSetPath = base.AnimationSet;
                crusherAnimator.Init();
                this.animators.Add(crusherAnimator);
                this.bodyBackgroundTints.Add(0f);
                this.bodyBlackTints.Add(0);
                // crushers[n] pairs with body slot 3 + n, and sweepers[j] pairs with body slot 9 +
                // j.
                this.crushers.Add(new CrusherAttack());
            }
            for (int j = 0; j < 2; j++)
            {
                RigidBody sweeperBody = new RigidBody(this, this.SweeperCollisionBox);
                this.bodyComponents.Add(sweeperBody);
                AnimatedObject2d sweeperAnimator = new AnimatedObject2d();
                sweeperAnimator.AnimationSetPath = base.AnimationSet;
                sweeperAnimator.Init();
                this.animators.Add(sweeperAnimator);
                this.bodyBackgroundTints.Add(0f);
                this.bodyBlackTints.Add(0);
                this.sweepers.Add(new SweeperAttack());
            }
            this.introGemAnimator.AnimationSetPath = base.AnimationSet;
            this.introGemAnimator.Init();
            this.introEyeAnimator.AnimationSetPath = base.AnimationSet;
            this.introEyeAnimator.Init();
            this.keeperAnimators[0].AnimationSetPath = base.AnimationSet;
            this.keeperAnimators[0].Init();
            this.keeperAnimators[1].AnimationSetPath = base.AnimationSet;
            this.keeperAnimators[1].Init();
            this.keeperAnimators[2].AnimationSetPath = base.AnimationSet;
            this.keeperAnimators[2].Init();
            this.keeperAnimators[3].AnimationSetPath = base.AnimationSet;
            this.keeperAnimators[3].Init();
            this.keeperAnimators[4].AnimationSetPath = base.AnimationSet;
            this.keeperAnimators[4].Init();
            this.keeperAnimators[5].AnimationSetPath = base.AnimationSet;
            this.keeperAnimators[5].Init();
            this.normalGwarlockAnimator.AnimationSetPath = NormalGwarlockAnimationSet;
            this.normalGwarlockAnimator.Init();
            this.punchImpactAnimator.AnimationSetPath = base.AnimationSet;
            this.punchImpactAnimator.Init();
            // One zero offset per animator, so animationOffsets has the same indices as animators
            // and Render can read offset j for each slot j.
            this.animationOffsets.Clear();
            for (int k = 0; k < this.animators.Count; k++)
            {
                this.animationOffsets.Add(Vector3.Zero);
            }
            // Effects, pools and FX are reserved here so they can be spawned later without
            // allocating during play.
            MegaBigExplosionFX.AllocateInstances(3);
            GameObjectPoolManager.Singleton.AddPool(@"InGameCutscene\CameraHint", 1);
            GameObjectPoolManager.Singleton.AddPool(GEM_SMASH_EFFECT, 1);
            GameObjectPoolManager.Singleton.AddPool(@"Bullets\ShamanBullet", 30);
            GameObjectPoolManager.Singleton.AddPool(@"Enemy\Boss\BossGwarlockFinalGem", 1);
            GameFX.AllocateFX(GameFX.Types.KeeperAppear, 6);
            // The sparkle emitter needs its interval set before its own Init.
            this.introGemSparkleEmitter.Interval = IntroGemStarInterval;
            this.introGemSparkleEmitter.Init();
        }

        public override void Uninit()
        {
            base.Uninit();
            this.introGemSparkleEmitter.Uninit();
        }

        /// <summary>
        /// Puts the boss back to its starting pose. The slot lists, which only Init creates, must
        /// already be filled, since this method indexes slots 1 to 10 directly.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            GameInfo.Singleton.StopMusic(1.5f);
            // A fade-in is requested only when the scene itself is resetting.
            if (Scene2d.Active.ShouldReset)
            {
                ContextManager.Singleton.RequestFadeIn(0.3f);
            }
            this.cameraHint = null;
            this.introSentMessage = false;
            this.starfieldSetupMessageSent = false;
            this.isReadyForBattle = false;
            // Only eyes that are still active and owned by this boss are deactivated and unlinked.
            // The list is then cleared before new eyes are spawned.
            for (int i = 0; i < this.eyes.Count; i++)
            {
                BossGwarlockFinalEye eye = this.eyes[i];
                if (eye.Active && (eye.Creator == this))
                {
                    eye.Active = false;
                    eye.Creator = null;
                }
            }
            this.eyes.Clear();
            this.attackPatternBuffer.Clear();
            this.consecutiveCrusherPatterns = 0;
            this.attackNextTimer = this.FirstAttackWaitDuration;
            this.attackWarningTimer = 0f;
            // Starts at four to match the four eyes spawned below.
            this.lastAliveEyeCount = 4;
            // The main body neither collides nor moves; damage reaches the boss through its eyes
            // and zone damage.
            base.BodyComponent.CollisionType = CollisionMask.None;
            base.BodyComponent.CollideWith = CollisionMask.None;
            base.BodyComponent.CollisionType = CollisionMask.None;
            base.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            base.BodyComponent.Displacement.Speed = Vector3.Zero;
            base.BodyComponent.Displacement.Acceleration = Vector3.Zero;
            base.BodyComponent.LinkIgnore = true;
            base.Animator.CurrentAnimation = 0;
            // A fresh damage record for attack boxes, marked with int.MinValue as its id.
            this.attackBoxDmgInfo = new DamageInfo(this, this.RawDamage, DamageFlag.None);
            this.attackBoxDmgInfo.DamageID = int.MinValue;
            for (int j = 0; j < this.bodyBackgroundTints.Count; j++)
            {
                this.bodyBackgroundTints[j] = 0f;
            }
            for (int k = 0; k < this.bodyBlackTints.Count; k++)
            {
                this.bodyBlackTints[k] = 0f;
            }
            if (!ContextManager.Singleton.EditorMode)
            {
                // Eyes are spawned only in play. In the editor, Render draws static eye images
                // instead. Each eye gets a quarter of the boss MaxHP; for example, MaxHP 400 gives
                // each eye 100.
                for (int n0 = 0; n0 < 4; n0++)
                {
                    BossGwarlockFinalEye newEye = GameObjectPoolManager.Singleton.SpawnObject("Enemy\\Boss\\BossGwarlockFinalEye", base.Position + EYE_OFFSETS[n0], false, false) as BossGwarlockFinalEye;
                    newEye.Creator = this;
                    newEye.MaxHP = this.MaxHP / 4;
                    newEye.HP = newEye.MaxHP;
                    newEye.Animator.HorizontalFlipped = false;
                    this.eyes.Add(newEye);
                }
                // Alignment follows spawn order, so EYE_OFFSETS entries 0 to 3 must be top-left,
                // top-right, bottom-left and bottom-right in that order.
                this.eyes[0].EyeAlignment = BossGwarlockFinalEye.EyeAlignments.TopLeft;
                this.eyes[1].EyeAlignment = BossGwarlockFinalEye.EyeAlignments.TopRight;
                this.eyes[2].EyeAlignment = BossGwarlockFinalEye.EyeAlignments.BottomLeft;
                this.eyes[3].EyeAlignment = BossGwarlockFinalEye.EyeAlignments.BottomRight;
            }
            // Extra slots 1 and 2 start disabled at the boss position, each showing its own
            // animation until a state uses it.
            this.bodyComponents[1].Enabled = false;
            this.bodyComponents[1].Position = base.Position;
            this.animators[1].CurrentAnimation = 38;
            this.introGemAnimator.Reset();
            this.introGemAnimator.CurrentAnimation = 50;
            this.introEyeAnimator.Reset();
            this.introEyeAnimator.CurrentAnimation = 54;
            this.introEyeAnimator.Visible = false;
            this.introGemSparkleEmitter.Reset();
            this.bodyComponents[2].Enabled = false;
            this.bodyComponents[2].Position = base.Position;
            this.animators[2].Reset();
            this.animators[2].CurrentAnimation = 43;
            // Crushers start at their hidden y with no speed. They are tagged Enemy and Crusher
            // but collide with nothing, not even tiles. Odd ones are flipped vertically to match
            // the box moved up in Init.
            for (int n = 0; n < 6; n++)
            {
                RigidBody crusherBody = this.bodyComponents[3 + n];
                AnimatedObject2d crusherAnimator = this.animators[3 + n];
                crusherBody.Reset();
                crusherBody.Enabled = true;
                crusherBody.Position = new Vector3((float)(this.CrusherOffsetX + (this.CrusherCollisionBox.Width * n)), (float)this.GetCrusherHideOffsetY(n), 0f);
                crusherBody.Displacement.Enabled = true;
                crusherBody.Displacement.MaxSpeed = Vector3.Zero;
                crusherBody.Displacement.Speed = Vector3.Zero;
                crusherBody.Displacement.Acceleration = Vector3.Zero;
                crusherBody.CollideWith = CollisionMask.None;
                crusherBody.CollisionType = CollisionMask.Enemy | CollisionMask.Crusher;
                crusherBody.CollideWithTiles = PlayfieldMask.None;
                crusherBody.LinkIgnore = true;
                crusherAnimator.Reset();
                crusherAnimator.CurrentAnimation = 48;
                crusherAnimator.VerticalFlipped = !(0 == (n % 2));
                crusherAnimator.SetPosition(crusherBody.Position);
                this.crushers[n].Reset();
            }
            // Sweepers start at their offsets from the boss, motionless and not colliding. Sweeper
            // 1 is mirrored horizontally.
            for (int n2 = 0; n2 < 2; n2++)
            {
                RigidBody sweeperBody = this.bodyComponents[9 + n2];
                AnimatedObject2d sweeperAnimator = this.animators[9 + n2];
                sweeperBody.Reset();
                sweeperBody.Enabled = true;
                sweeperBody.Position = base.Position + SWEEPER_OFFSETS[n2];
                sweeperBody.Displacement.Enabled = true;
                sweeperBody.Displacement.MaxSpeed = Vector3.Zero;
                sweeperBody.Displacement.Speed = Vector3.Zero;
                sweeperBody.Displacement.Acceleration = Vector3.Zero;
                sweeperBody.CollideWith = CollisionMask.None;
                sweeperBody.CollideWithTiles = PlayfieldMask.None;
                sweeperBody.LinkIgnore = true;
                sweeperAnimator.Reset();
                sweeperAnimator.CurrentAnimation = 41;
                sweeperAnimator.HorizontalFlipped = !(0 == (n2 % 2));
                sweeperAnimator.SetPosition(sweeperBody.Position);
                this.bodyBackgroundTints[9 + n2] = 0f;
                this.sweepers[n2].Reset();
            }
            for (int n3 = 0; n3 < this.animators.Count; n3++)
            {
                this.animationOffsets[n3] = Vector3.Zero;
            }
            this.headHoverTimer = 0f;
            this.headHoverPauseTimer = 0f;
            this.headHoverDirection = false;
            this.headShaking = false;
            this.headShakeOffset = Vector3.Zero;
            this.sweeperHoverTimer = 0f;
            // The sweeper hover begins with a half-second pause, while the head hover begins with
            // none.
            this.sweeperHoverPauseTimer = 0.5f;
            this.sweeperHoverDirection = false;
            this.uncollectedKeeperFlickerTimer = 0f;
            this.uncollectedKeeperMasterOpacity = 0f;
            this.uncollectedKeeperVisible = false;
            for (int n4 = 0; n4 < 6; n4++)
            {
                this.keeperAnimators[n4].Reset();
                this.keeperAnimators[n4].Visible = false;
            }
            this.normalGwarlockAnimator.Reset();
            this.normalGwarlockAnimator.Visible = false;
            this.deathFlashColor = Color.Transparent;
            this.punchImpactAnimator.Reset();
            this.punchImpactAnimator.Visible = false;
            // Play starts in state 9. The editor uses state 0 so it shows the boss at rest.
            if (!ContextManager.Singleton.EditorMode)
            {
                this.fsm.SetState((byte)9);
            }
            else
            {
                this.fsm.SetState((byte)0);
            }
            this.deathFSM.SetState((byte)0);
        }

        /// <summary>
        /// Registration order sets each state's byte index used by SetState and IsInState. The boss
        /// states come after whatever base.AddStates registers, so reordering or inserting a state
        /// changes which state 9, 1 and 0 mean.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();
            this.fsm.AddState(new FSM.State(this.StateCrusher));
            this.fsm.AddState(new FSM.State(this.StateSweeper));
            this.fsm.AddState(new FSM.State(this.StateGemShot));
            this.fsm.AddState(new FSM.State(this.StateAngryShot));
            this.fsm.AddState(new FSM.State(this.StateIntroStart));
            this.fsm.AddState(new FSM.State(this.StateIntroLeanDown));
            this.fsm.AddState(new FSM.State(this.StateIntroGrabGem));
            this.fsm.AddState(new FSM.State(this.StateIntroRaiseHandUp));
            this.fsm.AddState(new FSM.State(this.StateIntroDropHandDown));
            this.fsm.AddState(new FSM.State(this.StateIntroLiftGem));
            this.fsm.AddState(new FSM.State(this.StateIntroSmashGem));
            this.fsm.AddState(new FSM.State(this.StateIntroRelease));
            deathFSM.AddState(new FSM.State(this.DeathStateNotDeadYet));
            deathFSM.AddState(new FSM.State(this.DeathStateDeathStart));
            deathFSM.AddState(new FSM.State(this.DeathStateDeathKeeperSummon));
            deathFSM.AddState(new FSM.State(this.DeathStateDeathKeeperIdle));
            deathFSM.AddState(new FSM.State(this.DeathStateDeathKeeperRush));
            deathFSM.AddState(new FSM.State(this.DeathStateBadDeathKeeperBounce));
            deathFSM.AddState(new FSM.State(this.DeathStateBadDeathKeeperDisappear));
            deathFSM.AddState(new FSM.State(this.DeathStateBadDeathGwarlockExplode));
            deathFSM.AddState(new FSM.State(this.DeathStateBadDeathFalling));
            deathFSM.AddState(new FSM.State(this.DeathStateGoodDeathFalling));
            deathFSM.AddState(new FSM.State(this.DeathStateDeathFinished));
        }

        /// <summary>
        /// Only crusher slots 3 to 8 deal zone damage. Each box is mirrored when its animator is
        /// flipped horizontally, then moved to its body's position. Nothing is processed while
        /// dying or dead.
        /// </summary>
        protected override void ProcessZoneDamage()
        {
            if (!this.IsDying && !this.IsDead)
            {
                for (int i = 1; i < this.bodyComponents.Count; i++)
                {
                    if ((i >= 3) && (i < 9))
                    {
                        this.ProcessSingleZoneDamage(ParisMath.OffsetExt(ParisMath.Flip(this.bodyComponents[i].CollisionRect, this.animators[i].HorizontalFlipped), this.bodyComponents[i].Position));
                    }
                }
            }
        }

        /// <summary>
        /// Even crushers return -1 and odd ones +1. Each crusher's hidden y is on the far side of
        /// its shown y, so this sign points from hidden toward shown.
        /// </summary>
        public int GetCrusherDirection(int index)
        {
            if ((index % 2) != 0)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Even crushers show at half their floor offset's distance from crusher 0's, minus 16, so
        /// crusher 0 shows at -16. Odd crushers show 48 below their own floor offset.
        /// </summary>
        public int GetCrusherShowOffsetY(int index)
        {
            if ((index % 2) == 0)
            {
                return ((CRUSHER_FLOOR_OFFSETS[index] - CRUSHER_FLOOR_OFFSETS[0]) / 2 - 16);
            }
            return (CRUSHER_FLOOR_OFFSETS[index] + 0x30);
        }

        /// <summary>
        /// Hidden y is one box height past the shown y: below for even crushers, above for odd
        /// ones. For example, crusher 0 with height 64 hides at -16 + 64 = 48.
        /// </summary>
        public int GetCrusherHideOffsetY(int index)
        {
            if ((index % 2) == 0)
            {
                return (this.GetCrusherShowOffsetY(index) + this.CrusherCollisionBox.Height);
            }
            return (this.GetCrusherShowOffsetY(index) - this.CrusherCollisionBox.Height);
        }

        /// <summary>
        /// Drawing order: main body, overlays for slot 0, editor eye previews, intro eye, slots 1
        /// to 10 with overlays, death flash, keepers, normal gwarlock, intro gem and punch impact.
        /// </summary>
        public override void Render()
        {
            base.Render();
            // The background tint alpha is 165.75 times the tint, so a tint of 1 gives alpha 165
            // and 0.5 gives 82. The black tint uses 255 times the tint.
            if (bodyBackgroundTints[0] > 0f)
            {
                var body = animators[0];
                body.Render(body.Position2D, GetRenderPriority(), body.CurrentAnimation, body.CurrentFrameID, 1, body.HorizontalFlipped, body.VerticalFlipped, new Color(BACKGROUND_TINT_COLOR.R, BACKGROUND_TINT_COLOR.G, BACKGROUND_TINT_COLOR.B, (int)(165.75f * bodyBackgroundTints[0])));
            }
            if (bodyBlackTints[0] > 0f)
            {
                var body = animators[0];
                body.Render(body.Position2D, GetRenderPriority(), body.CurrentAnimation, body.CurrentFrameID, 1, body.HorizontalFlipped, body.VerticalFlipped, new Color(0, 0, 0, (int)(255 * bodyBlackTints[0])));
            }
            if (ContextManager.Singleton.EditorMode)
            {
                // Editor-only preview of the four eyes at their spawn offsets, using fixed
                // animations shown at frame 0.
                for (int i = 0; i < 4; i++)
                {
                    int currentAnimation = 22;
                    switch (i)
                    {
                        case 0:
                            currentAnimation = 22;
                            break;

                        case 1:
                            currentAnimation = 0x1f;
                            break;

                        case 2:
                            currentAnimation = 4;
                            break;

                        case 3:
                            currentAnimation = 13;
                            break;
                    }
                    base.Animator.Render(ParisMath.ToVector2(this.Position + EYE_OFFSETS[i]), GetRenderPriority(), currentAnimation, 0, 0, false, false, Color.White);
                }
            }
            // The intro eye follows the boss every frame and also takes slot 0's black tint, so it
            // darkens together with the main body.
            if (this.introEyeAnimator.Visible)
            {
                introEyeAnimator.SetPosition(base.Position + INTRO_EYE_OFFSET);
                introEyeAnimator.Render(GetRenderPriority());
                if (this.bodyBlackTints[0] > 0f)
                {
                    var eyeAnimator = introEyeAnimator;
                    eyeAnimator.Render(eyeAnimator.Position2D, GetRenderPriority(), eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, eyeAnimator.HorizontalFlipped, eyeAnimator.VerticalFlipped, new Color(0, 0, 0, (int)(255 * bodyBlackTints[0])));
                }
            }
            // Slot 0 is skipped because base.Render has drawn it. Every other animator is moved to
            // its body position plus its animation offset before drawing.
            for (int j = 1; j < this.animators.Count; j++)
            {
                var animator = this.animators[j];
                float renderPriority = this.GetRenderPriority();
                animator.SetPosition(this.bodyComponents[j].Position + this.animationOffsets[j]);
                // Crushers always draw at their own priority. Sweepers switch to theirs only when
                // their attack state is not zero and the machine is in neither state 9 nor state
                // 1; otherwise they share the boss priority.
                if ((j >= 3) && (j < 9))
                {
                    renderPriority = GameRenderPriority.GetRenderPriority(base.GamePriority) + PrioritySettings.GetRenderPriority(CrusherRenderPriority);
                }
                else if ((((j >= 9) && (j < BODY_COUNT)) && ((this.sweepers[j - 9].State != 0) && !this.fsm.IsInState((byte)9))) && !this.fsm.IsInState((byte)1))
                {
                    renderPriority = GameRenderPriority.GetRenderPriority(base.GamePriority) + PrioritySettings.GetRenderPriority(SweeperRenderPriority);
                }
                animator.Render(renderPriority);
                if (this.bodyBackgroundTints[j] > 0f)
                {
                    animator.Render(animator.Position2D, renderPriority, animator.CurrentAnimation, animator.CurrentFrameID, 1, animator.HorizontalFlipped, animator.VerticalFlipped, new Color(BACKGROUND_TINT_COLOR.R, BACKGROUND_TINT_COLOR.G, BACKGROUND_TINT_COLOR.B, (int)(165.75f * bodyBackgroundTints[j])));
                }
                // The black overlay always uses the boss priority, even for crushers and sweepers
                // drawn at a different priority.
                if (this.bodyBlackTints[j] > 0f)
                {
                    animator.Render(animator.Position2D, this.GetRenderPriority(), animator.CurrentAnimation, animator.CurrentFrameID, 1, animator.HorizontalFlipped, animator.VerticalFlipped, new Color(0, 0, 0, (int)(255 * bodyBlackTints[j])));
                }
            }
            // Any opaque part of deathFlashColor redraws every slot, slot 0 included, in that
            // color.
            if (deathFlashColor.A != 0)
            {
                for (int i = 0; i < animators.Count; i++)
                {
                    var animator = this.animators[i];
                    animator.Render(this.GetRenderPriority(), animator.CurrentAnimation, animator.CurrentFrameID, 1, this.deathFlashColor);
                }
            }
            for (int j = 0; j < this.keeperAnimators.Length; j++)
            {
                var animator = this.keeperAnimators[j];
                animator.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.LOW) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.FOREGROUND));
            }
            this.normalGwarlockAnimator.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.LOW) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.MID));
            // While hovering, the intro gem bobs on Y by 3 * sin(3 * timer). For example, a timer
            // of 0.5 gives sin(1.5), about 0.997, so it sits roughly 3 units off its resting
            // position.
            introGemAnimator.SetPosition(introGemPosition + (introGemHoverActive ? (float)Math.Sin(introGemHoverTimer * 3) * Vector3.UnitY * 3f : Vector3.Zero));
            this.introGemAnimator.Render(GameRenderPriority.GetRenderPriority(base.GamePriority) + PrioritySettings.GetRenderPriority(IntroGemRenderPriority));
            this.punchImpactAnimator.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.LOWEST) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.NEAR));
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
        }
    }
}
