/*
 * Runs a boss enemy through the states intro, idle, attack and death, all driven by the base
 * enemy's state machine and sharing one reusable stateDurationTimer that each phase resets. The
 * intro is a timed cutscene: it sets a forced tint on every level layer, darkens it to black,
 * fades the captain in, then restores the tint. Idle drifts the captain sideways on a cosine
 * vertical wave and turns it at horizontal walls. It switches to Attack at set intervals, which
 * spawns pooled floaters that are tracked in a capped list. Death shakes the captain in place,
 * spawns the siren and grants rewards once the siren is done.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Messaging;
using Paris.Engine.Scene;
using Paris.AnimationData;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Data;
using Paris.System.FSM;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Paris.Game.Actor
{
    internal class BossGhostCaptain : Enemy
    {
        /// <summary>
        /// Sub-phases of the intro cutscene, stepped in declaration order by StateIntro's Execute
        /// branch.
        /// </summary>
        enum CaptainIntroStates
        {
            SendCutsceneMessage,
            WaitBeforeFadeOut,
            FadeOut,
            FadedOut,
            FadeIn,
            FadedIn
        }

        /// <summary>
        /// These values are cast to byte for fsm.ChangeState. StateIntro and StateAttack are
        /// registered right after base.AddStates, in that order.
        /// </summary>
        enum GhostCaptainStates
        {
            Intro = 5,
            Attack = 6
        }

        private const string FLOATER_TEMPLATE = "Enemy\\Boss\\GhostCaptainFloater";
        /// <summary>
        /// Death shake repositions the captain at most once per 1/60 s, however short the frames
        /// are.
        /// </summary>
        private const float SHAKE_TIME = 1.0f / 60.0f;
        /// <summary>
        /// Cap on tracked floaters. The pool is sized SPAWNS_MAX + FloaterToSpawn (19 with
        /// defaults) because one attack adds its floaters before KillExcessSpawns trims the list
        /// back to 16.
        /// </summary>
        private const int SPAWNS_MAX = 16;

        /// <summary>
        /// Magnitude of the X max speed. Reset starts it negative, and wall hits in Idle flip its
        /// sign.
        /// </summary>
        [Description("Horizontal Speed")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        [Category("Class")]
        public float HorizontalSpeed { get; set; }

        /// <summary>
        /// Multiplies sineTimer inside Math.Cos, so it sets the wave's angular frequency. At 1.0,
        /// one full up-and-down cycle takes about 6.28 s.
        /// </summary>
        [Description("Vertical Speed, it's ratio to the current accumulated time.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        [Category("Class")]
        public float VerticalSpeed { get; set; }

        /// <summary>
        /// Scales the cosine into the Y max speed. With 55, Y swings between -55 and +55.
        /// </summary>
        [Description("Wave Amplitude (width)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        [Category("Class")]

        public float WaveAmplitude { get; set; }
        /// <summary>
        /// Accumulates only in Idle's Execute and is zeroed only by Reset, so the wave continues
        /// across attacks.
        /// </summary>
        private float sineTimer;

        /// <summary>
        /// Shared by the intro sub-phases, Idle's spawn countdown and death timing. Each Begin or
        /// sub-phase change zeroes it.
        /// </summary>
        private float stateDurationTimer;


        [Description("Time between spawn")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float TimeBetweenSpawn { get; set; }

        [Description("Number of floater to spawn")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public int FloaterToSpawn { get; set; }

        /// <summary>
        /// Offset from Position where floaters appear. InvertFacing mirrors it by facing, both here
        /// and in the editor marker.
        /// </summary>
        [Description("Where to spawn the floater")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public Vector3 FloaterSpawnOffset { get; set; }

        /// <summary>
        /// Seconds of shaking after death before the siren spawns and the captain hides.
        /// </summary>
        [Description("Death Duration before the siren appears")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float DeathDuration { get; set; }

        /// <summary>
        /// Time over which both the shake strength and the render alpha ramp from their start to
        /// their end values.
        /// </summary>
        [Description("Death Fade In Duration")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float DeathFadeInDuration { get; set; }

        [Description("Intro Wait before fade out Duration")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float IntroWaitBeforeFadeOut { get; set; }

        [Description("Intro Fade Out Duration")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float IntroFadeOutDuration { get; set; }

        [Description("Intro Faded Out Duration")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float IntroFadedOutDuration { get; set; }

        [Description("Intro Fade In Duration")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float IntroFadeInDuration { get; set; }

        /// <summary>
        /// Seconds held after the tint fade-in before switching to Idle. Readiness is flagged at 1
        /// s into this phase.
        /// </summary>
        [Description("Intro Fade In Duration")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public float IntroFadedInDuration { get; set; }

        /// <summary>
        /// MinShake and MaxShake bound the random per-axis death offset, lerped over
        /// DeathFadeInDuration.
        /// </summary>
        [Description("Min Shake")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public Vector3 MinShake { get; set; }

        [Description("Max Shake")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public Vector3 MaxShake { get; set; }

        /// <summary>
        /// Brightness factor in 0..1 fed to the layer tint updaters. 1 is full white and 0 is
        /// black.
        /// </summary>
        private float tintRatio;
        private float shakeTimer;
        private CaptainIntroStates introState;
        /// <summary>
        /// Death shake origin. Each shake offsets from it rather than from the current Position, so
        /// the captain jitters without drifting.
        /// </summary>
        private Vector3 startShakePosition;
        /// <summary>
        /// Set once the intro's final phase has run for a second, and exposed through
        /// IsReadyForBattle.
        /// </summary>
        private bool isReadyForBattle;
        public override bool IsBoss { get { return true; } }

        public override bool IsReadyForBattle { get { return isReadyForBattle; } }

        /// <summary>
        /// Set when death spawns the siren. Null means the siren has not spawned yet.
        /// </summary>
        private GhostSiren siren;


        /// <summary>
        /// Floaters this captain spawned, oldest first. KillExcessSpawns relies on that order.
        /// </summary>
        private List<Enemy> spawns = new List<Enemy>();


        public BossGhostCaptain ()
            : base()
        {
            HorizontalSpeed = 45.0f;
            VerticalSpeed = 1.0f;
            WaveAmplitude = 55.0f;

            TimeBetweenSpawn = 4.0f;
            FloaterToSpawn = 3;

            DeathDuration = 3.0f;
            DeathFadeInDuration = 2.5f;

            IntroWaitBeforeFadeOut = 2.0f;
            IntroFadeOutDuration = 0.3f;
            IntroFadedOutDuration = 0.8f;
            IntroFadeInDuration = 0.3f;
            IntroFadedInDuration = 4f;

            MinShake = new Vector3(1f, 1f, 0);
            MaxShake = new Vector3(6f, 6f, 0);
        }

        public override void Init()
        {
            base.Init();
            // The pool and the siren must be allocated before StateAttack and StateDead spawn from
            // them.
            GameObjectPoolManager.Singleton.AddPool(FLOATER_TEMPLATE, SPAWNS_MAX + FloaterToSpawn);
            GhostSiren.Allocate();
        }

        /// <summary>
        /// Returns the captain to its pre-intro state, leaves the body disabled until Idle enables
        /// it, and restarts the intro.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            spawns.Clear();
            sineTimer = 0f;
            tintRatio = 0f;
            stateDurationTimer = 0f;
            shakeTimer = 0f;
            isReadyForBattle = false;
            siren = null;
            introState = CaptainIntroStates.SendCutsceneMessage;

            if (BodyComponent != null)
            {
                BodyComponent.Enabled = false;
                // With sineTimer at 0, this gives an initial max speed of (-45, cos(0)*55 = 55, 0)
                // using the defaults.
                BodyComponent.Displacement.MaxSpeed = new Vector3(-HorizontalSpeed, (float)Math.Cos(sineTimer * VerticalSpeed) * WaveAmplitude, 0);
            }
            fsm.ChangeState((byte)GhostCaptainStates.Intro);
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            Animator.Visible = true;
            // Marks the floater spawn point in the editor. The attack itself spawns a further 30
            // units up from here.
            Renderer.Singleton.DrawCircle((Position + FloaterSpawnOffset.InvertFacing(IsFacingRight)).ToVector2(), 1f, Color.Magenta);
        }

        public override void RenderDebug()
        {
            base.RenderDebug();

            if (BodyComponent != null)
            {
                // Debug readout of the current max speed and body position, drawn near the camera
                // origin.
                Renderer.Singleton.DrawText(0, (Scene2d.Active.CurrentCamera).Position2D + new Vector2(20, 50), BodyComponent.Displacement.MaxSpeed.ToString(), Color.White, Color.Black);
                Renderer.Singleton.DrawText(0, (Scene2d.Active.CurrentCamera).Position2D + new Vector2(20, 60), BodyComponent.Position.ToString(), Color.White, Color.Black);
            }
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(StateIntro);
            fsm.AddState(StateAttack);
        }

        /// <summary>
        /// Darkening step of the intro. It only touches visible layers whose ForcedTint is
        /// non-null, which the intro's Begin guarantees outside editor mode. For example, tintRatio
        /// 0.5 gives v = (byte)127.5 = 127, and the layer's existing alpha is kept.
        /// </summary>
        private void UpdateLevelTint()
        {
            Playfield playfield = Scene2d.Active.Playfield;
            foreach (Layer l in playfield.LayerList)
            {
                if (!l.Hidden && l.ForcedTint != default(Nullable<Color>))
                {
                    byte v = (byte)(Color.White.R * tintRatio);                    
                    l.ForcedTint = new Color(v,v,v, l.ForcedTint.Value.A);
                }
            }
        }

        /// <summary>
        /// Brightening step of the intro. The interpolation starts from black (R = 0), so v is 255
        /// * tintRatio clamped to a byte. For example, tintRatio 0.25 gives 63.
        /// </summary>
        private void UpdateLevelFadeInTint()
        {
            Playfield playfield = Scene2d.Active.Playfield;

            foreach (Layer l in playfield.LayerList)
            {
                if (!l.Hidden && l.ForcedTint != default(Nullable<Color>))
                {
                    Color c = Color.Black;
                    byte v = (byte)ParisMath.Clamp((c.R) + (byte)((Color.White.R - c.R) * tintRatio), 0, 255);
                    l.ForcedTint = new Color(v, v, v, l.ForcedTint.Value.A);
                }
            }    
        }


        /// <summary>
        /// Walks backward so RemoveAt does not skip the following entry. It drops floaters that are
        /// no longer active and pooled objects whose Creator has changed to another owner.
        /// </summary>
        public void CleanupInactiveSpawns()
        {
            for (int i = spawns.Count - 1; i >= 0; --i)
            {
                if (!spawns[i].Active || spawns[i].Creator != this)
                {
                    spawns.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Trims from index 0, the oldest spawn, killing each one until at most SPAWNS_MAX remain.
        /// </summary>
        public void KillExcessSpawns()
        {
            CleanupInactiveSpawns();

            while (spawns.Count > SPAWNS_MAX)
            {
                spawns[0].Kill();
                spawns.RemoveAt(0);
            }
        }


        public void StateIntro(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    Animator.CurrentAnimation = (byte)Sp_ghostboss_captainAnimList.CaptainIdle;
                    // The captain stays hidden and still until the fade-out completes.
                    Animator.Visible = false;
                    if (BodyComponent != null)
                    {
                        BodyComponent.Enabled = false;
                    }

                    stateDurationTimer = 0f;
                    tintRatio = 1f;
                    introState = CaptainIntroStates.SendCutsceneMessage;

                    // Forcing every layer to white gives UpdateLevelTint a non-null tint to
                    // rewrite. In editor mode layers keep their own tint.
                    if (!ContextManager.Singleton.EditorMode)
                    {
                        Playfield playfield = Scene2d.Active.Playfield;

                        foreach (Layer l in playfield.LayerList)
                        {
                            l.ForcedTint = Color.White;
                        }
                    }
                    break;

                case FSM.StateStep.Execute:

                    switch (introState)
                    {
                        case CaptainIntroStates.SendCutsceneMessage:
                            // Runs on the first Execute only, then moves straight to the wait
                            // phase.
                            SendMessageAll(MessageType.CutsceneStart, new CutsceneStartMessageInfo(15f));
                            introState = CaptainIntroStates.WaitBeforeFadeOut;
                            stateDurationTimer = 0f;
                            break;

                        case CaptainIntroStates.WaitBeforeFadeOut:
                            stateDurationTimer += deltaTime;

                            if (stateDurationTimer >= IntroWaitBeforeFadeOut)
                            {
                                introState = CaptainIntroStates.FadeOut;
                                stateDurationTimer = 0f;
                                AudioManager.Singleton.PlaySound(61, -1);
                            }

                            break;

                        case CaptainIntroStates.FadeOut:

                            stateDurationTimer += deltaTime;
                            // tintRatio goes from 1 to 0 over IntroFadeOutDuration. With 0.3 s, at
                            // 0.15 s it is 0.5.
                            tintRatio = ParisMath.Lerp(1d, 0d, stateDurationTimer / IntroFadeOutDuration);
                            UpdateLevelTint();

                            if (stateDurationTimer >= IntroFadeOutDuration)
                            {
                                // At full darkness the captain becomes visible but fully
                                // transparent, ready for the alpha fade of the next phase.
                                Animator.AnimColor = new Color(Color.White, 0.0f);
                                Animator.Visible = true;
                                introState = CaptainIntroStates.FadedOut;
                                stateDurationTimer = 0f;
                            }

                            break;

                        case CaptainIntroStates.FadedOut:
                            // Alpha reaches 1 at half of IntroFadedOutDuration (0.4 s of 0.8 s).
                            // It is computed before the timer advances, so the first frame uses
                            // alpha 0.
                            Animator.AnimColor = new Color(Color.White, (float)ParisMath.Lerp(0d, 1d, stateDurationTimer / (IntroFadedOutDuration * 0.5)));
                            stateDurationTimer += deltaTime;

                            if (stateDurationTimer >= IntroFadedOutDuration)
                            {
                                introState = CaptainIntroStates.FadeIn;
                                stateDurationTimer = 0f;
                            }
                            break;

                        case CaptainIntroStates.FadeIn:

                            stateDurationTimer += deltaTime;
                            // Reverses the fade-out, bringing layers back from black to white over
                            // IntroFadeInDuration.
                            tintRatio = ParisMath.Lerp(0d, 1d, stateDurationTimer / IntroFadeInDuration);
                            UpdateLevelFadeInTint();

                            if (stateDurationTimer >= IntroFadeInDuration)
                            {
                                introState = CaptainIntroStates.FadedIn;
                                stateDurationTimer = 0f;
                            }

                            break;

                        case CaptainIntroStates.FadedIn:

                            stateDurationTimer += deltaTime;

                            // This check precedes the Idle switch, so with default durations
                            // readiness is set 3 s before the captain starts moving.
                            if (stateDurationTimer >= 1f && isReadyForBattle == false)
                            {
                                isReadyForBattle = true;
                            }

                            if (stateDurationTimer >= IntroFadedInDuration)
                            {
                                fsm.ChangeState((byte)States.Idle);
                            }

                            break;
                    }

                    break;

                case FSM.StateStep.End:

                    // Nulling ForcedTint on every layer returns them to their normal tint once the
                    // intro ends.
                    Playfield playfield1 = Scene2d.Active.Playfield;

                    foreach (Layer l in playfield1.LayerList)
                    {
                        l.ForcedTint = null;
                    }

                    SendMessageAll(MessageType.CutsceneStop);
                    SendMessageAll(MessageType.StopBossMusic);

                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Calls the base Idle handler first for every step, then layers on the wave motion, wall
        /// turns and the spawn countdown.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    Animator.CurrentAnimation = (byte)Sp_ghostboss_captainAnimList.CaptainIdle;
                    if (BodyComponent != null)
                    {
                        // Idle is where the body is first enabled after Reset and the intro.
                        BodyComponent.Enabled = true;
                    }

                    stateDurationTimer = 0f;
                    break;
                case FSM.StateStep.Execute:

                    // The X speed is kept as is, and Y follows the cosine wave each frame. For
                    // example, at sineTimer ≈ 1.57 s with VerticalSpeed 1, Y is about 0.
                    BodyComponent.Displacement.MaxSpeed = new Vector3(BodyComponent.Displacement.MaxSpeed.X, (float)Math.Cos(sineTimer * VerticalSpeed) * WaveAmplitude, 0);

                    // A horizontal playfield collision reverses X and starts the turn animation.
                    // The sprite flip waits until that animation finishes.
                    if (BodyComponent.PlayfieldCollision.X != 0)
                    {
                        BodyComponent.Displacement.MaxSpeed = new Vector3(-BodyComponent.Displacement.MaxSpeed.X, BodyComponent.Displacement.MaxSpeed.Y, 0);
                        Animator.CurrentAnimation = (byte)Sp_ghostboss_captainAnimList.CaptainTurn;
                    }

                    sineTimer += deltaTime;

                    // The spawn countdown pauses while turning. It is checked before adding
                    // deltaTime, so with TimeBetweenSpawn 4 the attack starts on the frame after 4
                    // s of non-turning idle.
                    if (Animator.CurrentAnimation != (byte)Sp_ghostboss_captainAnimList.CaptainTurn)
                    {
                        if (stateDurationTimer >= TimeBetweenSpawn)
                        {
                            fsm.ChangeState((byte)GhostCaptainStates.Attack);
                        }

                        stateDurationTimer += deltaTime;
                    }
                    else if (Animator.CurrentAnimation == (byte)Sp_ghostboss_captainAnimList.CaptainTurn && Animator.Finished)
                    {
                        Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                        Animator.CurrentAnimation = (byte)Sp_ghostboss_captainAnimList.CaptainIdle;
                    }
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Stops displacement for the attack animation, spawns the floaters when it finishes, and
        /// returns to Idle. End re-enables movement.
        /// </summary>
        public void StateAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    if (BodyComponent != null)
                    {
                        BodyComponent.Displacement.Enabled = false;
                    }

                    Animator.CurrentAnimation = (byte)Sp_ghostboss_captainAnimList.CaptainAttack;
                    AudioManager.Singleton.PlaySound(329, -1);

                    break;
                case FSM.StateStep.Execute:
                    if (Animator.Finished)
                    {
                        CleanupInactiveSpawns();
                        // The first floater starts 30 units above the mirrored spawn offset. With
                        // 3 floaters, they sit at -30, 0 and +30 relative to it.
                        Vector3 location = Position + FloaterSpawnOffset.InvertFacing(IsFacingRight) + new Vector3(0f, -30f, 0f);
                        for (int i = 0; i < FloaterToSpawn; ++i)
                        {
                            Enemy floater = GameObjectPoolManager.Singleton.SpawnObject(FLOATER_TEMPLATE, location, Guid.Empty) as Enemy;
                            // Creator is set so that CleanupInactiveSpawns keeps this floater
                            // while it stays active and owned by this captain.
                            floater.Creator = this;
                            location += new Vector3(0f, 30f, 0f);
                            spawns.Add(floater);
                        }

                        KillExcessSpawns();                        
                        AudioManager.Singleton.PlaySound(47, -1);
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                case FSM.StateStep.End:
                    if (BodyComponent != null)
                    {
                        BodyComponent.Displacement.Enabled = true;
                    }

                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// The base death handler runs only for Begin. Execute and Render are handled entirely
        /// here.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            if (stateStep == FSM.StateStep.Begin)
            {
                base.StateDead(stateStep, deltaTime);
            }

            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    if (BodyComponent != null)
                    {
                        BodyComponent.Enabled = false;
                    }
                    // This queries every Floater in the scene, not the tracked spawns field, so
                    // floaters from any source are killed.
                    IEnumerable<Floater> spawns = Scene2d.Active.GetGameObjectsOfType<Floater>();
                    foreach (Floater i in spawns)
                    {
                        i.Kill();
                    }
                    stateDurationTimer = 0f;
                    // Records the shake origin and arms the first shake for SHAKE_TIME from now.
                    startShakePosition = Position;
                    shakeTimer = SHAKE_TIME;
                    siren = null;
                    Animator.CurrentAnimation = (byte)Sp_ghostboss_captainAnimList.CaptainIdle;
                    AudioManager.Singleton.PlaySound(60, -1);

                    SendMessageAll(MessageType.FadeOutBossMusic);

                    break;
                case FSM.StateStep.Execute:

                    stateDurationTimer += deltaTime;

                    if (stateDurationTimer < DeathDuration)
                    {
                        shakeTimer -= deltaTime;

                        if (shakeTimer <= 0f)
                        {
                            // Shake strength grows from MinShake toward MaxShake as time
                            // approaches DeathFadeInDuration. At 1.25 s of 2.5 s the bound is
                            // (3.5, 3.5, 0), so each axis gets a random 0..3.5 offset.
                            Vector3 currentShake = ParisMath.Lerp(MinShake, MaxShake, (stateDurationTimer / DeathFadeInDuration));
                            Position = startShakePosition + new Vector3(ParisMath.GetRandom(0f, (float)currentShake.X), ParisMath.GetRandom(0f, (float)currentShake.Y), 0f);
                            shakeTimer = SHAKE_TIME;
                        }
                    }
                    else
                    {
                        // The first frame past DeathDuration stops the music, spawns the siren at
                        // the shake origin and hides the captain. Later frames wait for the siren.
                        if (siren == null)
                        {
                            AudioManager.Singleton.StopMusic();
                            siren = GhostSiren.Spawn(startShakePosition);
                            Animator.Visible = false;
                        }
                        else if (siren.IsDone && !dead)
                        {

                            UnlockGhostSiren(RewardType.GhostCaptain);

                            // The treasure display item is queued only when Unlock returns true
                            // for this achievement.
                            if (AchievementData.Unlock(AchievementID.GhostCaptainDefeated))
                            {
                                GameInfo.Singleton.RunProgression.TreasureDisplayItems.Add(
                                    new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)GameInfo.Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[34].RelicToUnlock].AnimSelected, 0)
                                );
                            }

                            dead = true;
                        }

                        break;
                    }

                    break;

                case FSM.StateStep.Render:

                    // The captain is drawn only while shaking, with an alpha that ramps from 0 at
                    // death to 1 at DeathFadeInDuration. Once DeathDuration passes, nothing is
                    // drawn here.
                    if (stateDurationTimer < DeathDuration)
                    {
                        Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1,
                            new Color(Color.White, (float)ParisMath.Lerp(0d, 1d, stateDurationTimer / DeathFadeInDuration)));
                    }

                    break;

                default:
                    return;
            }
        }
    }
}
