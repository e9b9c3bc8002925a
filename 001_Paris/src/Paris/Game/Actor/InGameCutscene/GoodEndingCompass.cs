/*
 * Runs a scripted good-ending sequence in which a hidden object is thrown by the first player and
 * lands, and it can also spawn the GoodEndingStar that leads into the full cutscene. In Idle it
 * waits for a player, sends the cutscene start and camera messages once, then shakes the camera
 * and plays a rumble until it asks the player to throw. Throw makes the object visible and moves
 * it along a Catmull-Rom curve from the player to InitialPosition, then bounces it with a flash
 * and star particles. Finished makes it hover, makes the players jump, and raises it. stateTimer
 * is shared by all three states and is zeroed by each state's INITIALIZE.
 */
using System;
using System.ComponentModel;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using Paris.System;
using Paris.System.FSM;
using Paris.Engine;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.Actor.Objects;
using Paris.Game.Cutscenes;
using Paris.Game.Effects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Actor.InGameCutscene
{
    class GoodEndingCompass : Engine.Actor2d
    {
        /// <summary>
        /// The durations below are compared with stateTimer or bounceTimer, which add up deltaTime,
        /// so they use its unit; the Idle timings count from the frame the start messages are sent.
        /// </summary>
        private const float SHAKE_DURATION = 3.5f;
        private const float SHAKE_SOUND_KILL_DELAY = 2.5f;
        private const float WAIT_DURATION = 5.5f;
        private const float THROW_DURATION = 1f;
        private const float BOUNCE_DURATION = 0.3f;
        private const float BOUNCE_INTENSITY = 3f;
        private const float BOUNCE_POST_PAUSE = 0.3f;
        private const float FINISHED_PLAYER_JUMP_DELAY = 0.5f;
        private const float FINISHED_PLAYER_JUMP_DURATION = 1f;
        /// <summary>
        /// Also used as the smoke burst delay and as the interval between camera shake refreshes in
        /// StateIdle.
        /// </summary>
        private const float FINISHED_PLAYER_FACING_DELAY = 0.06f;
        /// <summary>
        /// The rise starts 3 after Finished is entered and lasts 4, so the object reaches
        /// InitialPosition.Y - 30 at 7.
        /// </summary>
        private const float RAISE_UP_DELAY = 3f;
        private const float RAISE_UP_DURATION = 4f;
        private const float RAISE_UP_OFFSET = -30f;
        private const float BOUNCE_FLASH_DURATION = 0.6f;
        private const float BOUNCE_FLASH_OPACITY = 0.6f;
        private const string BOUNCE_STARS_EFFECT = @"FX\ParticlePatternWhiteStar";
        private enum States
        {
            Idle,
            Throw,
            Finished,
        }
        
        [GameObjectAttributes (GameObjectAttributes.PropertyScope.Universal)]
        [Category ("Class")]
        [Description ("Position of the 'smoke' from the big rock that landed.")]
        public Vector3 SmokePos { get; set; }
        [Description ("Position for the player to go when jumping.")]
        [GameObjectAttributes (GameObjectAttributes.PropertyScope.Universal)]
        [Category ("Class")]
        public Vector3 PlayerJumpPos { get; set; }
        [GameObjectAttributes (GameObjectAttributes.PropertyScope.Universal)]
        [Description ("Offset of the control point for the throwing curve, relative to the position of this object.")]
        [Category ("Class")]
        public Vector3 CurveControlOffset { get; set; }
        /// <summary>
        /// Once hoverActive is set, this is sin(3t + π/2) * 3 - 3, which equals cos(3t) * 3 - 3, so
        /// the offset starts at 0 and swings between 0 and -6 on Y with a period of about 2.09.
        /// </summary>
        public override Vector3 AnimationOffset
        {
            get
            {
                if (!hoverActive)
                    return Vector3.Zero;
                return Vector3.UnitY * ((float)Math.Sin(hoverTimer * 3 + Math.PI * 0.5) * 3 - 3);
            }
        }

        /// <summary>
        /// Gives the PlayerRespawn priority only while the object flies along the throw curve; the
        /// Throw and Finished initializers call UpdatePriority so that the change is picked up.
        /// </summary>
        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                if (fsm.IsInState ((byte)States.Throw))
                    return GameRenderPriority.GamePriority.PlayerRespawn;
                return GameRenderPriority.GamePriority.None;
            }
        }

        /// <summary>
        /// Latches once the Idle start messages have gone out, so they are sent only once, and
        /// Idle's timers run only after it is set.
        /// </summary>
        private bool sentMessage;
        private float stateTimer;
        /// <summary>
        /// Curve points in 2D: the start is near the player's hand, the control point is
        /// InitialPosition + CurveControlOffset, and the end is InitialPosition.
        /// </summary>
        private Vector2 curveStart;
        private Vector2 curveControl;
        private Vector2 curveEnd;
        /// <summary>
        /// Starts counting only once the throw curve has reached its end, and drives both the
        /// bounce arc and the exit from Throw.
        /// </summary>
        private float bounceTimer;

        /// <summary>
        /// hoverTimer feeds AnimationOffset; StateFinished advances it only before the rise begins,
        /// which freezes the hover phase during the rise.
        /// </summary>
        private bool hoverActive;
        private float hoverTimer;

        /// <summary>
        /// flashTimer counts down in Tick, and Render divides it by flashDuration to fade the white
        /// overlay out.
        /// </summary>
        private float flashTimer;
        private float flashDuration;
        private float flashOpacity;

        /// <summary>
        /// Countdown between camera shake refreshes; Reset does not touch it.
        /// </summary>
        private float shakeTimer;

        /// <summary>
        /// Makes LaunchCutscene run its body at most once per Reset.
        /// </summary>
        private bool cutsceneLaunching;

        public override void Init ()
        {
            base.Init ();
            // The pools are registered here so that the later SpawnObject calls for the star, the
            // camera hint and the bounce stars can draw from them; two MachineSmoke effects are
            // reserved for SpawnSmoke.
            GameObjectPoolManager.Singleton.AddPool (@"InGameCutscene\GoodEndingStar");
            GameObjectPoolManager.Singleton.AddPool (@"InGameCutscene\CameraHint");
            GameObjectPoolManager.Singleton.AddPool (BOUNCE_STARS_EFFECT);
            GameFX.AllocateFX (GameFX.Types.MachineSmoke, 2);
        }

        public override void Reset ()
        {
            base.Reset ();
            // Hidden in play until StateThrow's initializer shows it; left visible in the editor
            // so it can be placed.
            if (!ContextManager.Singleton.EditorMode)
                Animator.Visible = false;

            sentMessage = false;
            hoverActive = false;
            hoverTimer = 0;
            flashTimer = 0;
            flashDuration = 0;
            cutsceneLaunching = false;
            // Reset clears the flags but not stateTimer, which each state's INITIALIZE sets to
            // zero.
            fsm.SetState ((byte)States.Idle);
        }

        protected override void AddStates ()
        {
            base.AddStates ();
            fsm.AddState (new FSM.State (StateIdle));
            fsm.AddState (new FSM.State (StateThrow));
            fsm.AddState (new FSM.State (StateFinished));
        }

        public void LaunchCutscene ()
        {
            // Extra calls return early, so only one GoodEndingStar is spawned and the music is
            // stopped once.
            if (cutsceneLaunching)
                return;
            cutsceneLaunching = true;

            // The star appears 32 units above InitialPosition; the room's automatic music is
            // turned off before the fade so that it does not start playing again.
            GameObjectPoolManager.Singleton.SpawnObject (@"InGameCutscene\GoodEndingStar", InitialPosition + new Vector3 (0, -32, 0), true, true);
            Room room = Scene2d.Active.UserdataContext as Room;
            if (room != null) {
                room.DisableAutomaticMusic = true;
            }
            GameInfo.Singleton.StopMusic (0.5f);
        }
        
        public override void Render ()
        {
            base.Render ();
            if (flashTimer > 0 && flashDuration > 0) {
                // Example: with 0.3 left of a 0.6 flash, alpha is 0.5, and the current frame is
                // drawn again in white at 0.5 * 0.6 = 0.3 opacity.
                float alpha = ParisMath.Clamp (flashTimer / flashDuration, 0, 1);
                Animator.Render (0, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, new Color (Color.White, alpha * flashOpacity));
            }
        }
        
        public override void RenderEditor ()
        {
            base.RenderEditor ();
            // Editor markers, each 2x2: cyan for the curve control point, magenta for the smoke
            // position, green for the player jump target.
            Renderer.Singleton.DrawRectangle (ParisMath.OffsetExt (new Rectangle (-1, -1, 2, 2), InitialPosition + CurveControlOffset), Color.Cyan);
            Renderer.Singleton.DrawRectangle (ParisMath.OffsetExt (new Rectangle (-1, -1, 2, 2), SmokePos), Color.Magenta);
            Renderer.Singleton.DrawRectangle (ParisMath.OffsetExt (new Rectangle (-1, -1, 2, 2), PlayerJumpPos), Color.LimeGreen);
        }
        
        public override void Tick (float deltaTime)
        {
            base.Tick (deltaTime);
            if (flashTimer > 0) {
                // May go slightly below zero; Render only draws the flash while it is above zero.
                flashTimer -= deltaTime;
            }
        }

        private void SpawnSmoke (Vector3 pos, Vector3 dir)
        {
            float angle = ParisMath.Angle (dir);
            // The smoke is placed 12 units along (dir.Y, dir.X); for the (0, -1, 0) used by Idle,
            // that is (-12, 0, 0) from the position, and it is turned a quarter turn from the
            // angle of dir.
            Vector3 perpendicularDir = new Vector3 (dir.Y, dir.X, 0);
            GameFX fxSmoke = GameFX.Spawn (GameFX.Types.MachineSmoke, pos + perpendicularDir * 12);
            fxSmoke.Animator.Rotation = angle + (float)Math.PI * 0.5f;
            fxSmoke.Animator.HorizontalFlipped = true;
            fxSmoke.SetPriorityOverride (0);
        }

        public void StateIdle (FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.INITIALIZE:
                    stateTimer = 0;
                    break;
                case FSM.StateStep.EXECUTION:
                    PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                    // Waits until the spawner has at least one player, because Players[0] is read
                    // here and again in Throw.
                    if (spawner.Players.Count > 0 && !sentMessage)
                    {
                        SendMessageAll((uint)MessageType.CutsceneStart, new CutsceneStartMessageInfo(1 * 60));
                        GameObject2d camHint = (GameObject2d)GameObjectPoolManager.Singleton.SpawnObject (@"InGameCutscene\CameraHint", InitialPosition, true, true);
                        SendMessageAll ((uint)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo ()
                            {
                                Target = camHint,
                                OverrideDuration = 100
                            });
                        SendMessage (spawner.Players [0], (uint)MessageType.CutscenePlayerSetFacingRight, new CutscenePlayerSetFacingRightMessageInfo (true));
                        sentMessage = true;
                    }
                    if (sentMessage)
                    {
                        float oldStateTimer = stateTimer;
                        stateTimer += deltaTime;

                        // Smoke burst
                        if (stateTimer >= FINISHED_PLAYER_FACING_DELAY && oldStateTimer < FINISHED_PLAYER_FACING_DELAY) {
                            SpawnSmoke (SmokePos, new Vector3 (0, -1, 0));
                        }

                        // Shake screen for a while
                        if (stateTimer < SHAKE_DURATION)
                        {
                            shakeTimer -= deltaTime;
                            if (shakeTimer < 0)
                            {
                                // The shake amplitude falls linearly from 3 to 0 over
                                // SHAKE_DURATION, so at stateTimer 1.75 it is 1.5 on each axis; it
                                // is re-applied every 0.06.
                                Scene2d.Active.ApplyGeneralCameraShake (new Vector2 (3, 3) * (1 - ParisMath.Clamp (stateTimer / SHAKE_DURATION, 0, 1)), FINISHED_PLAYER_FACING_DELAY);
                                shakeTimer = FINISHED_PLAYER_FACING_DELAY;
                            }

                            // Quake
                            if (stateTimer < SHAKE_SOUND_KILL_DELAY && !AudioManager.Singleton.IsSoundPlaying ((int)SndID.RumbleLoop))
                            {
                                AudioManager.Singleton.PlaySound ((int)SndID.RumbleLoop, -1);
                            }
                        }

                        if (stateTimer >= SHAKE_SOUND_KILL_DELAY && AudioManager.Singleton.IsSoundPlaying ((int)SndID.RumbleLoop))
                        {
                            AudioManager.Singleton.StopSound ((int)SndID.RumbleLoop);
                        }

                        // Start throwing
                        if (stateTimer >= WAIT_DURATION)
                        {
                            SendMessage (spawner.Players [0], (uint)MessageType.CutscenePlayerAnimationRequested, new CutscenePlayerAnimationRequestedMessageInfo ()
                                {
                                    AnimationType = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Throw,
                                    ShouldLoop = false
                                });
                            AudioManager.Singleton.PlaySound ((int)SndID.ThrowHiPitch);
                            fsm.ChangeState ((byte)States.Throw);
                        }
                    }
                    break;
            }
        }

        public void StateThrow (FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.INITIALIZE:
                    stateTimer = 0;
                    {
                        PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                        // Start point: 4 right of and 8 above the first player's position, taken
                        // as the curve start through Position2D.
                        Position = spawner.Players [0].Position + new Vector3 (4, -8, 0);
                    }
                    curveStart = Position2D;
                    curveControl = ParisMath.ToVector2 (InitialPosition + CurveControlOffset);
                    curveEnd = ParisMath.ToVector2 (InitialPosition);
                    Animator.Visible = true;
                    bounceTimer = 0;
                    UpdatePriority ();
                    break;
                case FSM.StateStep.EXECUTION:
                    float oldStateTimer = stateTimer;
                    stateTimer += deltaTime;
                    float curveDelta = ParisMath.Clamp (stateTimer / THROW_DURATION, 0, 1);
                    float bounceDelta = ParisMath.Clamp (bounceTimer / BOUNCE_DURATION, 0, 1);
                    // XNA's CatmullRom interpolates between its second and third points, so
                    // curveDelta 0 gives curveStart and 1 gives curveEnd, with the control point
                    // used as both outer tangent points to bend the arc.
                    Vector3 newPos = ParisMath.ToVector3 (Vector2.CatmullRom (curveControl, curveStart, curveEnd, curveControl, curveDelta));

                    // Impact on the frame the throw time crosses 1: bounce sound, full flash, and
                    // star particles.
                    if (stateTimer >= THROW_DURATION && oldStateTimer < THROW_DURATION)
                    {
                        AudioManager.Singleton.PlaySound ((int)SndID.Bounce01);
                        flashDuration = BOUNCE_FLASH_DURATION;
                        flashTimer = BOUNCE_FLASH_DURATION;
                        flashOpacity = BOUNCE_FLASH_OPACITY;
                        // Also spawn bounce stars
                        ParticlePattern obj = (ParticlePattern)GameObjectPoolManager.Singleton.SpawnObject (BOUNCE_STARS_EFFECT, Position, true, true);
                        obj.SetPriorityOverride (0f);
                    }
                    if (curveDelta >= 1)
                    {
                        // bounceDelta is sampled before bounceTimer grows; at bounceTimer 0.15 it
                        // is 0.5, which lifts the object sin(π/2) * 3 = 3 units above the landing
                        // point.
                        newPos -= Vector3.UnitY * (float)Math.Sin (bounceDelta * Math.PI) * BOUNCE_INTENSITY;
                        bounceTimer += deltaTime;
                    }
                    Position = newPos;
                    // Leaves for Finished once bounceTimer reaches 0.3 + 0.3, about 1.6 after the
                    // throw began.
                    if (curveDelta >= 1 && bounceDelta >= 1 && bounceTimer >= BOUNCE_DURATION + BOUNCE_POST_PAUSE)
                    {
                        fsm.ChangeState ((byte)States.Finished);
                    }
                    break;
            }
        }

        public void StateFinished (FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.INITIALIZE:
                    // Turns on the hover offset; UpdatePriority drops the PlayerRespawn priority
                    // now that the state is no longer Throw.
                    hoverActive = true;
                    stateTimer = 0;
                    UpdatePriority ();
                    break;
                case FSM.StateStep.EXECUTION:
                    {
                        // Computed from the timer before this frame's increment: 0 until 3, then
                        // rising linearly to 1 at 7.
                        float raiseUpDelta = ParisMath.Clamp ((stateTimer - RAISE_UP_DELAY) / RAISE_UP_DURATION, 0, 1);
                        if (raiseUpDelta <= 0)
                        {
                            hoverTimer += deltaTime;
                        }
                        float oldStateTimer = stateTimer;
                        stateTimer += deltaTime;

                        // Jump player
                        if (stateTimer >= FINISHED_PLAYER_JUMP_DELAY && oldStateTimer < FINISHED_PLAYER_JUMP_DELAY)
                        {
                            SendMessageAll ((uint)MessageType.CutscenePlayerJumpRequested, new CutscenePlayerJumpRequestedMessageInfo ()
                                {
                                    Target = PlayerJumpPos,
                                    ControlPoint = PlayerJumpPos + new Vector3 (0, 700, 0),
                                    JumpDuration = FINISHED_PLAYER_JUMP_DURATION
                                });
                        }
                        // Fires at 0.5 + 1 * 0.56 = 1.06, partway through the jump, and turns the
                        // players away from the right.
                        if (oldStateTimer < FINISHED_PLAYER_JUMP_DELAY + FINISHED_PLAYER_JUMP_DURATION * 0.56f && stateTimer >= FINISHED_PLAYER_JUMP_DELAY + FINISHED_PLAYER_JUMP_DURATION * 0.56f)
                        {
                            SendMessageAll ((uint)MessageType.CutscenePlayerSetFacingRight, new CutscenePlayerSetFacingRightMessageInfo (false));
                        }

                        // Linear move from InitialPosition to 30 units up; at stateTimer 5,
                        // raiseUpDelta 0.5 puts it at InitialPosition - 15 on Y.
                        Position = (1 - raiseUpDelta) * InitialPosition + raiseUpDelta * (InitialPosition + Vector3.UnitY * RAISE_UP_OFFSET);
                    }
                    break;
            }
        }
    }
}
