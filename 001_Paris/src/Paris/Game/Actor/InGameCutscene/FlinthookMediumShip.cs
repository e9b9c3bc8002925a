/*
 * Drives a cutscene ship that bobs in place until a player exists, then broadcasts messages that
 * start a cutscene and ask the player to jump onto it along a curve. When the jump-finished
 * message arrives, the player's body is permanently linked to the ship's body and the state
 * machine moves from Idle to PlayerLanded. In PlayerLanded a short drop and a one-second rise play
 * while a delayed window animation runs. Once the rise has ended and the window animation has
 * finished, FlyAway accelerates the ship and, after 0.3 seconds, hides the extra animations and
 * the player. Three extra animations share the ship's animation set and are ticked and rendered
 * alongside it.
 */
using System;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.System.FSM;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.Game.Actor;
using System.ComponentModel;
using Microsoft.Xna.Framework;

namespace Paris.Game.Actor.InGameCutscene
{
    public class FlinthookMediumShip : Actor2d
    {
        /// <summary>
        /// The byte casts of these values are the state ids passed to the state machine, and
        /// AddStates registers the handlers in this same order.
        /// </summary>
        public enum FlinthookMediumShipStates
        {
            Idle,
            PlayerLanded,
            FlyAway,
        }

        /// <summary>
        /// Sub-phases of PlayerLanded, advanced by landingTimer: DropDown lasts 0.06 s, RiseUp
        /// lasts 1 s, and Wait holds until the window animation has finished.
        /// </summary>
        public enum LandingState
        {
            DropDown,
            RiseUp,
            Wait
        }

        /// <summary>
        /// Added to the ship's position to give the jump target sent from Idle, and to give the red
        /// marker and curve end drawn in the editor.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Offset where the player should land, relative to the position of this object.")]
        [Category("Class")]
        public Vector3 PlayerLandOffset { get; set; }

