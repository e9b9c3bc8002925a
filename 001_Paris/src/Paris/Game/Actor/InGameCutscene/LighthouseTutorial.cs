/*
 * Runs a scripted scene at the top of a lighthouse. Once at least one player exists, it counts
 * down StartDelay and takes over the camera through cutscene messages. It then loops a taunt
 * animation a set number of times, spawns a ship from an object pool, and lets the ship accelerate
 * away before stopping the cutscene. Two child animators, the light and the taunt, share this
 * object's animation set and are ticked and drawn at offsets from its position. A state machine
 * steps through Idle, GwarlockTaunt, GwarlockFlyAway and Finished in that order, and Reset rewinds
 * it to Idle and restores timers and flags.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Actor.Objects;
using Paris.System.FSM;
using Paris.Engine.Audio;
using Paris.Game.HUD;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Game.Menu;
using Paris.Engine.Graphics.Playfield;
using Color = Microsoft.Xna.Framework.Color;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Paris.Game.Actor.InGameCutscene
{
    public class LighthouseTutorial : Actor2d
    {
        public LighthouseTutorial()
        {
            // Reset copies StartDelay into delayTimer, so a new value only takes effect at the
            // next Reset.
            StartDelay = 3.5f;
            GwarlockTauntLoopCount = 9;
            ShipLaunchWaitDuration = 3.0f;
        }
        /// <summary>
        /// Values are cast to byte when a state is selected; only the first four have handlers in
        /// AddStates, and Count is not a state.
        /// </summary>
        public enum LighthouseTutorialStates
        {
            Idle = 0,
            GwarlockTaunt,
            GwarlockFlyAway,
            Finished,

            Count
        }
        public override GameRenderPriority.GamePriority GamePriority { get { return GameRenderPriority.GamePriority.Item; } }

        /// <summary>
        /// Length given to the unit direction vectors that are assigned as the ship's MaxSpeed
        /// during the fly-away.
        /// </summary>
        private const float SHIP_FLY_SPEED = 380.0f;

        AnimatedObject2d lightAnim = new AnimatedObject2d();
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Description("Offset of the lighthouse light, relative to the position of this object"), Category("Class")]
        public Vector3 LightOffset { get; set; }

        AnimatedObject2d gwarlockTauntAnim = new AnimatedObject2d();
        [Category("Class"), Description("Offset of the gwarlock taunting animation, relative to the position of this object"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Single)]
        public Vector3 GwarlockTauntOffset { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Category("Class"), Description("Number of times to loop the gwarlock taunting animation once the cutscene is actually starting.")]
        public float GwarlockTauntLoopCount { get; set; }
        /// <summary>
        /// Counts finished taunt plays. It is compared with the float GwarlockTauntLoopCount, so a
        /// fractional count such as 2.5 switches clip on the third finish.
        /// </summary>
        private int gwarlockTauntLoopCounter = 0;

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Description("Offset to spawn gwarlock's ship, relative to the position of this object")]
        public Vector3 ShipLaunchOffset { get; set; }
        private GwarlockShip ship;
        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Description("Time duration to wait for gwarlock's ship to launch")]
        public float ShipLaunchWaitDuration { get; set; }
        private float shipLaunchTimer;

        /// <summary>
        /// Makes the planet-hiding message go out once per Reset rather than on every Tick.
        /// </summary>
        private bool starfieldSetupMessageSent = false;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Description("Delay before doing starting the cutscene at the top of the lighthouse"), Category("Class")]
        public float StartDelay { get; set; }
        /// <summary>
        /// Counts down from StartDelay, but only while a player exists.
        /// </summary>
        private float delayTimer;

        /// <summary>
        /// Limits the laugh sound to one play per taunt; it is cleared on entering the taunt state.
        /// </summary>
        private bool playedLaughingSound = false;

        public override void Init()
        {
            base.Init();
            lightAnim.AnimationSetPath = AnimationSet;
            lightAnim.Init();
            gwarlockTauntAnim.AnimationSetPath = AnimationSet;
            gwarlockTauntAnim.Init();

            // Each pool holds one instance; the ship is taken from the first pool when the
            // fly-away begins.
            GameObjectPoolManager.Singleton.AddPool("InGameCutscene\\GwarlockShipTutorial", 1);
            GameObjectPoolManager.Singleton.AddPool("InGameCutscene\\CameraHint", 1);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        public override void Reset()
        {
            base.Reset();
            Animator.CurrentAnimation = 3;
            lightAnim.Reset();
            lightAnim.CurrentAnimation = 1;
            gwarlockTauntAnim.Reset();
            // The editor shows taunt clip 0 as a preview, while in game the taunt stays hidden
            // until StateGwarlockTaunt makes it visible.
            if (ContextManager.Singleton.EditorMode)
            {
                gwarlockTauntAnim.CurrentAnimation = 0;
            }
            else
            {
                gwarlockTauntAnim.Visible = false;
            } 
            // Clears the previous run's ship, so the fly-away steering only touches a ship spawned
            // after this Reset.
            ship = null;
            starfieldSetupMessageSent = false;
            delayTimer = StartDelay;
            fsm.SetState((byte)LighthouseTutorialStates.Idle);
        }
        /// <summary>
        /// Keep this registration order matched to LighthouseTutorialStates, whose values are cast
        /// to byte to select a state.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateGwarlockTaunt));
            fsm.AddState(new FSM.State(StateGwarlockFlyAway));
            fsm.AddState(new FSM.State(StateFinished));
        }

        /// <summary>
        /// Both child animators are repositioned every frame before drawing, so changes to Position
        /// or the offsets show up at once; they share this object's render priority.
        /// </summary>
        public override void Render()
        {
            base.Render();
            lightAnim.SetPosition(Position + LightOffset);
            lightAnim.Render(GetRenderPriority());
            gwarlockTauntAnim.SetPosition(Position + GwarlockTauntOffset);
            gwarlockTauntAnim.Render(GetRenderPriority());
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            // When selected, the light and taunt are tinted red and slightly transparent;
            // otherwise they draw untinted.
            lightAnim.AnimColor = Selected ? Color.FromNonPremultiplied(255, 127, 127, 224) : Color.White;
            // Freezes the taunt preview on its middle frame, for example frame 6 of a 12-frame
            // clip.
            gwarlockTauntAnim.CurrentFrameID = gwarlockTauntAnim.CurrentAnimationFrameCount / 2;
            gwarlockTauntAnim.AnimColor = Selected ? Color.FromNonPremultiplied(255, 127, 127, 224) : Color.White;
            Renderer.Singleton.DrawRectangle(GetSelectionZone(), Selected ? Color.Red : Color.FromNonPremultiplied(255, 0, 0, 96));
            if (Selected)
            {
                // Marks the ship spawn point, Position plus ShipLaunchOffset, with an 8 by 8 box
                // centred on it.
                Renderer.Singleton.DrawBox(new Microsoft.Xna.Framework.Rectangle(-4, -4, 8, 8).OffsetExt(Position + ShipLaunchOffset), Color.Magenta);
            }
        }
        public override Microsoft.Xna.Framework.Rectangle GetSelectionZone()
        {
            // Keeps the base zone but forces a height of 64, which also sizes the rectangle drawn
            // in RenderEditor.
            var z = base.GetSelectionZone();
            z.Height = 64;
            return z;
        }
        public override void RenderDebug()
        {
            base.RenderDebug();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            lightAnim.Tick(deltaTime);
            gwarlockTauntAnim.Tick(deltaTime);

            // Sent on the first Tick that sees a spawned player; the flag is cleared only by
            // Reset.
            if (((Objects.PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0 && !starfieldSetupMessageSent)
            {
                SendMessageAll(MessageType.StarfieldHidePlanets);
                starfieldSetupMessageSent = true;
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    break;
                case FSM.StateStep.Update:
                    // The start delay does not run until the spawner holds at least one player, so
                    // a late spawn postpones the cutscene.
                    if (((Objects.PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0)
                    {
                        delayTimer -= deltaTime;
                        if (delayTimer <= 0.0f)
                        {
                            // Starts the cutscene, points the camera at this object with no
                            // offset, and sets how fast the camera moves, all before the taunt
                            // begins.
                            SendMessageAll(MessageType.CutsceneStart, new CutsceneStartMessageInfo(60.0f));

                            SendMessageAll(MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo()
                            {
                                Target = this,
                                CameraOffset = Vector2.Zero,
                                OverrideDuration = 90.0f
                            });

                            SendMessageAll(MessageType.CutsceneCameraSetMovementSettings, new CutsceneCameraSetMovementSettingsMessageInfo()
                            {
                                MinSpeed = 100.0f,
                                MaxSpeed = 500.0f,
                                Accel = 1200.0f
                            });
                            fsm.ChangeState((byte)LighthouseTutorialStates.GwarlockTaunt);
                        }
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }

        public void StateGwarlockTaunt(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    gwarlockTauntAnim.Visible = true;
                    gwarlockTauntAnim.CurrentAnimation = 7;
                    gwarlockTauntAnim.Replay();
                    gwarlockTauntLoopCounter = 0;
                    playedLaughingSound = false;
                    break;
                case FSM.StateStep.Update:
                    // The laugh waits until the taunt's current frame rectangle is on screen, then
                    // plays once.
                    if (Scene2d.Active.IsVisibleOnScreen(gwarlockTauntAnim.GetCurrentFrameRect(true)) && !playedLaughingSound)
                    {
                        AudioManager.Singleton.PlaySound(289);
                        playedLaughingSound = true;
                    }
                    // Trace with the default of 9: each of the first nine finishes of clip 7 bumps
                    // the counter, the ninth selects clip 8, and the next finish while on clip 8
                    // moves to the fly-away.
                    if (gwarlockTauntAnim.Finished)
                    {
                        if (gwarlockTauntAnim.CurrentAnimation == 8)
                        {
                            fsm.ChangeState((byte)LighthouseTutorialStates.GwarlockFlyAway);
                        }
                        else
                        {
                            ++gwarlockTauntLoopCounter;
                            if (gwarlockTauntLoopCounter >= GwarlockTauntLoopCount)
                            {
                                gwarlockTauntAnim.CurrentAnimation = 8;
                            }
                        }
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
        public void StateGwarlockFlyAway(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // The taunt figure is hidden as the ship appears at Position plus
                    // ShipLaunchOffset.
                    gwarlockTauntAnim.Visible = false;
                    // A null ship is tolerated here and in Update, which then skips the
                    // steepening.
                    ship = GameObjectPoolManager.Singleton.SpawnObject("InGameCutscene\\GwarlockShipTutorial", Position + ShipLaunchOffset) as GwarlockShip;
                    if (ship != null)
                    {
                        var sbody = ship.BodyComponent;
                        sbody.Enabled = true;
                        sbody.Displacement.Enabled = true;
                        // The ship starts at rest and accelerates up to a speed cap pointed at an
                        // angle of -10 degrees, with a length of 380.
                        sbody.Displacement.Speed = Vector3.Zero;
                        sbody.Displacement.MaxSpeed = ParisMath.Vector3FromAngle(ParisMath.DegreeToRadian(-10.0f)) * SHIP_FLY_SPEED;
                        sbody.Displacement.Acceleration = new Vector3(300.0f, 300.0f, 0.0f);
                    }
                    shipLaunchTimer = 0.0f;
                    break;
                case FSM.StateStep.Update:
                    shipLaunchTimer += deltaTime;
                    // From half a second on, the cap is re-aimed to -50 degrees, steepening the
                    // climb; it is reassigned on every Update after that.
                    if (shipLaunchTimer >= 0.5f && ship != null)
                    {
                        RigidBody sbody = ship.BodyComponent;
                        sbody.Displacement.MaxSpeed = ParisMath.Vector3FromAngle(ParisMath.DegreeToRadian(-50.0f)) * SHIP_FLY_SPEED;
                    }
                    // The wait is measured from the spawn, so a ShipLaunchWaitDuration under 0.5
                    // ends the scene before the steeper heading applies.
                    if (shipLaunchTimer >= ShipLaunchWaitDuration)
                    {
                        fsm.ChangeState((byte)LighthouseTutorialStates.Finished);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
        public void StateFinished(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // This only stops the cutscene; Finished has no Update work and no transition,
                    // so the object stays here until Reset.
                    SendMessageAll(MessageType.CutsceneStop);
                    break;
                case FSM.StateStep.Update:
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
    }
}
