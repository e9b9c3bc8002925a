/*
 * Drives a boss that takes no hits and instead paces a room's enemy waves from the side of the
 * arena. A main state machine first runs an intro cutscene that seals the exit door. After that it
 * cycles: a snap lets the Room advance a wave, the boss idles while UpdateWaveCheck watches for
 * that wave to be cleared, and an angry or keeper-rescue reaction plays before the next snap. HP
 * is never reduced by hits; it is recomputed from the room's wave index, and the boss is killed
 * once the last wave is cleared. A second state machine, ticked only from StateDead, then runs the
 * boss to the keeper machine's helmet, explodes the machine and fades to white before requesting
 * the final room switch. The primary and secondary timers are shared by all states, and each state
 * zeroes the ones it uses when it is entered.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Audio;
using Paris.Engine.Physic;
using Paris.Engine.Graphics;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.Actor;
using Paris.Game.Actor.Projectiles;
using Paris.System.FSM;


using NLog;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Game.Actor.Objects;
using Paris.AnimationData;
#endregion

namespace Paris.Game.Actor
{
    /// <summary>
    /// Registers itself as the Room's ScriptedLockdownHandler in Reset and again when the intro
    /// cutscene starts. It reads and writes the Room's CanAdvanceWave flag, which is the handshake
    /// that decides when the next wave may start.
    /// </summary>
    public class BossGwarlockSpectator : Enemy, IScriptedLockdownHandler
    {
        /// <summary>
        /// Ids of the boss's own main-FSM states, cast to byte for SetState and ChangeState; they
        /// start at 5 and are registered in AddStates in this same declaration order.
        /// </summary>
        public enum BossGwarlockSpectatorStates : int
        {
            IntroStart = 5,
            IntroSealExit,
            IntroLaugh,
            SummonWave,
            DefeatedWaveAngry,
            DefeatedWaveRunToOtherSide,
            DefeatedWaveTurnAround,
            /// <summary>
            /// Entered from UpdateWaveCheck when the cleared wave's index is a nonzero multiple of
            /// 4.
            /// </summary>
            RescuedKeeperFurious,
            Count
        }

        /// <summary>
        /// States of deathFSM; it stays in NotDeadYet until StateDead enters, and IsDead reports
        /// true only once Finished is reached.
        /// </summary>
        public enum DeathStates : int
        {
            NotDeadYet,
            Started,
            RunToHelmet,
            EquipHelmet,
            FadingOut,
            Finished,
        }

        /// <summary>
        /// Colour of the overlay drawn on the boss while bodyInBackground is set; at full opacity
        /// 0.7 the overlay alpha tops out at (int)(0.7 * 255) = 178.
        /// </summary>
        private static readonly Color BACKGROUND_TINT_COLOR = new Color(0, 0, 0);
        private const float BACKGROUND_TINT_FULL_OPACITY = 0.7f;
        /// <summary>
        /// Fade speeds are in tint units per second, so a full fade between 0 and 1 takes about
        /// 0.67 s in either direction.
        /// </summary>
        private const float BACKGROUND_TINT_FADE_IN_SPEED = 1.5f;
        private const float BACKGROUND_TINT_FADE_OUT_SPEED = 1.5f;
        /// <summary>
        /// Offset from InitialPosition of the camera hint used by both the intro cutscene and the
        /// death cutscene.
        /// </summary>
        private static readonly Vector3 CAMERA_HINT_INTRO = new Vector3(-120f, -64f, 0);

        /// <summary>
        /// Wave index last applied to HP in UpdateWaveCheck; a room index that differs from it
        /// marks a newly started wave.
        /// </summary>
        private int lastWaveIndex = 0;
        /// <summary>
        /// Seconds since the current wave started; a cleared wave is only acted on once this
        /// reaches 0.1 s.
        /// </summary>
        private float waveAliveTimer = 0.0f;

        /// <summary>
        /// Found in Reset by scanning the scene; it rescues keepers, reports IsRescuingKeeper,
        /// feeds the tag team and gives the helmet position and explosion area for the death
        /// sequence.
        /// </summary>
        private BossGwarlockKeeperMachine keeperMachine = null;
        /// <summary>
        /// Second state machine for the death sequence; it is ticked only from StateDead's Execute
        /// step, so its states never run while the boss is alive.
        /// </summary>
        private FSM deathFSM = new FSM();

        /// <summary>
        /// Set partway through the intro laugh and cleared in Reset; exposed through
        /// IsReadyForBattle.
        /// </summary>
        private bool isReadyForBattle = false;

        /// <summary>
        /// Generic timers shared by the intro, wave and death states; each state zeroes the ones it
        /// uses on entry, so a value left by one state is not relied on by the next.
        /// </summary>
        private float primaryTimer = 0.0f;
        private float secondaryTimer = 0.0f;
        /// <summary>
        /// Time spent in the current run; it drives the interpolation between the two watch spots
        /// or toward the helmet.
        /// </summary>
        private float runTimer = 0.0f;
        /// <summary>
        /// Countdown before SummonWave snaps. It is set to IntroIdleDuration when SummonWave is
        /// entered from the intro and after a keeper rescue. The angry path normally enters with it
        /// already run down, so that snap comes at once.
        /// </summary>
        private float summonIdleTimer = 0.0f;
        /// <summary>
        /// True when a run starts away from InitialPosition, in which case the run goes from the
        /// alternative spot back to InitialPosition.
        /// </summary>
        private bool runDirection = false;
        /// <summary>
        /// Keeps the angry animation and HP drop to a single play per keeper rescue scene.
        /// </summary>
        private bool playedAngryAnim = false;
        /// <summary>
        /// Countdown to the next small random explosion sound during the death fade.
        /// </summary>
        private float explodeSoundTimer = 0.0f;
        /// <summary>
        /// Set once the final big explosion sound has played; this also stops the small random
        /// explosion sounds.
        /// </summary>
        private bool explodeBigSoundPlayed = false;
        /// <summary>
        /// When set, Tick raises bodyTint toward 1 and Render darkens the boss; when cleared, the
        /// tint fades back to 0.
        /// </summary>
        private bool bodyInBackground = false;
        private float bodyTint = 0.0f;
        /// <summary>
        /// One-shot flag for the intro cutscene messages; RescuedKeeperFurious reuses it to mark
        /// that its 2.3 s setup has run.
        /// </summary>
        private bool introSentMessage = false;
        /// <summary>
        /// Set once the tag team is gone and the camera has been handed back to the players; it
        /// starts the 0.7 s wait before the run across.
        /// </summary>
        private bool finishedAngryWave = false;
        /// <summary>
        /// Door found in Reset; the players jump to it in the intro, and it is the door that gets
        /// its tiles updated and the cover animation.
        /// </summary>
        private Door exitDoor = null;
        /// <summary>
        /// Steps of the seal sequence. The first step spawns the sparkles and flashes the doors;
        /// the second swaps and deactivates the doors.
        /// </summary>
        private bool exitSparkles = false;
        private bool exitSealed = false;
        /// <summary>
        /// Cover animation shown over the sealed exit door; its animation set path is copied from
        /// DoorCoverAnimationSet in Init.
        /// </summary>
        private AnimatedObject2d doorCoverAnim = new AnimatedObject2d();
        /// <summary>
        /// Tag team spawned in the keeper rescue scene; the scene waits for it to become inactive
        /// before handing the camera back.
        /// </summary>
        private BossGwarlockTagTeam tagTeam = null;
        /// <summary>
        /// Pooled camera hint spawned for the rescue and death cutscenes; the rescue scene
        /// deactivates it when the camera returns to the players.
        /// </summary>
        private GameObject2d cameraHint = null;

        /// <summary>
        /// Zeroes both raw damage values, keeps the body after death, disables respawn, and sets
        /// defaults for every editor-tunable duration.
        /// </summary>
        public BossGwarlockSpectator()
        {
            BodyRawDamage = 0.0f;
            RawDamage = 0.0f;

            DisapearOnDeath = false;
            HasRespawn = false;

            IntroIdleDuration = 2.1f;
            IntroLaughBeforeWarningDuration = 1.68f;
            IntroWarningFinishDuration = 3.5f;
            IntroSealExitIdleDuration = 0.7f;
            IntroSealExitCoverDoorDelay = 0.35f;
            SummonIdleDuration = 0.7f;
            AngryLoopDuration = 1.2f;
            RunAcrossDuration = 1.5f;
            DeathFuriousLoopDuration = 3.96f;
            DeathIdleBeforeRunningDuration = 0.7f;
            DeathRunToHelmetDuration = 0.75f;
            DeathIdleBeforeEquipHelmetDuration = 2.1f;
            DeathFadeOutDelay = 2.2f;
            DeathFadeOutDuration = 2.0f;
            DeathExplodingDelay = 0.3f;
            DeathExplodingDuration = 3.3f;
        }

        #region Properties

        /// <summary>
        /// Always returns false for the IScriptedLockdownHandler contract.
        /// </summary>
        public bool IsCleared
        {
            get { return false; }
        }

        public override bool IsBoss
        {
            get { return true; }
        }

        /// <summary>
        /// Always false; with the empty boxes and None masks returned below, HP in this class
        /// changes only through the wave code.
        /// </summary>
        public override bool IsVulnerable
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false, so no appear animation is requested when the boss is activated.
        /// </summary>
        public override bool ShouldPlayAppearAnimationOnActivation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Also requires the death FSM to have reached Finished, so the boss still counts as alive
        /// through the whole helmet and explosion sequence after the base class considers it dead.
        /// </summary>
        public override bool IsDead
        {
            get
            {
                return base.IsDead && deathFSM.IsInState((byte)DeathStates.Finished);
            }
        }

        public override bool IsReadyForBattle
        {
            get
            {
                return isReadyForBattle;
            }
        }

        /// <summary>
        /// Offset from InitialPosition of the second watch spot, which the boss runs to and from
        /// after each keeper rescue; drawn red in the editor.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Relative offset of alternative watching position of gwarlock.")]
        public Vector3 AlternativeOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration to idle in intro.")]
        public float IntroIdleDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration to idle after sealing the doors.")]
        public float IntroSealExitIdleDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Also passed to Door.FlashWhite, so the white flash on the doors and the door swap use
        /// the same delay.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Delay before actually swapping the doors during the seal door animation.")]
        public float IntroSealExitCoverDoorDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration to laugh before warning in intro.")]
        public float IntroLaughBeforeWarningDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Counted after IntroLaughBeforeWarningDuration; the background tint starts 2.5 s before
        /// the end of the two durations combined.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration of warning phase in intro.")]
        public float IntroWarningFinishDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration of idle in summon state.")]
        public float SummonIdleDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration of angry animation when a wave is defeated.")]
        public float AngryLoopDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration to run across to the other side.")]
        public float RunAcrossDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Also the time at which the stomp sound stops and idle starts; running begins
        /// DeathIdleBeforeRunningDuration after that.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration of furious animation when dying.")]
        public float DeathFuriousLoopDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration of idle before running.")]
        public float DeathIdleBeforeRunningDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration to run to helmet.")]
        public float DeathRunToHelmetDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration to idle under helmet.")]
        public float DeathIdleBeforeEquipHelmetDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Measured from entering the fading state, independently of DeathExplodingDelay.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Delay before fading out.")]
        public float DeathFadeOutDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration of fade out to next area.")]
        public float DeathFadeOutDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Delay before exploding.")]
        public float DeathExplodingDelay
        {
            get;
            set;
        }

        /// <summary>
        /// The single big explosion sound plays once DeathExplodingDelay plus this duration has
        /// elapsed.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Duration of exploding.")]
        public float DeathExplodingDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Offset from InitialPosition where the tag team spawns; drawn green in the editor.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Offset of the tag team attack.")]
        public Vector3 TagTeamOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Offset from InitialPosition of the rescue cutscene's camera hint; drawn yellow in the
        /// editor.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [Description("Offset of the camera hint used for the intervention cutscenes.")]
        public Vector3 CameraHintOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Read once in Init; changing it afterwards does not affect the cover animation that is
        /// already initialised.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.FromEditorOnly)]
        [Category("Class")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [Description("Animation Set")]
        public string DoorCoverAnimationSet
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Preallocates what later states spawn. That is three mega explosions for the death
        /// sequence, one pool entry each for the tag team and the camera hint, and one KeeperAppear
        /// effect for the seal sparkles.
        /// </summary>
        public override void Init()
        {
            base.Init();

            MegaBigExplosionFX.AllocateInstances(3);
            GameObjectPoolManager.Singleton.AddPool("Enemy\\Boss\\BossGwarlockTagTeam", 1);
            GameObjectPoolManager.Singleton.AddPool("InGameCutscene\\CameraHint", 1);

            GameFX.AllocateFX(GameFX.Types.KeeperAppear, 1);
            // The path is copied before the animation's Init, so DoorCoverAnimationSet must
            // already hold its editor value at this point.
            doorCoverAnim.AnimationSetPath = DoorCoverAnimationSet;
            doorCoverAnim.Init();
        }

        /// <summary>
        /// Registers the main states after the base ones and the death states on deathFSM, each in
        /// the same order as its enum.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIntroStart));
            fsm.AddState(new FSM.State(StateIntroSealExit));
            fsm.AddState(new FSM.State(StateIntroLaugh));
            fsm.AddState(new FSM.State(StateSummonWave));
            fsm.AddState(new FSM.State(StateDefeatedWaveAngry));
            fsm.AddState(new FSM.State(StateDefeatedWaveRunToOtherSide));
            fsm.AddState(new FSM.State(StateDefeatedWaveTurnAround));
            fsm.AddState(new FSM.State(StateRescuedKeeperFurious));

            deathFSM.AddState(new FSM.State(DeathStateNotDeadYet));
            deathFSM.AddState(new FSM.State(DeathStateStarted));
            deathFSM.AddState(new FSM.State(DeathStateRunToHelmet));
            deathFSM.AddState(new FSM.State(DeathStateEquipHelmet));
            deathFSM.AddState(new FSM.State(DeathStateFadingOut));
            deathFSM.AddState(new FSM.State(DeathStateFinished));
        }

        #region Body & Collisions

        /// <summary>
        /// Gives the body no collision type of its own, but keeps it colliding with normal objects
        /// and enemy tiles; any zone damage is stopped right after the body is created.
        /// </summary>
        public override void CreateBody()
        {
            base.CreateBody();

            StopZoneDamage();

            if (BodyComponent != null)
            {
                BodyComponent.CollisionType = CollisionMask.None;
                BodyComponent.CollideWith = CollisionMask.Normal;
                BodyComponent.CollideWithTiles = PlayfieldMask.Enemy;
            }
        }

        /// <summary>
        /// Left empty so zone damage is never started through this override.
        /// </summary>
        protected override void StartZoneDamage()
        {
        }

        #endregion

        /// <summary>
        /// Restarts the whole encounter. It registers the boss as the room's lockdown handler,
        /// freezes the body, finds the keeper machine and exit door in the scene, clears the fight
        /// state and puts both state machines at their first state.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // A requested scene reset starts with a 0.3 s fade in.
            if (Scene2d.Active.ShouldReset)
            {
                ContextManager.Singleton.RequestFadeIn(0.3f);
            }

            if (Scene2d.Active.UserdataContext is Room)
            {
                ((Room)Scene2d.Active.UserdataContext).ScriptedLockdownHandler = this;
            }

            Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
            // The body is disabled and all displacement is zeroed, so the boss moves only when the
            // run states set Position directly.
            BodyComponent.Enabled = false;
            BodyComponent.Displacement.Enabled = false;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

            List<GameObjectLayer.GameObjectData> objectList = Scene2d.Active.GameObject2dList;

            // The loop stops at the first keeper machine, so exitDoor ends up as the last
            // non-pooled Door listed before that machine.
            foreach(var go in objectList)
            {
                GameObject2d g = go.gameObject;

                if (g is BossGwarlockKeeperMachine)
                {
                    keeperMachine = (BossGwarlockKeeperMachine)g;
                    break;
                }
                else
                {
                    if (!go.poolObject)
                    {
                        if (g is Door)
                        {
                            exitDoor = (Door)g;
                        }
                    }
                }
            }

            // Clearing these values makes a reset replay the intro and wave pacing from the start.
            isReadyForBattle = false;
            summonIdleTimer = 0.0f;
            lastWaveIndex = 0;
            waveAliveTimer = 0.0f;
            bodyInBackground = false;
            tagTeam = null;

            doorCoverAnim.Reset();
            doorCoverAnim.Visible = false;

            // The main machine restarts at the intro and the death machine waits in NotDeadYet.
            fsm.SetState((byte)BossGwarlockSpectatorStates.IntroStart);
            deathFSM.SetState((byte)DeathStates.NotDeadYet);
        }

        #region Damage & Collision Detection

        /// <summary>
        /// The attack and vulnerability boxes are empty and their masks are None, which fits the
        /// boss taking and dealing no hits.
        /// </summary>
        public override Rectangle GetAttackBox()
        {
            return Rectangle.Empty;
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.None;
        }

        public override Rectangle GetVulnerabilityBox()
        {
            return Rectangle.Empty;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.None;
        }

        #endregion

        /// <summary>
        /// Returns true, so the boss persists across group switches.
        /// </summary>
        public override bool ShouldPersistGroupSwitch()
        {
            return true;
        }

        public override void Freeze(float duration, bool friendly)
        {
            //Boss is always unfreezable
            return;
        }

        /// <summary>
        /// Draws the normal sprite, then draws the same frame again tinted black with an alpha that
        /// scales with bodyTint, which darkens the boss. The door cover is drawn at the LevelBack
        /// priority plus the highest priority setting.
        /// </summary>
        public override void Render()
        {
            base.Render();

            if (bodyTint > 0.0f)
            {
                // Alpha is 0.7 * 255 * bodyTint truncated: at bodyTint 0.5 it is (int)89.25 = 89.
                Animator.Render(Animator.Position2D, GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Animator.HorizontalFlipped, Animator.VerticalFlipped, new Color((int)BACKGROUND_TINT_COLOR.R, (int)BACKGROUND_TINT_COLOR.G, (int)BACKGROUND_TINT_COLOR.B, (int)(BACKGROUND_TINT_FULL_OPACITY * 255.0f * bodyTint)));
            }

            doorCoverAnim.Render(GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.LevelBack) + PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Highest));
        }

        /// <summary>
        /// While the boss is selected in the editor, marks its position, alternative spot, tag team
        /// spot, camera hint spot and, once Reset has found a keeper machine, the machine's helmet
        /// spot.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();

            if (Selected)
            {
                Renderer.Singleton.DrawRectangle(new Rectangle(-1, -1, 2, 2).OffsetExt(this.Position), Color.Red);
                Renderer.Singleton.DrawRectangle(new Rectangle(-1, -1, 2, 2).OffsetExt(this.Position + AlternativeOffset), Color.Red);
                Renderer.Singleton.DrawRectangle(new Rectangle(-1, -1, 2, 2).OffsetExt(this.Position + TagTeamOffset), Color.LimeGreen);
                Renderer.Singleton.DrawRectangle(new Rectangle(-1, -1, 2, 2).OffsetExt(this.Position + CameraHintOffset), Color.Yellow);

                if (keeperMachine != null)
                {
                    Renderer.Singleton.DrawRectangle(new Rectangle(-1, -1, 2, 2).OffsetExt(keeperMachine.Position + keeperMachine.HelmetOffset), Color.Red);
                }
            }
        }

        /// <summary>
        /// Polled every frame from StateIdle. While CanAdvanceWave is set, it waits for the room's
        /// wave index to change, then recomputes HP and clears the flag. Otherwise it waits for the
        /// current wave to be cleared at least 0.1 s after it started, then kills the boss after
        /// the last wave or picks the reaction state.
        /// </summary>
        private void UpdateWaveCheck(float deltaTime)
        {
            Room room = Scene2d.Active.UserdataContext as Room;
            waveAliveTimer += deltaTime;

            if (room != null)
            {
                if (room.CanAdvanceWave)
                {
                    if (lastWaveIndex != room.CurrentWaveIndex)
                    {
                        // HP loses one share of MaxHP for each wave before the current one. With
                        // MaxHP 80 and 8 waves, reaching index 3 gives 80 - 10 * 2 = 60. Indexes 0
                        // and 1 both keep full HP.
                        HP = MaxHP - (MaxHP / room.WaveOrder.Count * Math.Max(room.CurrentWaveIndex - 1, 0));
                        lastWaveIndex = room.CurrentWaveIndex;
                        // Clearing the flag means the next wave can only start after SummonWave
                        // sets it again at the end of its snap.
                        room.CanAdvanceWave = false;
                        waveAliveTimer = 0.0f;
                    }
                }
                else
                {
                    if (room.IsCurrentWaveCleared)
                    {
                        // Keeps a wave from being treated as cleared within its first 0.1 s.
                        if (waveAliveTimer >= 0.1f)
                        {
                            // An index at or past the wave count means the last wave has been
                            // cleared, so HP goes to 0 and the boss is killed.
                            if (room.CurrentWaveIndex >= room.WaveOrder.Count)
                            {
                                HP = 0;
                                Kill();
                            }
                            else
                            {
                                // Indexes 4, 8, 12 and so on lead to the keeper rescue scene. The
                                // kill-all cheat skips that scene by rescuing keeper index / 4 - 1
                                // at once (0 for index 4, 1 for index 8), hiding it and letting
                                // the next wave start.
                                if (room.CurrentWaveIndex > 0 && room.CurrentWaveIndex % 4 == 0)
                                {
                                    if (CheatManager.Singleton.IsActive((int)GameCheats.EnemyKillAll))
                                    {
                                        keeperMachine.RescueKeeper((room.CurrentWaveIndex / 4) - 1, 0.1f);
                                        keeperMachine.HideRescuedKeeper();
                                        room.CanAdvanceWave = true;
                                        fsm.ChangeState((byte)States.Idle);
                                    }
                                    else
                                    {
                                        fsm.ChangeState((byte)BossGwarlockSpectatorStates.RescuedKeeperFurious);
                                    }
                                }
                                else
                                {
                                    // Every other cleared wave plays the angry reaction, or with
                                    // the kill-all cheat the next wave is allowed straight away.
                                    if (CheatManager.Singleton.IsActive((int)GameCheats.EnemyKillAll))
                                    {
                                        room.CanAdvanceWave = true;
                                        fsm.ChangeState((byte)States.Idle);
                                    }
                                    else
                                    {
                                        fsm.ChangeState((byte)BossGwarlockSpectatorStates.DefeatedWaveAngry);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves bodyTint toward 1 or toward 0 at 1.5 per second depending on bodyInBackground,
        /// clamps it to [0, 1], and advances the door cover animation whatever the current state.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (bodyInBackground)
            {
                bodyTint += deltaTime * BACKGROUND_TINT_FADE_IN_SPEED;
            }
            else
            {
                bodyTint -= deltaTime * BACKGROUND_TINT_FADE_OUT_SPEED;
            }

            bodyTint = ParisMath.Clamp(bodyTint, 0.0f, 1.0f);

            doorCoverAnim.Tick(deltaTime);
        }

        /// <summary>
        /// The waiting state between waves: it shows the idle animation and polls UpdateWaveCheck,
        /// which moves on once the room signals progress.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.In:
                    Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                    break;
                case FSM.StateStep.Execute:
                    UpdateWaveCheck(deltaTime);
                    break;
            }
        }

        /// <summary>
        /// Holds until at least one player exists. It then sends the intro cutscene messages once
        /// and counts IntroIdleDuration (2.1 s by default) before sealing the exit.
        /// </summary>
        private void StateIntroStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        primaryTimer = 0.0f;
                        secondaryTimer = 0.0f;
                        introSentMessage = false;

                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                        bodyInBackground = false;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        if (((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0)
                        {
                            if (!introSentMessage)
                            {
                                // The cutscene and the camera override both last 30 s. The players
                                // face right and jump to 48 units right of the exit door, along a
                                // curve whose control point is 300 units from the door on Y,
                                // landing after 1 s.
                                SendMessageAll((int)MessageType.CutsceneStart, new CutsceneStartMessageInfo(30.0f));
                                SendMessageAll((int)MessageType.CutscenePlayerSetFacingRight, new CutscenePlayerSetFacingRightMessageInfo(true));
                                SendMessageAll((int)MessageType.CutscenePlayerJumpRequested,
                                    new CutscenePlayerJumpRequestedMessageInfo()
                                    {
                                        Target = exitDoor.Position + new Vector3(48, 0, 0),
                                        ControlPoint = exitDoor.Position + new Vector3(0, 300.0f, 0),
                                        JumpDuration = 1.0f,
                                        LandingSound = SndID.GoblinWormGoblin_BodyImpact
                                    });

                                // The camera follows a pooled hint placed at CAMERA_HINT_INTRO
                                // from the start position.
                                GameObject2d cameraHint = GameObjectPoolManager.Singleton.SpawnObject("InGameCutscene\\CameraHint", InitialPosition + CAMERA_HINT_INTRO, true, true);
                                SendMessageAll((int)MessageType.CutsceneCameraOverrideTarget,
                                    new CutsceneCameraOverrideTargetMessageInfo()
                                    {
                                        Target = cameraHint,
                                        CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
                                        OverrideDuration = 30.0f
                                    });

                                // Repeats the handler registration from Reset at the moment the
                                // cutscene starts.
                                if (Scene2d.Active.UserdataContext is Room)
                                {
                                    ((Room)Scene2d.Active.UserdataContext).ScriptedLockdownHandler = this;
                                }

                                introSentMessage = true;
                            }
                        }

                        // The idle countdown only runs after the messages are sent, so time spent
                        // waiting for players does not count.
                        if (introSentMessage)
                        {
                            primaryTimer += deltaTime;
                            if (primaryTimer >= IntroIdleDuration)
                            {
                                fsm.ChangeState((byte)BossGwarlockSpectatorStates.IntroSealExit);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Snaps to seal the arena. Sparkles and a white flash mark the doors, the exit door is
        /// swapped for its cover after IntroSealExitCoverDoorDelay, and every door is deactivated
        /// before the laugh.
        /// </summary>
        private void StateIntroSealExit(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockSnaps;
                        AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01FingerSnap, -1);
                        
                        primaryTimer = 0.0f;
                        secondaryTimer = 0.0f;
                        exitSparkles = false;
                        exitSealed = false;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        // The snap plays once and then switches to idle. The sealing steps and
                        // primaryTimer only run while the idle animation is shown, so
                        // IntroSealExitIdleDuration counts from the end of the snap.
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockSnaps && Animator.Finished)
                        {
                            Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                        }

                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockIdle)
                        {
                            if (!exitSparkles)
                            {
                                // On the first idle frame this spawns sparkles at the exit door
                                // with a priority override of 0, plays the appear sound, and
                                // flashes every door white for the cover delay.
                                GameFX sparkles = GameFX.Spawn(GameFX.Types.KeeperAppear, exitDoor.Position);
                                sparkles.SetPriorityOverride(0.0f);
                                AudioManager.Singleton.PlaySound((int)SndID.Gwarlockappears, -1);

                                exitSparkles = true;

                                foreach (GameObjectLayer.GameObjectData go in Scene2d.Active.GameObject2dList)
                                {
                                    GameObject2d g = go.gameObject;
                                    if (g is Door)
                                    {
                                        ((Door)g).FlashWhite(true, IntroSealExitCoverDoorDelay);
                                    }
                                }
                            }
                            else
                            {
                                secondaryTimer += deltaTime;
                                // After the cover delay (0.35 s by default), the exit door's tiles
                                // are updated and the cover animation is placed 8 units right of
                                // the door. Every Door, the exit included, is then deactivated,
                                // once.
                                if (secondaryTimer >= IntroSealExitCoverDoorDelay && !exitSealed)
                                {
                                    foreach (GameObjectLayer.GameObjectData go in Scene2d.Active.GameObject2dList)
                                    {
                                        GameObject2d g = go.gameObject;
                                        if (g is Door)
                                        {
                                            if (g == exitDoor)
                                            {
                                                ((Door)g).UpdateTiles(true);
                                                doorCoverAnim.Visible = true;
                                                doorCoverAnim.SetPosition(exitDoor.Position + new Vector3(8.0f, 0.0f, 0.0f));
                                            }
                                            g.Active = false;
                                        }
                                    }
                                    exitSealed = true;
                                }
                            }

                            primaryTimer += deltaTime;
                            // Both conditions are needed; with the defaults, the 0.7 s idle
                            // outlasts the 0.35 s cover delay.
                            if (primaryTimer >= IntroSealExitIdleDuration && exitSealed)
                            {
                                fsm.ChangeState((byte)BossGwarlockSpectatorStates.IntroLaugh);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Plays the laugh while the battle is declared ready, then tints the boss into the
        /// background, ends the cutscene and moves to the first summon.
        /// </summary>
        private void StateIntroLaugh(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockPrepostlaugh;
                        AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Laugh, -1);

                        primaryTimer = 0.0f;
                        secondaryTimer = 0.0f;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        primaryTimer += deltaTime;
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockPrepostlaugh)
                        {
                            secondaryTimer += deltaTime;
                            // The lead-in animation is shown for 0.06 s before the looping laugh.
                            if (secondaryTimer >= 0.06f)
                            {
                                Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockLaugh;
                            }
                        }

                        // With the default durations of 1.68 s and 3.5 s, the boss is ready for
                        // battle at 1.68 s and tinted into the background from 2.68 s. At 5.18 s
                        // the cutscene ends and SummonWave starts with a 2.1 s countdown. The tint
                        // stays on after the intro until death or Reset.
                        if (primaryTimer >= IntroLaughBeforeWarningDuration && !isReadyForBattle)
                        {
                            isReadyForBattle = true;
                        }
                        else if (primaryTimer >= (IntroLaughBeforeWarningDuration + IntroWarningFinishDuration - 2.5f) && primaryTimer < (IntroLaughBeforeWarningDuration + IntroWarningFinishDuration))
                        {
                            bodyInBackground = true;
                        }
                        else if (primaryTimer >= (IntroLaughBeforeWarningDuration + IntroWarningFinishDuration))
                        {
                            SendMessageAll((int)MessageType.StopCutsceneSpeech, null);
                            SendMessageAll((int)MessageType.CutsceneStop, null);
                            SendMessageAll((int)MessageType.CutsceneSlowmoRestore, null);

                            summonIdleTimer = IntroIdleDuration;

                            fsm.ChangeState((byte)BossGwarlockSpectatorStates.SummonWave);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Waits out summonIdleTimer, snaps once, and when the snap ends allows the room to start
        /// its next wave and drops to Idle.
        /// </summary>
        private void StateSummonWave(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        // Coming from the laugh, the lead-in animation shows for 0.06 s before
                        // idle. With a countdown pending, the boss idles. Otherwise the current
                        // animation, such as angry, is left until the snap replaces it.
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockLaugh)
                        {
                            Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockPrepostlaugh;
                        }
                        else if(summonIdleTimer > 0.0f)
                        {
                            Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                        }

                        secondaryTimer = 0.0f;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockPrepostlaugh)
                        {
                            secondaryTimer += deltaTime;
                            if (secondaryTimer >= 0.06f)
                            {
                              Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                            }
                        }

                        summonIdleTimer -= deltaTime;
                        // The snap and its sound start once, when the countdown is over or the
                        // kill-all cheat is on; later frames leave the snap running.
                        if (CheatManager.Singleton.IsActive((int)GameCheats.EnemyKillAll) || (summonIdleTimer <= 0.0f))
                        {
                            if (Animator.CurrentAnimation != (int)Sp_boss_gwarlockAnimList.GwarlockSnaps)
                            {
                                Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockSnaps;
                                AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01FingerSnap, -1);
                            }
                        }

                        // When the snap finishes, the room may start the next wave, and Idle's
                        // UpdateWaveCheck picks up the index change.
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockSnaps && Animator.Finished)
                        {
                            Room room = (Scene2d.Active.UserdataContext as Room);
                            room.CanAdvanceWave = true;
                            fsm.ChangeState((byte)States.Idle);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Waits 0.5 s, then removes the cleared wave's share of HP and plays the angry animation
        /// and sound. After AngryLoopDuration it returns to SummonWave.
        /// </summary>
        private void StateDefeatedWaveAngry(FSM.StateStep stateStep, float deltaTime)
        {
            Room room = Scene2d.Active.UserdataContext as Room;

            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        primaryTimer = 0.0f;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        primaryTimer += deltaTime;

                        if (Animator.CurrentAnimation != (int)Sp_boss_gwarlockAnimList.GwarlockAngry)
                        {
                            if (primaryTimer >= 0.5f)
                            {
                                // Uses the current index rather than index - 1, so the cleared
                                // wave's share is removed now. With MaxHP 80 and 8 waves, clearing
                                // index 3 gives 80 - 10 * 3 = 50, the same value the next wave's
                                // start computes.
                                HP = MaxHP - (MaxHP / room.WaveOrder.Count * Math.Max(room.CurrentWaveIndex, 0));
                                Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockAngry;
                                AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Angry, -1);
                                primaryTimer = 0.0f;
                            }
                        }
                        else
                        {
                            if (primaryTimer >= AngryLoopDuration)
                            {
                                fsm.ChangeState((byte)BossGwarlockSpectatorStates.SummonWave);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves the boss in a straight line between InitialPosition and InitialPosition +
        /// AlternativeOffset over RunAcrossDuration. The direction depends on whether it starts at
        /// InitialPosition.
        /// </summary>
        private void StateDefeatedWaveRunToOtherSide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockRunning;
                        runTimer = 0.0f;
                        runDirection = Position != InitialPosition;
                        AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Run, -1);
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        runTimer += deltaTime;

                        Vector3 from = runDirection ? InitialPosition + AlternativeOffset : InitialPosition;
                        Vector3 to = runDirection ? InitialPosition : InitialPosition + AlternativeOffset;

                        // With RunAcrossDuration 1.5, after 0.75 s the value is 0.5 and the boss
                        // is halfway; the clamp keeps a long frame from overshooting the target.
                        float value = (float)ParisMath.Clamp(runTimer / RunAcrossDuration, 0.0f, 1.0f);

                        Position = ((1.0f - value) * from) + (value * to);

                        // The run sound is replayed each time the running animation loops back to
                        // frame 0.
                        if (Animator.HasJustChangedFrame)
                        {
                            if (Animator.CurrentFrameID == 0)
                            {
                                AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Run, -1);
                            }
                        }

                        if (value >= 1.0f)
                        {
                            // Sets the target exactly, so the next run's Position !=
                            // InitialPosition test sees the right side.
                            Position = to;

                            fsm.ChangeState((byte)BossGwarlockSpectatorStates.DefeatedWaveTurnAround);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Plays the break turn and stops the run loop. When the animation finishes, it mirrors the
        /// sprite to face back across the arena before the next summon.
        /// </summary>
        private void StateDefeatedWaveTurnAround(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockBreakturn;
                        AudioManager.Singleton.StopSound((int)SndID.GWARLOCKphase01Run);
                        AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01RunBreak, -1);
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        if (Animator.Finished)
                        {
                            Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                            fsm.ChangeState((byte)BossGwarlockSpectatorStates.SummonWave);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeper rescue scene. At 0.3 s comes the angry reaction and HP drop, at 1.3 s slow motion
        /// stops, and at 2.3 s the camera moves to a hint and the tag team spawns. Once the rescue
        /// and the tag team are over, the camera returns to the players and the boss runs to its
        /// other watch spot.
        /// </summary>
        private void StateRescuedKeeperFurious(FSM.StateStep stateStep, float deltaTime)
        {
            Room room = Scene2d.Active.UserdataContext as Room;

            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        primaryTimer = 0.0f;
                        secondaryTimer = 0.0f;
                        introSentMessage = false;
                        finishedAngryWave = false;
                        playedAngryAnim = false;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        if (!introSentMessage)
                        {
                            // Comparing with prevTimer makes each timed event fire only on the
                            // frame where primaryTimer crosses its threshold.
                            float prevTimer = primaryTimer;
                            primaryTimer += deltaTime;

                            // At 0.3 s this plays the angry animation and HP drop, computed as in
                            // DefeatedWaveAngry.
                            if (Animator.CurrentAnimation != (int)Sp_boss_gwarlockAnimList.GwarlockAngry && primaryTimer >= 0.3f && !playedAngryAnim)
                            {
                                HP = MaxHP - (MaxHP / room.WaveOrder.Count * Math.Max(room.CurrentWaveIndex, 0));
                                Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockAngry;
                                AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Angry, -1);
                                playedAngryAnim = true;
                            }
                            else if (primaryTimer >= 1.3f && prevTimer < 1.3f)
                            {
                                SendMessageAll((int)MessageType.StopSlowmo, null);
                                SendMessageAll((int)MessageType.CutsceneSlowmoDisable, new SlowmoDisableMessageInfo() { Duration = 60.0f });
                            }
                            else if (primaryTimer >= 2.3f && prevTimer < 2.3f)
                            {
                                cameraHint = GameObjectPoolManager.Singleton.SpawnObject("InGameCutscene\\CameraHint", InitialPosition + CameraHintOffset, true, true);

                                SendMessageAll((int)MessageType.CutsceneCameraOverrideTarget,
                                    new CutsceneCameraOverrideTargetMessageInfo()
                                    {
                                        CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
                                        Target = cameraHint,
                                        OverrideDuration = 60.0f
                                    });

                                SendMessageAll((int)MessageType.CutsceneCameraSetMovementSettings,
                                    new CutsceneCameraSetMovementSettingsMessageInfo()
                                    {
                                        MinSpeed = 60.0f,
                                        MaxSpeed = 60.0f,
                                        Accel = 120.0f
                                    });

                                Scene2d scene = Scene2d.Active;
                                for (int i = 0; i < scene.GameObject2dList.Count; ++i)
                                {
                                    GameObject2d go = scene.GameObject2dList[i].gameObject;
                                    if (go is IDeflectable && !((IDeflectable)go).IsFriendly)
                                    {
                                        ((IDeflectable)go).Kill();
                                    }
                                }

                                // Tag team type is index / 4 - 1, floored at 0: index 4 gives type
                                // 0 and index 8 gives type 1.
                                int tagTeamType = Math.Max((room.CurrentWaveIndex / 4) - 1, 0);
                                tagTeam = BossGwarlockTagTeam.Spawn(InitialPosition + TagTeamOffset, (BossGwarlockTagTeam.TagTeamTypes)tagTeamType, keeperMachine);
                                primaryTimer = 0.0f;

                                introSentMessage = true;
                            }
                        }

                        // Angry loops for AngryLoopDuration and then switches to idle. While the
                        // keeper machine is rescuing, the idle boss turns furious with growl and
                        // stomp sounds after 0.25 s of rescue.
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockAngry)
                        {
                            secondaryTimer += deltaTime;
                            if (secondaryTimer >= AngryLoopDuration)
                            {
                                secondaryTimer = 0.0f;
                                Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                            }
                        }
                        else
                        {
                            if (keeperMachine.IsRescuingKeeper)
                            {
                                secondaryTimer += deltaTime;
                                if (secondaryTimer >= 0.25f && Animator.CurrentAnimation != (int)Sp_boss_gwarlockAnimList.GwarlockFurious)
                                {
                                    Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockFurious;
                                    AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01StompGrowl, -1);
                                    AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Stomp, -1);
                                }
                            }
                        }

                        // Repeats the stomp sound each time the furious animation loops to frame
                        // 0.
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockFurious)
                        {
                            if(Animator.HasJustChangedFrame)
                            {
                                if(Animator.CurrentFrameID == 0)
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Stomp, -1);
                                }
                            }
                        }

                        // Runs once, after the setup, when the keeper is no longer being rescued
                        // and the tag team is inactive. The camera slows, each player's camera
                        // returns to that player for 2 s with the standard dead zone, slow motion
                        // is restored and the hint is deactivated.
                        if (introSentMessage)
                        {
                            if (!keeperMachine.IsRescuingKeeper)
                            {
                                if (tagTeam != null)
                                {
                                    if (!tagTeam.Active)
                                    {
                                        if (!finishedAngryWave)
                                        {
                                            SendMessageAll((int)MessageType.CutsceneCameraSetMovementSettings,
                                                new CutsceneCameraSetMovementSettingsMessageInfo()
                                                {
                                                    MinSpeed = 30.0f,
                                                    MaxSpeed = 30.0f,
                                                    Accel = 60.0f
                                                });

                                            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                                            for (int i = 0; i < spawner.Players.Count; ++i)
                                            {
                                                Player p = spawner.Players[i];

                                                SendMessage(p, (int)MessageType.CutsceneCameraOverrideTarget,
                                                 new CutsceneCameraOverrideTargetMessageInfo()
                                                 {
                                                     CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
                                                     Target = p,
                                                     OverrideDuration = 2.0f,
                                                     DeadZone = GameCamera2d.CAMERA_DEAD_ZONE
                                                 });
                                            }

                                            SendMessageAll((int)MessageType.CutsceneSlowmoRestore, null);
                                            cameraHint.Active = false;

                                            finishedAngryWave = true;
                                        }
                                    }
                                }
                            }
                        }

                        // Waits until primaryTimer, restarted at the 2.3 s setup and frozen until
                        // now, reaches BACKGROUND_TINT_FULL_OPACITY (0.7). It then stops the
                        // stomps and starts the run across with a fresh summon countdown.
                        if (finishedAngryWave)
                        {
                            primaryTimer += deltaTime;
                            if (primaryTimer >= BACKGROUND_TINT_FULL_OPACITY)
                            {
                                AudioManager.Singleton.StopSound((int)SndID.GWARLOCKphase01Stomp);

                                summonIdleTimer = IntroIdleDuration;
                                fsm.ChangeState((byte)BossGwarlockSpectatorStates.DefeatedWaveRunToOtherSide);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// On entry, clears the arena of other threats, starts the death FSM and opens a death
        /// cutscene on the camera hint. Each later frame only ticks the death FSM.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        Scene2d scene = Scene2d.Active;
                        for (int i = 0; i < scene.GameObject2dList.Count; ++i)
                        {
                            GameObject2d go = scene.GameObject2dList[i].gameObject;
                            if (go is Enemy)
                            {
                                Enemy enemy = (Enemy)go;
                                // Kills only other enemies that are active, not already dead or
                                // dying, and processed by the scene; hostile deflectables are
                                // destroyed and pickups deactivated.
                                if (enemy.Active && !enemy.IsDead && !enemy.IsDying && enemy != this && Scene2d.Active.ShouldProcessGameObject(go))
                                {
                                    enemy.Kill();
                                }
                            }
                            else if (go is IDeflectable && !((IDeflectable)go).IsFriendly)
                            {
                                ((IDeflectable)go).Kill();
                            }
                            else if (go is Pickup)
                            {
                                go.Active = false;
                            }
                        }

                        // Clearing bodyInBackground fades the dark tint out for the death
                        // sequence.
                        bodyInBackground = false;
                        deathFSM.ChangeState((byte)DeathStates.Started);

                        explodeSoundTimer = 0.0f;

                        // The death camera reuses the intro hint offset, with a 30 s cutscene and
                        // faster camera movement (100 units per second, acceleration 300).
                        cameraHint = GameObjectPoolManager.Singleton.SpawnObject("InGameCutscene\\CameraHint", InitialPosition + CAMERA_HINT_INTRO, true, true);

                        SendMessageAll((int)MessageType.CutsceneStart, new CutsceneStartMessageInfo(30.0f));
                        SendMessageAll((int)MessageType.CutsceneCameraOverrideTarget,
                            new CutsceneCameraOverrideTargetMessageInfo()
                            {
                                CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
                                Target = cameraHint,
                                OverrideDuration = 30.0f
                            });

                        SendMessageAll((int)MessageType.CutsceneCameraSetMovementSettings, new CutsceneCameraSetMovementSettingsMessageInfo() { MinSpeed = 100.0f, MaxSpeed = 100.0f, Accel = 300.0f });
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        // The death sub-states advance only here.
                        deathFSM.Tick(deltaTime);
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing while the boss is alive.
        /// </summary>
        private void DeathStateNotDeadYet(FSM.StateStep stateStep, float deltaTime)
        {
        }

        /// <summary>
        /// Stomps furiously for DeathFuriousLoopDuration, switches to idle, and starts the run
        /// DeathIdleBeforeRunningDuration later: 3.96 s and 4.66 s with the defaults.
        /// </summary>
        private void DeathStateStarted(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        primaryTimer = 0.0f;
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockFurious;
                        AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01StompGrowl, -1);
                        AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Stomp, -1);
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockFurious)
                        {
                            if (Animator.HasJustChangedFrame)
                            {
                                if (Animator.CurrentFrameID == 0)
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Stomp, -1);
                                }
                            }
                        }

                        primaryTimer += deltaTime;
                        if (primaryTimer >= DeathFuriousLoopDuration)
                        {
                            AudioManager.Singleton.StopSound((int)SndID.GWARLOCKphase01Stomp);
                            Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                        }

                        if (primaryTimer >= DeathFuriousLoopDuration + DeathIdleBeforeRunningDuration)
                        {
                            deathFSM.ChangeState((byte)DeathStates.RunToHelmet);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs over DeathRunToHelmetDuration from the current watch spot to the helmet's X, at the
        /// initial Y and zero Z.
        /// </summary>
        private void DeathStateRunToHelmet(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockRunning;
                        AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Run, -1);
                        runTimer = 0.0f;
                        runDirection = Position != InitialPosition;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        // The run sound is restarted at a loop start only when it is no longer
                        // playing.
                        if (!AudioManager.Singleton.IsSoundPlaying((int)SndID.GWARLOCKphase01Run))
                        {
                            if (Animator.HasJustChangedFrame)
                            {
                                if (Animator.CurrentFrameID == 0)
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01Run, -1);
                                }
                            }
                        }

                        runTimer += deltaTime;

                        Vector3 from = runDirection ? InitialPosition + AlternativeOffset : InitialPosition;
                        // Only the X of the machine's position plus HelmetOffset is used, so the
                        // boss stays on its own ground line.
                        Vector3 to = new Vector3(keeperMachine.Position.X + keeperMachine.HelmetOffset.X, InitialPosition.Y, 0.0f);

                        float value = (float)ParisMath.Clamp(runTimer / DeathRunToHelmetDuration, 0.0f, 1.0f);

                        Position = ((1.0f - value) * from) + (value * to);

                        // Sets the exact target before the helmet state begins.
                        if (value >= 1.0f)
                        {
                            Position = to;
                            deathFSM.ChangeState((byte)DeathStates.EquipHelmet);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops the run sound and idles for DeathIdleBeforeEquipHelmetDuration. It then hides the
        /// machine's helmet and plays the boss's helmet-on animation; the break leaves the switch,
        /// so the finished check waits for a later frame.
        /// </summary>
        private void DeathStateEquipHelmet(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        AudioManager.Singleton.StopSound((int)SndID.GWARLOCKphase01Run);
                        primaryTimer = 0.0f;
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        primaryTimer += deltaTime;

                        if (primaryTimer >= DeathIdleBeforeEquipHelmetDuration)
                        {
                            if (Animator.CurrentAnimation != (int)Sp_boss_gwarlockAnimList.GwarlockHelmeton)
                            {
                                keeperMachine.HideHelmet();

                                Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockHelmeton;
                                AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01GrabHelmet, -1);
                                break;
                            }
                        }

                        // Once the helmet-on animation finishes, the fading state begins.
                        if (Animator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockHelmeton && Animator.Finished)
                        {
                            deathFSM.ChangeState((byte)DeathStates.FadingOut);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Plays electrocution and fades the music over 1.5 s. It schedules explosions on the
        /// keeper machine and a white fade-out, and finishes the death once the fade completes.
        /// </summary>
        private void DeathStateFadingOut(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.In:
                    {
                        primaryTimer = 0.0f;
                        Animator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockElectrocution;
                        GameInfo.Singleton.StopMusic(1.5f);
                    }
                    break;
                case FSM.StateStep.Execute:
                    {
                        float prevTimer = primaryTimer;

                        primaryTimer += deltaTime;

                        // With the defaults, explosions start at 0.3 s and run 3.3 s, and the
                        // white fade-out starts at 2.2 s and lasts 2.0 s. The big explosion sound
                        // plays at 3.6 s.
                        if (primaryTimer >= DeathFadeOutDelay && prevTimer < DeathFadeOutDelay)
                        {
                            ContextManager.Singleton.RequestFadeOut(DeathFadeOutDuration, Color.White);
                        }

                        if (primaryTimer >= DeathExplodingDelay && prevTimer < DeathExplodingDelay)
                        {
                            // Explosions cover the keeper machine's current frame rectangle
                            // inflated by 20 on each side, which is 40 wider and taller overall.
                            Rectangle r = keeperMachine.Animator.GetCurrentFrameRect(true);
                            r.Inflate(20, 20);

                            MegaBigExplosionFX.SpawnWithTimer(r, DeathExplodingDuration, BigExplosionFX.Patterns.BigWardroidBullet);
                        }

                        if (!explodeBigSoundPlayed)
                        {
                            if(primaryTimer >= (DeathExplodingDelay + DeathExplodingDuration))
                            {
                                AudioManager.Singleton.PlaySound((int)SndID.EnemyShipExplosion, -1);
                                explodeBigSoundPlayed = true;
                            }
                        }

                        if (primaryTimer >= DeathExplodingDelay)
                        {
                            explodeSoundTimer -= deltaTime;
                            // Small explosion sounds repeat every 0.12 s plus a random share of up
                            // to 0.04 s, until the big sound has played.
                            if (explodeSoundTimer < 0.0f && !explodeBigSoundPlayed)
                            {
                                // Picks a random sound id between the first and the third big
                                // energy explosion ids.
                                AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.EnergyExplosionBig, (int)SndID.EnergyExplosionBig03), -1);
                                explodeSoundTimer = 0.12f + (((float)ParisMath.GetRandom()) * 0.04f);
                            }
                        }
                    }

                    // When the context manager reports FadedIn, the single-player context is asked
                    // for the final room switch with 3.0 s, and the death FSM finishes, which
                    // makes IsDead true. Any other context instead flags the scene for reset.
                    if (ContextManager.Singleton.Fadestate == Engine.Graphics.FadeState.FadedIn)
                    {
                        SPGameContext game = ContextManager.Singleton.CurrentContext as SPGameContext;
                        if (game != null)
                        {
                            game.RequestFinalRoomSwitch(3.0f);
                            deathFSM.ChangeState((byte)DeathStates.Finished);
                        }
                        else
                        {
                            //This should not happen (really...)
                            Scene2d.Active.ShouldReset = true;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Terminal state; reaching it is what IsDead checks.
        /// </summary>
        private void DeathStateFinished(FSM.StateStep stateStep, float deltaTime)
        {
        }
        #endregion
    }
}