        /// <summary>
        /// Added to the ship's position to give the jump's control point in the request sent from
        /// Idle, and to give the magenta marker drawn in the editor.
        /// </summary>
        [Category("Class")]
        [Description("Offset of the control point for the player's jump curve, relative to the position of this object.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 PlayerJumpCurveControlOffset { get; set; }
        /// <summary>
        /// Drawn behind the ship at a background priority, and uses animation 0 after Reset.
        /// </summary>
        AnimatedObject2d backgroundAnim = new AnimatedObject2d();
        /// <summary>
        /// Hidden after Reset and first shown by the window timer in PlayerLanded, where its
        /// Finished flag gates the move to FlyAway.
        /// </summary>
        AnimatedObject2d windowAnim = new AnimatedObject2d();
        AnimatedObject2d boosterAnim = new AnimatedObject2d();
        /// <summary>
        /// Times in seconds, compared against sums of deltaTime: the delay after landing before the
        /// window animation starts, the length of DropDown, the length of RiseUp, and the minimum
        /// time in Wait. With the wait at zero, only the window check holds Wait, because
        /// landingTimer is not reset on entering Wait and is already at least 1 there.
        /// </summary>
        private const float PLAYER_LANDED_WINDOW_CLOSE_DELAY = 0.8f;
        private const float PLAYER_LANDED_SHIP_DROP_DOWN_DURATION = 0.06f;
        private const float PLAYER_LANDED_SHIP_RISE_UP_DURATION = 1f;
        private const float PLAYER_LANDED_SHIP_WAIT_DURATION = 0f;
        
        /// <summary>
        /// Seconds spent hovering in Idle, which drive the sine that bobs the ship.
        /// </summary>
        private float hoverTimer = 0f;
        /// <summary>
        /// Captured from Position on Reset; each Idle update adds the hover offset to this base
        /// rather than to the current position, so the bob does not drift.
        /// </summary>
        private Vector3 hoverBasePosition = Vector3.Zero;

        /// <summary>
        /// Limits the Idle broadcast to once per Reset.
        /// </summary>
        private bool sentJumpMessage = false;

        private float windowTimer = 0f;  // Countdown timer for opening the window
        /// <summary>
        /// Set once the window animation has finished after the timer ran out; together with the
        /// Wait sub-phase it is required before FlyAway.
        /// </summary>
        private bool windowClosed = false;
        private LandingState landingState = LandingState.DropDown;
        private float landingTimer = 0f;
        /// <summary>
        /// Seconds since FlyAway began.
        /// </summary>
        private float thrustTimer = 0f;
        /// <summary>
        /// Set from the jump-finished message and read in FlyAway to hide the player, so FlyAway
        /// relies on that message having arrived first.
        /// </summary>
        private Player player = null;

        public FlinthookMediumShip()
        {
        }

        /// <summary>
        /// The extra animations are set up after base.Init and take their animation set path from
        /// the ship's own AnimationSet.
        /// </summary>
        public override void Init()
        {
            base.Init();
            backgroundAnim.AnimationSetPath = AnimationSet;
            backgroundAnim.Init();
            windowAnim.AnimationSetPath = AnimationSet;
            windowAnim.Init();
            boosterAnim.AnimationSetPath = AnimationSet;
            boosterAnim.Init();
        }

        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();
            // Subscribes to the message that ProcessMessage handles to link the landed player.
            LinkMessage((int)MessageType.CutscenePlayerJumpFinished);
        }

        public override void Reset()
        {
            base.Reset();

            // The ship collides with nothing, not even tiles. Displacement stays enabled but
            // starts at zero, so the ship moves only by the hover in Idle until PlayerLanded sets
            // motion.
            BodyComponent.LinkIgnore = true;
            BodyComponent.Enabled = true;
            BodyComponent.CollideWith = CollisionMask.NONE;
            BodyComponent.CollideWithTiles = PlayfieldMask.NONE;
            BodyComponent.CollisionType = CollisionMask.NONE;

            BodyComponent.Displacement.Enabled = true;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

            backgroundAnim.Reset();
            windowAnim.Reset();
            boosterAnim.Reset();

            // Load animations
            backgroundAnim.CurrentAnimation = 0;
            windowAnim.Visible = false;
            boosterAnim.CurrentAnimation = 1;
            // The ship's own animator starts on animation 2, and FlyAway later switches it to 3.
            Animator.CurrentAnimation = 2;

            this.hoverTimer = 0f;
            // The position at reset time becomes the center of the hover.
            this.hoverBasePosition = Position;

            this.sentJumpMessage = false;

            player = null;

            // Every reset restarts the sequence from Idle, with the jump broadcast re-armed and
            // the stored player cleared.
            fsm.SetState((byte)FlinthookMediumShipStates.Idle);
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(StateIdle);
            fsm.AddState(StatePlayerLanded);
            fsm.AddState(StateFlyAway);
        }

        public override void Render()
        {
            // Background and booster share one priority built from the BgDecoration2 and
            // BackBackground settings. The window is drawn after base.Render at the actor's own
            // priority.
            float priority = PrioritySettings.GetRenderPriority(PrioritySettings.Priority.BgDecoration2)
                                    + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.BackBackground);
            // Render behind the bg door
            backgroundAnim.SetPosition(Position);
            backgroundAnim.Render(priority);

            boosterAnim.SetPosition(Position);
            boosterAnim.Render(priority);
            
            base.Render();

            // Show the window animation in editor mode.
            if (Paris.Engine.Context.ContextManager.Singleton.EditorMode)
            {
                // In the editor the window shows only while the object is selected, held on the
                // last frame of animation 4.
                windowAnim.Visible = Selected;
                windowAnim.CurrentAnimation = 4;
                windowAnim.CurrentFrameID = windowAnim.CurrentAnimationFrameCount - 1;
                windowAnim.AnimColor = Color.White;
            }

            windowAnim.SetPosition(Position);
            windowAnim.Render(GetRenderPriority());


        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            if (Selected)
            {
                Scene2d scene = Scene2d.Active;

                // Calculate player end position
                Vector2 controlPoint = (Position + PlayerJumpCurveControlOffset).ToVector2();
                // The curve's start defaults to the control point and is replaced by the player
                // spawner's position when the active scene has one.
                Vector2 endPoint = (Position + PlayerJumpCurveControlOffset).ToVector2();
                Vector2 playerLandPoint = (Position + PlayerLandOffset).ToVector2();

                if (scene != null && scene.PlayerSpawner != null)
                {
                    endPoint = scene.PlayerSpawner.Position2D;
                }

                for (int i = 0; i < 30; ++i)
                {
                    // Vector2.CatmullRom interpolates between its second and third points. The 30
                    // dots therefore run from endPoint at t = 0 to playerLandPoint at t = 1 (29 /
                    // 29), with controlPoint as both outer points shaping the bend.
                    Vector2 p = Vector2.CatmullRom(controlPoint, endPoint, playerLandPoint, controlPoint, (i / 29f).Clamp(0, 1));

                    Renderer.Singleton.DrawBox(new Rectangle(-1, -1, 2, 2).OffsetExt(p), Color.FromNonPremultiplied(255, 255, 255, 127));
                }

                // Render player end position
                Renderer.Singleton.DrawBox(new Rectangle(-1, -1, 2, 2).OffsetExt(Position + PlayerLandOffset), Color.Red);

                // Render control origin position
                Renderer.Singleton.DrawBox(new Rectangle(-1, -1, 2, 2).OffsetExt(Position + PlayerJumpCurveControlOffset), Color.Magenta);
            }
        }

