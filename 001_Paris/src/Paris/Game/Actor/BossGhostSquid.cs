/*
 * Runs a boss enemy made of a main body and an eye hitbox that comes up out of water, attacks by
 * starting scene-placed tentacles in scripted sequences, and leaves a ghost siren when it dies.
 * Reset offsets it by one frame height, spawns a ripple generator at the water line and sends the
 * FSM to Idle. Idle gathers the player and the tentacles. Intro plays bubbles, splashes and an
 * eased move back to InitialPosition, then the fight alternates WaitBeforePattern and
 * TentacleAttack over a shuffled pattern list. Tick adds a slow drift during the fight and carries
 * the eye body's freeze state across freezing and thawing. StateDead shakes and fades the sprite,
 * spawns the siren and, once it is done, grants the reward and sets the dead flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.System.FSM;
using Paris.Engine.System.Helper;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Implements IObjectWithMultipleBodyComponents so collision code sees two rigid bodies indexed
    /// by Segments: the inherited BodyComponent at MainBody and a body built from EyeCollision at
    /// Eye.
    /// </summary>
    class BossGhostSquid : Enemy, IObjectWithMultipleBodyComponents
    {
        #region Attribute
        /// <summary>
        /// Seconds between consecutive steps of one pattern in StateTentacleAttack; with the
        /// default 0.7, a seven-step pattern fires steps at 0, 0.7, ..., 4.2 s and leaves the state
        /// at 4.9 s.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Time between steps of a pattern.")]
        public float TimeBetweenPatternStep { get; set; }
        /// <summary>
        /// Seconds StateWaitBeforePattern idles before advancing to the next pattern; its timer
        /// restarts at each entry to that state.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Time to wait in between patterns.")]
        public float WaitBeforePatternTime { get; set; }
        /// <summary>
        /// Local rectangle, relative to Position, used as the eye rigid body built in Init and as
        /// the eye's attack and vulnerability boxes.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Collision/Attack/Vulnerability box for the eye")]
        public Rectangle EyeCollision { get; set; }
        /// <summary>
        /// Angular speed, in radians per second of wanderTimer, of the cosine (X) and sine (Y)
        /// terms Tick uses for the wander target; Z is never read.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Frequency of the wandering pattern")]
        public Vector3 WanderFrequency { get; set; }
        /// <summary>
        /// Half-extent of the drift around InitialPosition per axis; its Z has no effect because
        /// Tick's wave vector has a zero Z.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Amplitude of the wandering pattern")]
        public Vector3 WanderAmplitude { get; set; }
        /// <summary>
        /// Offset from InitialPosition for the bubble spawn point, which EmitBubbles then shifts by
        /// 32 plus or minus up to 4 units toward negative Y.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Where to spawn the bubble (blue dot)")]
        public Vector3 BubbleOffset { get; set; }
        /// <summary>
        /// Seconds of the Bubble intro step, during which a bubble burst is emitted every
        /// BUBBLE_WAIT_DURATION.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Duration of the buble spawn")]
        public float IntroBubbleDuration { get; set; }
        /// <summary>
        /// Seconds of the EmergingFromWater intro step; the eased move and the three splash phases
        /// are all fractions of this duration.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Duration of the emerging from water")]
        public float IntroEmergingDuration { get; set; }
        /// <summary>
        /// Seconds of the Pause intro step before isReadyForBattle turns true.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Duration of the pause during the intro")]
        public float IntroPauseDuration { get; set; }
        /// <summary>
        /// Seconds of the Shake death step before the siren spawns and the sprite is hidden.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Death Duration before the siren appears")]
        public float DeathDuration { get; set; }
        /// <summary>
        /// Seconds over which the death render alpha ramps from 0 to 1 and the shake bounds ramp
        /// from MinShake to MaxShake.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Death Fade In Duration")]
        public float DeathFadeInDuration { get; set; }
        /// <summary>
        /// Per-axis bound of the random death offset at the start of the shake; each offset is
        /// drawn between 0 and the bound, so the body jitters only toward positive X and Y of
        /// startPosition.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Min Shake")]
        public Vector3 MinShake { get; set; }
        /// <summary>
        /// Bound reached when the shake ratio hits 1 at DeathFadeInDuration.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Max Shake")]
        public Vector3 MaxShake { get; set; }
        /// <summary>
        /// Offset from the death start position where GhostSiren.Spawn places the siren;
        /// RenderEditor draws it as the red dot.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Where to spawn the ghost siren (red dot)")]
        public Vector3 GhostSirenOffset { get; set; }
        /// <summary>
        /// Offset from InitialPosition for the ripple generator; its Y plus the generator's splash
        /// offset also sets the tentacles' shared water line.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Where to display the waves")]
        public Vector3 WaveOffset { get; set; }
        #endregion
    
        #region Properties
        public override bool IsBoss
        {
            get { return true; }
        }
        
        /// <summary>
        /// True only from the end of the intro Pause until the next Reset.
        /// </summary>
        public override bool IsReadyForBattle
        {
            get { return isReadyForBattle; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Defaults for the tunable properties; with WanderFrequency at π/4 and π/8, the X drift
        /// repeats every 8 s and the Y drift every 16 s.
        /// </summary>
        public BossGhostSquid()
        {
            WaitBeforePatternTime = 1.2f;
            TimeBetweenPatternStep = 0.7f;

            IntroBubbleDuration = 3f;
            IntroEmergingDuration = 3.5f;
            IntroPauseDuration = 1f;

            DeathDuration = 3f;
            DeathFadeInDuration = 2.5f;
            MinShake = new Vector3(1f, 1f, 0f);
            MaxShake = new Vector3(6f, 6f, 0f);

            WanderFrequency = new Vector3((float)global::System.Math.PI / 4f, (float)global::System.Math.PI / 8f, 0f);
            WanderAmplitude = new Vector3(6f, 7f, 0f);
            WaveOffset = new Vector3(-47f, -10f, 0f);
        }
        
        /// <summary>
        /// Rebuilds the body list in Segments order, so index 0 is the main body and index 1 the
        /// eye, then preallocates the siren and the FX pools that Reset, the intro and death draw
        /// from.
        /// </summary>
        public override void Init()
        {
            base.Init();
            bodies.Clear();
            bodies.Add(BodyComponent);
            bodies.Add(new RigidBody(this, EyeCollision));
            
            GhostSiren.Allocate();

            GameObjectPoolManager.Singleton.AddPool("FX\\ParticleHelmetBubbleFX", 2);
            GameObjectPoolManager.Singleton.AddPool("FX\\RippleGenerator", 1);
        }

        /// <summary>
        /// Returns the boss to its pre-fight pose: no collision, counters cleared, currentPattern
        /// at -1 so the first increment in StateWaitBeforePattern lands on 0, and a freshly
        /// shuffled copy of PATTERNS.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (BodyComponent != null)
            {
                BodyComponent.CollisionType = CollisionMask.None;
                BodyComponent.Displacement.ResetSpeed();
            }

            isReadyForBattle = false;
            currentPattern = -1;
            currentAttack = 0;
            stateDurationTimer = 0f;
            fxTimer = 0f;
            wanderTimer = 0f;

            introState = IntroStates.Bubble;
            siren = null;
            
            Animator.CurrentAnimation = 0;
            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.Undefined);
            attackBoxDmgInfo.DamageID = int.MinValue;

            // Emptied so StateIdle gathers the scene's tentacles again.
            tentacles.Clear();
            patterns.Clear();
            patterns.AddRange(PATTERNS);
            Helpers.Shuffle(patterns, ParisMath.GetDefaultRandomStream());

            StopZoneDamage();
            // Outside the editor the boss starts one frame height away so the intro can ease it
            // back to InitialPosition, and the ripple generator and tentacle water line are set
            // up; in the editor none of this runs.
            if (!ContextManager.Singleton.EditorMode)
            {
                Position += new Vector3(0f, Animator.CurrentFrame.rect.Height, 0f);
                rippleGenerator = (RippleGenerator)GameObjectPoolManager.Singleton.SpawnObject("FX\\RippleGenerator", InitialPosition + WaveOffset);
                rippleGenerator.Width = Animator.CurrentFrame.rect.Width;

                // Static, so every tentacle shares this water line.
                BossGhostSquidTentacle.WaterVerticalPosition = (InitialPosition + WaveOffset).Y + rippleGenerator.SplashSpawnOffset.Y;
            }

            fsm.ChangeState((byte)States.Idle);
        }

        /// <summary>
        /// Left empty so zone damage never starts for this boss; Reset only stops it.
        /// </summary>
        protected override void StartZoneDamage()
        {}

        /// <summary>
        /// Adds the three states after the base ones, in the same order SquidStates lists them.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIntro));
            fsm.AddState(new FSM.State(StateWaitBeforePattern));
            fsm.AddState(new FSM.State(StateTentacleAttack));
        }
        
        /// <summary>
        /// For the eye body the attack box is EyeCollision moved to world space by Position; other
        /// indexes defer to the base.
        /// </summary>
        public override Rectangle GetSecondaryAttackBox(int bodyIndex)
        {
            if (bodyIndex == (byte)Segments.Eye)
            {
                return EyeCollision.OffsetExt(Position);
            }
            return base.GetSecondaryAttackBox(bodyIndex);
        }
        
        /// <summary>
        /// Same rectangle as the attack box, so the eye hits and is hit over one area.
        /// </summary>
        public override Rectangle GetSecondaryVulnerabilityBox(int bodyIndex)
        {
            if (bodyIndex == (byte)Segments.Eye)
            {
                return EyeCollision.OffsetExt(Position);
            }
            return base.GetSecondaryVulnerabilityBox(bodyIndex);
        }
        
        /// <summary>
        /// When selected, draws the eye box and the bubble and siren spawn points relative to the
        /// current Position.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                Renderer.Singleton.DrawRectangle(EyeCollision.OffsetExt(Position), Color.Magenta);
                Renderer.Singleton.DrawCircle((Position + BubbleOffset).ToVector2(), 1f, Color.Blue);
                Renderer.Singleton.DrawCircle((Position + GhostSirenOffset).ToVector2(), 1f, Color.Red);
            }
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
        }

        /// <summary>
        /// Acts only on the transition into frozen: stores the base's saved main-body state in slot
        /// 0, then saves and disables the eye body's displacement. A repeat Freeze while already
        /// frozen leaves the saved values alone.
        /// </summary>
        public override void Freeze(float duration, bool friendly)
        {
            bool previouslyFrozen = IsFrozen;
            base.Freeze(duration, friendly);
            if (IsFrozen && !previouslyFrozen)
            {
                freezePreviousRigidBodyStates[(byte)Segments.MainBody] = freezePreviousRigidBodyState;
                for (int i = (int)Segments.MainBody + 1; i < (int)Segments.Count; i++)
                {
                    freezePreviousRigidBodyStates[i] = bodies[i].Displacement.Enabled;
                    bodies[i].Displacement.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Detects the frozen-to-thawed transition around base.Tick to restore the eye body's
        /// displacement, then, during the fight only, drifts the boss toward a point on a Lissajous
        /// curve around InitialPosition.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            bool previouslyFrozen = IsFrozen;
            base.Tick(deltaTime);
            // Returning here also stops wanderTimer, so the drift resumes where it paused.
            if (IsFrozen)
            {
                return;
            }
            
            if (previouslyFrozen && !IsFrozen)
            {
                for (int i = (int)Segments.MainBody + 1; i < (int)Segments.Count; i++)
                {
                    bodies[i].Displacement.Enabled = freezePreviousRigidBodyStates[i];
                }
            }
            
            // Idle, Intro and Dead exclude the drift, leaving Position to Reset, the eased move
            // and the death shake.
            if (fsm.CurrentState != (byte)States.Idle && fsm.CurrentState != (byte)SquidStates.Intro && fsm.CurrentState != (byte)States.Dead)
            {
                // With the defaults at wanderTimer 2, cos(π/4·2) is 0 and sin(π/8·2) is about
                // 0.707, so the target is InitialPosition plus (0, about 4.95).
                Vector3 wanderDestination = InitialPosition + WanderAmplitude * new Vector3((float)global::System.Math.Cos(WanderFrequency.X * wanderTimer), (float)global::System.Math.Sin(WanderFrequency.Y * wanderTimer), 0f);
                // Lerp by deltaTime covers a fraction of the remaining gap each tick, about 1.7
                // percent at 1/60 s, so the boss trails the target instead of snapping to it.
                Position = ParisMath.Lerp(Position, wanderDestination, deltaTime);
                wanderTimer += deltaTime;
            }
        }
        
        /// <summary>
        /// Spawns one pooled helmet bubble with 80 percent odds, otherwise two, near the bubble
        /// spawn point. Each gets a random size set, a half-transparent blurred background and an
        /// angle of 3π/2 plus or minus up to π/4.
        /// </summary>
        private void EmitBubbles()
        {
            int random = ParisMath.GetRandom() < 0.8 ? 1 : 2;
            for (int i = 0; i < random; i++)
            {
                // The Y shift is 32 plus or minus up to 4, so bubbles appear 28 to 36 units toward
                // negative Y from the offset point.
                ParticleFX particle = GameObjectPoolManager.Singleton.SpawnObject("FX\\ParticleHelmetBubbleFX", InitialPosition + BubbleOffset - Vector3.UnitY * (32f + ((ParisMath.GetRandom() < 0.5 ? -1 : 1) * (float)ParisMath.GetRandom() * 4f))) as ParticleFX;
            
                // The pool result is cast with as, so the particle is configured only when the
                // cast succeeds.
                if (particle != null)
                {
                    // The values 0 and 1 select big bubbles, and 2 to 5 select small ones.
                    switch (ParisMath.GetRandom(0, 5))
                    {
                        case 0:
                        case 1:
                            // Big
                            particle.Animator.CurrentAnimation = (byte)FXAnimationIndex.BigBubbleHelmetOne;
                            particle.BackgroundAnimator.CurrentAnimation = (byte)FXAnimationIndex.BigBubbleBlurHelmetOne;
                            particle.DeathAnimation = (byte)FXAnimationIndex.BigBubbleDeathHelmetOne;
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                            // Small
                            particle.Animator.CurrentAnimation = (byte)FXAnimationIndex.MiniBubbleHelmetOne;
                            particle.BackgroundAnimator.CurrentAnimation = (byte)FXAnimationIndex.BubbleBlurHelmetOne;
                            particle.DeathAnimation = (byte)FXAnimationIndex.BubbleDeathHelmetOne;
                            break;
                    }
                    particle.BackgroundAnimator.Visible = true;
                    // Alpha 127 of 255 makes the blurred background about half transparent.
                    particle.BackgroundTint = new Color(255, 255, 255, 127);
                    particle.Angle = (MathHelper.PiOver2 * 3f) + ((ParisMath.GetRandom() < 0.5 ? -1 : 1) * (float)ParisMath.GetRandom() * (float)global::System.Math.PI / 4);
                }
            }
        }
        #endregion

        #region State
        /// <summary>
        /// Polls every tick until both a player and the tentacles exist. Tentacles are collected
        /// once, given the boss's RawDamage and sorted by TentacleIndex, so a tentacle's list
        /// position equals its number in PATTERNS minus one.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Execute:
                    // Re-read each tick; FirstOrDefault yields null while the spawner holds no
                    // player, which keeps the boss in Idle.
                    player = ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.FirstOrDefault();
                    if (tentacles.Count == 0)
                    {
                        IEnumerable<BossGhostSquidTentacle> tentaclesRevert = Scene2d.Active.GetGameObjectsOfType<BossGhostSquidTentacle>();
                        tentacles.AddRange(tentaclesRevert);
                        foreach (BossGhostSquidTentacle tentacle in tentacles)
                        {
                            tentacle.RawDamage = RawDamage;
                        }
                        tentacles.Sort(delegate(BossGhostSquidTentacle x, BossGhostSquidTentacle y)
                        {
                            return x.TentacleIndex.CompareTo(y.TentacleIndex);
                        });
                    }
                    if (tentacles.Count > 0 && player != null)
                    {
                        fsm.ChangeState((byte)SquidStates.Intro);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Drives the cutscene intro through four sub-steps in introState, each timed by
        /// stateDurationTimer, and ends the cutscene on exit.
        /// </summary>
        private void StateIntro(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    startPosition = Position;
                    introState = IntroStates.Bubble;
                    stateDurationTimer = 0f;
                    // Starts full, so the first bubbles come one interval after entry.
                    fxTimer = BUBBLE_WAIT_DURATION;
                    SendMessageAll((short)MessageType.CutsceneStart, new CutsceneStartMessageInfo(20));
                    AudioManager.Singleton.PlaySound((int)SndID.GhostSquidIntro);
                    break;
                case FSM.StateStep.Execute:
                    switch (introState)
                    {
                        case IntroStates.Bubble:
                            fxTimer -= deltaTime;
                            if (fxTimer <= 0f)
                            {
                                fxTimer = BUBBLE_WAIT_DURATION;
                                EmitBubbles();
                            }
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= IntroBubbleDuration)
                            {
                                fxTimer = SPLASH_WAIT_DURATION;
                                stateDurationTimer = 0f;
                                introState = IntroStates.EmergingFromWater;
                                AudioManager.Singleton.PlaySound((int)SndID.GhostSquidSplashAfterAttack);
                            }
                            break;
                        case IntroStates.EmergingFromWater:
                            fxTimer -= deltaTime;
                            // Every SPLASH_WAIT_DURATION one of three splash phases runs, chosen
                            // by elapsed time. With the 3.5 s default: before 0.7 s, the edge
                            // cells 3 and SplashCellCount-4 plus one random cell get an intensity
                            // growing from 0.1 to 0.2; from 0.7 to 2.1 s, three random cells get
                            // 3; after 2.1 s, the edges and one random cell get an intensity
                            // falling from 2 to 0.1.
                            if (fxTimer <= 0f)
                            {
                                // PRE_WAVE_INTENSITY_TO doubles as the fraction of the duration
                                // the first phase lasts.
                                if (stateDurationTimer < IntroEmergingDuration * PRE_WAVE_INTENSITY_TO)
                                {
                                    float amt = stateDurationTimer / (IntroEmergingDuration * PRE_WAVE_INTENSITY_TO);
                                    float intensity = (float)ParisMath.Lerp(PRE_WAVE_INTENSITY_FROM, PRE_WAVE_INTENSITY_TO, amt);
                                    rippleGenerator.Splash(3, intensity);
                                    rippleGenerator.Splash(rippleGenerator.SplashCellCount - 4, intensity);
                                    rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), intensity);
                                }
                                else if (stateDurationTimer >= IntroEmergingDuration * PRE_WAVE_INTENSITY_TO && stateDurationTimer < IntroEmergingDuration * 0.6f)
                                {
                                    rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), MIDDLE_WAVE_INTENSITY);
                                    rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), MIDDLE_WAVE_INTENSITY);
                                    rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), MIDDLE_WAVE_INTENSITY);
                                }
                                else
                                {
                                    // At 2.8 s with the defaults, amt = (2.8 - 2.1) / 1.4 = 0.5,
                                    // so the intensity is halfway from 2 to 0.1, about 1.05.
                                    float amt = (stateDurationTimer - IntroEmergingDuration * 0.6f) / (IntroEmergingDuration * 0.4f);
                                    float intensity = (float)ParisMath.Lerp(END_WAVE_INTENSITY_FROM, PRE_WAVE_INTENSITY_FROM, amt);
                                    rippleGenerator.Splash(3, intensity);
                                    rippleGenerator.Splash(rippleGenerator.SplashCellCount - 4, intensity);
                                    rippleGenerator.Splash(ParisMath.GetRandom(3, rippleGenerator.SplashCellCount - 4), intensity);
                                }
                                fxTimer = SPLASH_WAIT_DURATION;
                            }
                            // The ease ratio is taken before the timer advances, so it starts at 0
                            // on startPosition and approaches 1 as the step ends.
                            Position = ParisMath.EaseTo(startPosition, InitialPosition, stateDurationTimer / IntroEmergingDuration);
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= IntroEmergingDuration)
                            {
                                stateDurationTimer = 0f;
                                introState = IntroStates.Pause;
                            }
                            break;
                        case IntroStates.Pause:
                            stateDurationTimer += deltaTime;
                            if (stateDurationTimer >= IntroPauseDuration)
                            {
                                // Set before the battle warning, so IsReadyForBattle is already
                                // true while the next step waits on the player's HUD.
                                isReadyForBattle = true;
                                stateDurationTimer = 0f;
                                introState = IntroStates.BattleWarning;
                            }
                            break;
                        case IntroStates.BattleWarning:
                            // Uses the player captured in StateIdle; the fight starts once the HUD
                            // no longer shows the battle intro.
                            if (!player.PersonalHUD.IsBattleIntroVisible)
                            {
                                fsm.ChangeState((byte)SquidStates.WaitBeforePattern);
                            }
                            break;
                    }
                    break;
                // Leaving Intro ends the cutscene and announces the fight.
                case FSM.StateStep.Exit:
                    SendMessageAll((short)MessageType.CutsceneStop, null);
                    SendMessageAll((short)MessageType.BossDuringFight, null);
                    break;
            }
        }

        /// <summary>
        /// Waits WaitBeforePatternTime, then advances to the next entry of the shuffled pattern
        /// list and reshuffles when the list runs out.
        /// </summary>
        private void StateWaitBeforePattern(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    stateDurationTimer = 0f;
                    break;
                case FSM.StateStep.Execute:
                    stateDurationTimer += deltaTime;
                    if (stateDurationTimer >= WaitBeforePatternTime)
                    {
                        currentAttack = 0;
                        currentPattern = currentPattern + 1;
                        // With six patterns, leaving index 5 gives 6, which reshuffles and
                        // restarts at 0, so each entry plays once per round; the two identical
                        // entries in PATTERNS make that sequence play twice per round.
                        if (currentPattern == patterns.Count)
                        {
                            Helpers.Shuffle(patterns, ParisMath.GetDefaultRandomStream());
                            currentPattern = 0;
                        }
                        fsm.ChangeState((byte)SquidStates.TentacleAttack);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Enter fires the first step of the current pattern; each TimeBetweenPatternStep
        /// afterwards fires the next, and after the last step the state returns to waiting.
        /// </summary>
        private void StateTentacleAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    for (int i = 0; i < patterns[currentPattern].Attacks[currentAttack].TentaclesActives.Length; i++)
                    {
                        // Numbers in TentaclesActives are 1-based, so a step {6, 9} starts
                        // tentacles[5] and tentacles[8]; the sorted list must hold at least 14
                        // tentacles, the largest number used.
                        BossGhostSquidTentacle tentacle = tentacles[patterns[currentPattern].Attacks[currentAttack].TentaclesActives[i] - 1] as BossGhostSquidTentacle;
                        tentacle.StartAttack();
                    }

                    stateDurationTimer = 0f;
                    break;
                case FSM.StateStep.Execute:
                    stateDurationTimer += deltaTime;
                    if (stateDurationTimer >= TimeBetweenPatternStep)
                    {
                        currentAttack = currentAttack + 1;
                        // Reaching Attacks.Length means every step has fired; the last step still
                        // gets its full TimeBetweenPatternStep before the state returns to
                        // waiting.
                        if (currentAttack == patterns[currentPattern].Attacks.Length)
                        {
                            fsm.ChangeState((byte)SquidStates.WaitBeforePattern);
                        }
                        else
                        {
                            for (int i = 0; i < patterns[currentPattern].Attacks[currentAttack].TentaclesActives.Length; i++)
                            {
                                BossGhostSquidTentacle tentacle = tentacles[patterns[currentPattern].Attacks[currentAttack].TentaclesActives[i] - 1] as BossGhostSquidTentacle;
                                tentacle.StartAttack();
                            }

                            stateDurationTimer = 0f;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The base death handling runs only on Enter; the rest of the sequence, with its own
        /// Execute and Render, is handled here.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            if (stateStep == FSM.StateStep.Enter)
            {
                base.StateDead(stateStep, deltaTime);
            }
            
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Disabling every body stops both the main and eye boxes from colliding during
                    // the death sequence.
                    for (int i = 0; i < bodies.Count; i++)
                    {
                        bodies[i].Enabled = false;
                    }
                
                    // Tentacles still out are pulled back so none keep attacking after the boss
                    // dies.
                    foreach (BossGhostSquidTentacle tentacle in tentacles)
                    {
                        if (!tentacle.IsRetracted)
                        {
                            tentacle.Retract();
                        }
                    }
                
                    deadState = DeadStates.Shake;
                    stateDurationTimer = 0f;
                    startPosition = Position;
                    fxTimer = SHAKE_TIME;
                    siren = null;
                    SendMessageAll((short)MessageType.BossDeath, null);
                    AudioManager.Singleton.PlaySound((int)SndID.GhostCaptain_FinalHit);
                    break;
                case FSM.StateStep.Execute:
                    switch (deadState)
                    {
                        case DeadStates.Shake:
                            fxTimer -= deltaTime;
                            // Every SHAKE_TIME the boss jumps to startPosition plus a random
                            // offset whose bounds grow from MinShake toward MaxShake as
                            // stateDurationTimer approaches DeathFadeInDuration; at 1.25 s with
                            // the defaults the bounds are (3.5, 3.5).
                            if (fxTimer <= 0f)
                            {
                                Vector3 shakeAmount = ParisMath.Lerp(MinShake, MaxShake, stateDurationTimer / DeathFadeInDuration);
                                Position = startPosition + new Vector3(ParisMath.GetRandom(0f, shakeAmount.X), ParisMath.GetRandom(0f, shakeAmount.Y), 0f);
                                fxTimer = SHAKE_TIME;
                            }
                            
                            stateDurationTimer += deltaTime;
                            // After DeathDuration the sprite is hidden and the siren takes over at
                            // its offset from the unshaken start position.
                            if (stateDurationTimer >= DeathDuration)
                            {
                                AudioManager.Singleton.StopMusic();
                                siren = GhostSiren.Spawn(startPosition + GhostSirenOffset);
                                Animator.Visible = false;
                                deadState = DeadStates.GhostSiren;
                            }
                            break;
                        case DeadStates.GhostSiren:
                            // Once the siren reports done, the reward is granted; the treasure
                            // display entry is added only when Unlock returns true.
                            if (siren.IsDone)
                            {
                                UnlockGhostSiren(RewardType.GhostSquid);
                                if (AchievementData.Unlock(AchievementID.GhostSquidDefeated))
                                {
                                    GameInfo.Singleton.RunProgression.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)GameInfo.Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.GhostSquidDefeated].RelicToUnlock].AnimSelected, 0));
                                }
                                // DeadStates.Dead has no case, so the state does nothing more
                                // after setting dead.
                                dead = true;
                                deadState = DeadStates.Dead;
                            }
                            break;
                    }
                    break;
                case FSM.StateStep.Render:
                    if (deadState == DeadStates.Shake)
                    {
                        // Draws the sprite with alpha rising linearly from 0 to 1 over
                        // DeathFadeInDuration, 0.5 at 1.25 s with the 2.5 s default; this runs
                        // only during Shake, so nothing is drawn here once the siren appears.
                        Animator.Render(this.GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, new Color(Color.White, (float)ParisMath.Lerp(0f, 1f, stateDurationTimer / DeathFadeInDuration)));
                    }
                    break;
            }
        }
        #endregion

        #region Sub-Types
        /// <summary>
        /// One step of a pattern: 1-based tentacle numbers that start attacking together.
        /// </summary>
        private struct AttackInfo
        {
            public int[] TentaclesActives;
            
            public AttackInfo(int[] pattern)
            {
                TentaclesActives = pattern; 
            }
        }

        /// <summary>
        /// Steps played in order, TimeBetweenPatternStep apart.
        /// </summary>
        private struct AttackPattern
        {
            public AttackInfo[] Attacks;
        }

        /// <summary>
        /// Sub-steps of StateIntro, run in declaration order.
        /// </summary>
        enum IntroStates
        {
            Bubble,
            EmergingFromWater,
            Pause,
            BattleWarning
        }

        /// <summary>
        /// The values start at 5 so they do not collide with the Character States ids used by
        /// the same FSM.
        /// </summary>
        enum SquidStates
        {
            Intro = 5,
            WaitBeforePattern,
            TentacleAttack
        }

        /// <summary>
        /// Indexes into bodies and freezePreviousRigidBodyStates; Count sizes the latter and bounds
        /// the eye-body loops in Freeze and Tick.
        /// </summary>
        enum Segments
        {
            MainBody = 0,
            Eye = 1,
            Count = 2,
        }

        /// <summary>
        /// Sub-steps of StateDead; Dead is final.
        /// </summary>
        enum DeadStates
        {
            Shake,
            GhostSiren,
            Dead
        }

        /// <summary>
        /// Animations of the helmet bubble particle, laid out like the other bubble particles: the
        /// bubble, then its death, then its blurred background.
        /// </summary>
        enum FXAnimationIndex
        {
            MiniBubbleHelmetOne = 6,
            BubbleDeathHelmetOne = 7,
            BubbleBlurHelmetOne = 8,
            BigBubbleHelmetOne = 12,
            BigBubbleDeathHelmetOne = 13,
            BigBubbleBlurHelmetOne = 14,
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Current sub-step of StateIntro.
        /// </summary>
        private IntroStates introState;
        /// <summary>
        /// Current sub-step of StateDead.
        /// </summary>
        private DeadStates deadState;
        private bool isReadyForBattle;
        /// <summary>
        /// Index into patterns, -1 before the first pattern.
        /// </summary>
        private int currentPattern;
        /// <summary>
        /// Index of the step within the current pattern.
        /// </summary>
        private int currentAttack;
        /// <summary>
        /// Shared elapsed-time counter, reset by each state that uses it on entry or when its
        /// sub-step or step changes.
        /// </summary>
        private float stateDurationTimer;
        /// <summary>
        /// Time input of the wander curve; advances only while the boss drifts.
        /// </summary>
        private float wanderTimer;
        /// <summary>
        /// Countdown for bubbles, splashes and shake jumps, refilled from the matching constant
        /// each time it reaches zero.
        /// </summary>
        private float fxTimer;
        /// <summary>
        /// Position captured at intro start and at death, used as the base for the eased move and
        /// the shake.
        /// </summary>
        private Vector3 startPosition;
        private Player player;
        private GhostSiren siren;
        private RippleGenerator rippleGenerator;
        #endregion
        
        #region Constants
        /// <summary>
        /// About one sixtieth of a second between shake jumps.
        /// </summary>
        private const float SHAKE_TIME = 0.016666668f;
        private const float PRE_WAVE_INTENSITY_FROM = 0.1f;
        /// <summary>
        /// Serves both as the end intensity of the first splash phase and as the fraction of
        /// IntroEmergingDuration that phase lasts.
        /// </summary>
        private const float PRE_WAVE_INTENSITY_TO = 0.2f;
        private const float MIDDLE_WAVE_INTENSITY = 3f;
        private const float END_WAVE_INTENSITY_FROM = 2f;
        private const float BUBBLE_WAIT_DURATION = 0.06f;
        private const float SPLASH_WAIT_DURATION = 0.3f;
        /// <summary>
        /// Six patterns: a run through tentacles 1 to 7, a run from 14 down to 8, two identical
        /// pair patterns {6,9}, {5,10}, {4,11}, and short runs 7, 6, 5 and 9, 10, 11.
        /// </summary>
        private static readonly AttackPattern[] PATTERNS = 
        {
            new AttackPattern
            {
                Attacks = new AttackInfo[]
                {
                    new AttackInfo(new int[]{1}),
                    new AttackInfo(new int[]{2}),
                    new AttackInfo(new int[]{3}),
                    new AttackInfo(new int[]{4}),
                    new AttackInfo(new int[]{5}),
                    new AttackInfo(new int[]{6}),
                    new AttackInfo(new int[]{7})
                }
            },
            new AttackPattern
            {
                Attacks = new AttackInfo[]
                {
                    new AttackInfo(new int[]{14}),
                    new AttackInfo(new int[]{13}),
                    new AttackInfo(new int[]{12}),
                    new AttackInfo(new int[]{11}),
                    new AttackInfo(new int[]{10}),
                    new AttackInfo(new int[]{9}),
                    new AttackInfo(new int[]{8})
                }
            },
            new AttackPattern
            {
                Attacks = new AttackInfo[]
                {
                    new AttackInfo(new int[]{6, 9}),
                    new AttackInfo(new int[]{5, 10}),
                    new AttackInfo(new int[]{4, 11}),
                }
            },
            new AttackPattern
            {
                Attacks = new AttackInfo[]
                {
                    new AttackInfo(new int[]{6, 9}),
                    new AttackInfo(new int[]{5, 10}),
                    new AttackInfo(new int[]{4, 11}),
                }
            },
            new AttackPattern
            {
                Attacks = new AttackInfo[]
                {
                    new AttackInfo(new int[]{7}),
                    new AttackInfo(new int[]{6}),
                    new AttackInfo(new int[]{5}),
                }
            },
            new AttackPattern
            {
                Attacks = new AttackInfo[]
                {
                    new AttackInfo(new int[]{9}),
                    new AttackInfo(new int[]{10}),
                    new AttackInfo(new int[]{11}),
                }
            }
        };
        #endregion

        #region IObjectWithMultipleBodyComponents Members
        /// <summary>
        /// Order set in Init: MainBody, then Eye.
        /// </summary>
        private List<RigidBody> bodies = new List<RigidBody>();
        public List<RigidBody> BodyComponents
        {
            get { return bodies; }
        }

        /// <summary>
        /// Every body index counts as vulnerable.
        /// </summary>
        public bool IsBodyVulnerable(int i)
        {
            return true;
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Scene tentacles sorted by TentacleIndex; filled in StateIdle and cleared in Reset.
        /// </summary>
        private List<BossGhostSquidTentacle> tentacles = new List<BossGhostSquidTentacle>();
        /// <summary>
        /// Working copy of PATTERNS, reshuffled on Reset and after each full round.
        /// </summary>
        private List<AttackPattern> patterns = new List<AttackPattern>();
        /// <summary>
        /// Displacement-enabled flags saved on freezing, one per Segments entry.
        /// </summary>
        private bool[] freezePreviousRigidBodyStates = new bool[(int)Segments.Count];
        #endregion
    }
}