        /// <summary>
        /// Phase offset in seconds for the hover, chosen by render layer so that decorations on
        /// different layers bob out of step. With the 2-second period used in Idle, 0.25 s shifts
        /// the bob by an eighth of a cycle.
        /// </summary>
        public float GetHoverTimeOffset()
        {
            switch (ObjectPriority)
            {
                case PrioritySettings.Priority.BgDecoration3: return (1f);
                case PrioritySettings.Priority.BgDecoration2: return (.75f);
                case PrioritySettings.Priority.BgDecoration1: return (.5f);
                case PrioritySettings.Priority.Background: return (.25f);
                default: return (0f);
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // The extra animations advance after base.Tick on every frame, whatever the state.
            backgroundAnim.Tick(deltaTime);
            windowAnim.Tick(deltaTime);
            boosterAnim.Tick(deltaTime);
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                case MessageType.CutscenePlayerJumpFinished:
                {
                    // The param is cast without a check, so this message type must carry a
                    // CutscenePlayerJumpFinishedMessageInfo.
                    CutscenePlayerJumpFinishedMessageInfo msg = (CutscenePlayerJumpFinishedMessageInfo)param;
                    player = msg.Player;
                    var playerBody = player.BodyComponent;

                    // The player's body becomes a permanent child of the ship's body, and its own
                    // motion is disabled and zeroed, so from here on it moves only as the ship
                    // moves.
                    playerBody.LinkParent = BodyComponent;
                    playerBody.LinkIsPermanent = true;          // Ensure the player does not unlink
                    playerBody.Displacement.Enabled = false;
                    playerBody.Displacement.MaxSpeed = Vector3.Zero;
                    playerBody.Displacement.Speed = Vector3.Zero;
                    playerBody.Displacement.Acceleration = Vector3.Zero;

                    BodyComponent.LinkedChildren.Add(playerBody);

                    // Switches to PlayerLanded whatever the current state is.
                    fsm.ChangeState((byte)FlinthookMediumShipStates.PlayerLanded);
    
                    break;
                }
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    break;
                case FSM.StateStep.Update:
                    // Waits until the active scene's player spawner holds at least one player. The
                    // spawner is cast and read without a null check, so an active scene with a
                    // spawner is assumed.
                    if (((Paris.Game.Actor.Objects.PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0 && sentJumpMessage == false)
                    {
                        // The durations are written as multiples of 60: 300 for the cutscene and
                        // 90 for the camera override.
                        SendMessageAll((int)MessageType.CutsceneStart, new CutsceneStartMessageInfo(5.0f * 60f));
                        SendMessageAll((int)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo()
                        {
                            Target = null,
                            CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
                            OverrideDuration = 1.5f * 60f
                        });
                        // The jump goes to the land offset through the control offset, which are
                        // the same points previewed in RenderEditor, with a duration of 1.0.
                        SendMessageAll((int)MessageType.CutscenePlayerJumpRequested,
                                        new CutscenePlayerJumpRequestedMessageInfo()
                                        {
                                            Target = Position + PlayerLandOffset,
                                            ControlPoint = Position + PlayerJumpCurveControlOffset,
                                            JumpDuration = 1.0f,
                                            LandingSound = SndID.GoblinWormGoblin_BodyImpact
                                        });


                        GameInfo.Singleton.PreventMusicRestarting = false;

                        GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, false, "00_Flinthook_Explosion");
                        sentJumpMessage = true;
                    }

                    hoverTimer += deltaTime;
                    var scale = .5f;
                    // sin(2π · 0.5 · t) has a 2-second period, and times 3 plus 3 it ranges from 0
                    // to 6, truncated to a whole number. With offset 0, the ship sits 3 units
                    // along +Y at hoverTimer 0, 6 units at 0.5 and 0 units at 1.5.
                    Position = hoverBasePosition + (Vector3.UnitY * ((float)(int)(Math.Sin((hoverTimer + GetHoverTimeOffset()) * 2.0 * Math.PI * scale) * 3.0 + 3.0)));
                        

                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        public void StatePlayerLanded(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // The window timer starts at 0.8 s. DropDown begins with 0.4 times the
                        // gravity acceleration and with speed already at 0.4 times the gravity
                        // maximum, so the ship moves at once instead of ramping up from zero.
                        windowTimer = PLAYER_LANDED_WINDOW_CLOSE_DELAY;
                        windowClosed = false;

                        landingTimer = 0f;
                        landingState = LandingState.DropDown;
                        BodyComponent.Displacement.Enabled = true;
                        var scale = 0.4f;
                        BodyComponent.Displacement.Acceleration = scale * PlayerSettings.GRAVITY_ACCEL;
                        BodyComponent.Displacement.Speed = scale * PlayerSettings.GRAVITY_MAX;
                        BodyComponent.Displacement.MaxSpeed = scale * PlayerSettings.GRAVITY_MAX;
                        break;
                    }
                case FSM.StateStep.Update:
                    {
                        // The previous value lets the window code detect the single update where
                        // the timer crosses zero.
                        float oldWindowTimer = windowTimer;
                        windowTimer -= deltaTime;

                        landingTimer += deltaTime;

                        switch (landingState)
                        {
                            case LandingState.DropDown:
                                {
                                    // After 0.06 s, Speed takes the 0.4-scaled maximum from Enter
                                    // before MaxSpeed is overwritten with -50 on Y. Swapping these
                                    // two lines would set the speed to the new cap instead.
                                    if (landingTimer >= PLAYER_LANDED_SHIP_DROP_DOWN_DURATION)
                                    {
                                        BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                                        BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
                                        BodyComponent.Displacement.MaxSpeed = -50f * Vector3.UnitY;

                                        landingState = LandingState.RiseUp;
                                        // Restarting the timer gives RiseUp its own full second.
                                        landingTimer = 0f;
                                    }
                                    break;
                                }
                            case LandingState.RiseUp:
                                {
                                    if (landingTimer >= PLAYER_LANDED_SHIP_RISE_UP_DURATION)
                                    {
                                        // Zeroing all three stops the ship where the rise ended,
                                        // while landingTimer keeps counting from there.
                                        BodyComponent.Displacement.Acceleration = Vector3.Zero;
                                        BodyComponent.Displacement.Speed = Vector3.Zero;
                                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                                        

                                        landingState = LandingState.Wait;
                                    }
                                    break;
                                }
                            case LandingState.Wait:
                                {
                                    // With a zero wait this passes as soon as windowClosed is
                                    // true.
                                    if (landingTimer >= PLAYER_LANDED_SHIP_WAIT_DURATION&& windowClosed)
                                    {
                                        fsm.ChangeState((byte)FlinthookMediumShipStates.FlyAway);
                                    }
                                    break;
                                }
                        }
                        

                        // Window
                        if (windowTimer <= 0f && oldWindowTimer > 0f)
                        {
                            windowAnim.Visible = true;
                            windowAnim.CurrentAnimation = 4;
                            windowAnim.Replay();
                            AudioManager.Singleton.PlaySound((int)SndID.OpenDoor, -1);
                        }
                        else if (windowTimer <= 0f && windowAnim.Finished)
                        {
                            windowClosed = true;
                        }

                        break;
                    }
                case FSM.StateStep.Exit:
                    break;
            }
        }

        public void StateFlyAway(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        BodyComponent.Displacement.Enabled = true;
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        // The caps are 650 on X and -45 on Y. Y acceleration is twice the Y cap,
                        // -90, and X acceleration is 150.
                        BodyComponent.Displacement.MaxSpeed = new Vector3(650f, -45f, 0f);
                        BodyComponent.Displacement.Acceleration = new Vector3(150f, BodyComponent.Displacement.MaxSpeed.Y * 2f, 0f);

                        AudioManager.Singleton.PlaySound((int)SndID.FlinthookShip, -1);

                        thrustTimer = 0f;

                        break;
                    }
                case FSM.StateStep.Update:
                    {
                        thrustTimer += deltaTime;

                        // From 0.3 s on, this runs on every update: the extra animations and the
                        // still-linked player are hidden, the ship switches to animation 3, and
                        // acceleration becomes 600 on X and -135 (three times the Y cap) on Y.
                        if (thrustTimer >= .3f)
                        {
                            windowAnim.Visible = false;
                            boosterAnim.Visible = false;
                            backgroundAnim.Visible = false;
                            // player is set here because FlyAway is entered only from
                            // PlayerLanded, and PlayerLanded is entered only from the message that
                            // sets player.
                            player.Visible = false;
                            Animator.CurrentAnimation = 3;
                            BodyComponent.Displacement.Acceleration = new Vector3(600f, BodyComponent.Displacement.MaxSpeed.Y * 3f, 0f);
                        }
                        break;
                    }
                case FSM.StateStep.Exit:
                    break;
            }
        }
    }
}
