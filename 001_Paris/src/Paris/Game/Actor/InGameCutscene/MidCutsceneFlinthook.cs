/*
 * Stands in for the player during a scripted moment, then hands over to a cutscene. Reset hides it
 * at InitialPosition plus HiddenOffset, hides the starfield's planets, finds the scene's
 * CutscenePlayer and blacks out the camera. The first Update of WaitToAppear fixes the camera,
 * hides the player HUD, sets up doors and fades in. The states then run in order: a curved jump to
 * InitialPosition, a landing, a surprised pose, and a fade to black that starts the cutscene and
 * deactivates most objects. When the cutscene is done, the title screen context is requested. A
 * single introTimer is zeroed on each state's Enter.
 */
using System;
using System.Linq;
using System.ComponentModel;

using Paris;
using Paris.Game.Actor.Objects;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Microsoft.Xna.Framework;
using Paris.Engine.Audio;
using Paris.Game.Effects;
using Paris.Game.Actor;
using Paris.Game.HUD;
using Paris.Game.Cutscenes;
using Paris.Game.Menu;
using Paris.System.FSM;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Paris.Engine.Graphics.Playfield;
using Paris.Game.Data;

namespace Paris.Game.Actor.InGameCutscene
{
    class MidCutsceneFlinthook : Actor2d
    {
        /// <summary>
        /// Declared in the order the handlers are added in AddStates; values are cast to byte to
        /// select a state, so keep the two matched.
        /// </summary>
        private enum States
        {
            WaitToAppear = 0,
            Appear,
            WaitForSurprise,
            Surprised,
            Finished
        }

        [Category("Class"), Description("Offset to hide the player before they appear."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Single)]
        public Vector3 HiddenOffset { get; set; }

        /// <summary>
        /// Used as an offset from the hidden start point, not from Position: the curve's control
        /// point is InitialPosition plus HiddenOffset plus CurveControlOffset.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Category("Class"), Description("Offset to hide the player before they appear.")]
        public Vector3 CurveControlOffset { get; set; }

        /// <summary>
        /// Applied to the camera in Reset and again on the first WaitToAppear Update; it is also
        /// drawn as a green marker in the editor.
        /// </summary>
        [Category("Class"), Description("Absolute position to center the camera."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Single)]
        public Vector3 CameraPosition { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Description("Duration to wait to appear"), Category("Class")]
        public float WaitToAppearDuration { get; set; }

        [Category("Class"), Description("Duration to take to appear"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Single)]
        public float AppearDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Single), Category("Class"), Description("Duration to wait to be surprised")]
        public float WaitForSurpriseDuration { get; set; }

        [Category("Class"), Description("Duration to wait before launching the next cutscene after big surprise is revealed"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Single)]
        public float WaitToLaunchCutsceneDuration { get; set; }

        public override GameRenderPriority.GamePriority GamePriority { get { return GameRenderPriority.GamePriority.PlayerHUD; } }

        AnimatedObject2d armAnimator = new AnimatedObject2d();
        /// <summary>
        /// Last animation passed to PlayAnimation; WaitForSurprise reads it to know whether the
        /// landing still has to give way to Idle.
        /// </summary>
        Player.Anims currentAnim;

        /// <summary>
        /// False until the one-time setup in the first WaitToAppear Update has run; only Reset
        /// clears it, so that setup runs once per Reset.
        /// </summary>
        private bool ready;

        /// <summary>
        /// Shared by all timed states, each of which zeroes it on Enter.
        /// </summary>
        private float introTimer;
        Vector2 jumpCurveStart;
        Vector2 jumpCurveControl;
        Vector2 jumpCurveEnd;
        /// <summary>
        /// These flags stop StateFinished from repeating the cutscene start or the context switch
        /// on later Updates; both are cleared on its Enter.
        /// </summary>
        bool cutsceneStartRequested;
        bool contextSwitchRequested;

        CutscenePlayer cutscenePlayer;

        public override void Init()
        {
            base.Init();
            armAnimator.AnimationSetPath = AnimationSet;
            armAnimator.Init();
            GameObjectPoolManager.Singleton.AddPool("GameCamera\\GameCamera", 1);
            GameObjectPoolManager.Singleton.AddPool("Triggers\\Door", 1);
        }

        public override void Reset()
        {
            base.Reset();
            PlayAnimation(Player.Anims.Idle);
            // The body is disabled so physics does not move the actor; StateAppear sets Position
            // directly.
            if (BodyComponent != null)
            {
                BodyComponent.Enabled = false;
            }
            armAnimator.Reset();
            // In the editor the actor stays where it was placed; in game it starts hidden at the
            // curve's start point.
            if (!ContextManager.Singleton.EditorMode)
            {
                Position = InitialPosition + HiddenOffset;
            }
            ready = false;
            if (!ContextManager.Singleton.EditorMode)
            {
                // Turns off planet drawing on a pooled Starfield spawned at the origin.
                var starfield = GameObjectPoolManager.Singleton.SpawnObject("Starfield", Vector3.Zero, false, false) as Starfield;
                starfield.View.DrawPlanets = false;

                var objectList = Scene2d.Active.GameObject2dList;
                // Scans every scene object for a CutscenePlayer; if there are several, the last
                // one in the list is kept, and StateFinished relies on one having been found.
                for (int i = 0; i < objectList.Count; ++i)
                {
                    var goData = objectList[i];
                    var baseGameObject = goData.gameObject;
                    var cutscenePlayer = baseGameObject as CutscenePlayer;
                    if (cutscenePlayer != null)
                    {
                        this.cutscenePlayer = cutscenePlayer;
                    }
                }

                // A fade with zero duration blacks out the screen at once, hiding the jump start
                // until WaitToAppear fades back in.
                if (Scene2d.Active.CurrentCamera != null)
                {
                    Scene2d.Active.CurrentCamera.Position = CameraPosition;
                    Scene2d.Active.CurrentCamera.Fader.StartFade(0.0f, Color.Black);
                }
            }
            fsm.SetState((byte)States.WaitToAppear);
        }
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateWaitToAppear));
            fsm.AddState(new FSM.State(StateAppear));
            fsm.AddState(new FSM.State(StateWaitForSurprise));
            fsm.AddState(new FSM.State(StateSurprised));
            fsm.AddState(new FSM.State(StateFinished));
        }
        public override void Render()
        {
            var planeZ = GetRenderPriority();
            // The arm layer copies the body's flip and frame index on each draw so the two stay in
            // step, and it is drawn before the body.
            armAnimator.HorizontalFlipped = Animator.HorizontalFlipped;
            armAnimator.CurrentFrameID = Animator.CurrentFrameID;
            armAnimator.SetPosition(Position2D);
            armAnimator.Render(planeZ + 0.000390625f); //Render behing the body
            base.Render();
        }
        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                var scene = Scene2d.Active;
                // Editor preview of the jump: the start and control points come from HiddenOffset
                // and the end is the current position; the start is replaced by the player
                // spawner's position when the scene has one.
                Vector2 start2dPos = (Position + HiddenOffset).ToVector2();
                Vector2 control2dPos = (Position + HiddenOffset + CurveControlOffset).ToVector2();
                Vector2 end2dPos = (Position).ToVector2();

                if (scene != null && scene.PlayerSpawner != null)
                {
                    start2dPos = scene.PlayerSpawner.Position2D;
                }
                for (int i = 0; i < 30; i++)
                {
                    // Passing the control point as both outer points makes the spline run from
                    // start2dPos at t = 0 to end2dPos at t = 1; 30 samples give t steps of 1/29,
                    // so i = 29 lands exactly on the end.
                    var p2d = Vector2.CatmullRom(control2dPos, start2dPos, end2dPos, control2dPos, ((float)i / (30 - 1.0f)).Clamp(0.0f, 1.0f));
                    Renderer.Singleton.DrawBox(new Rectangle(-1, -1, 2, 2).OffsetExt(p2d), Color.FromNonPremultiplied(255, 255, 255, 127));
                }
                Renderer.Singleton.DrawBox(new Rectangle(-1, -1, 2, 2).OffsetExt(end2dPos), Color.Red);
                Renderer.Singleton.DrawBox(new Rectangle(-1, -1, 2, 2).OffsetExt(control2dPos), Color.Magenta);
                Renderer.Singleton.DrawBox(new Rectangle(-1, -1, 2, 2).OffsetExt(CameraPosition), Color.LimeGreen);
            }
        }

        public void PlayAnimation(Player.Anims anim)
        {
           currentAnim = anim;
            // PLAYER_ANIM_INFO is indexed by the enum's integer value and supplies the body clip
            // and, when present, the arm clip.
            var animInfo = Player.PLAYER_ANIM_INFO[(int)currentAnim];
            Animator.CurrentAnimation = (int)animInfo.BodyAnimation;
            // Animations without arm data hide the arm layer rather than leave a stale arm clip
            // showing.
            if (animInfo.ArmAnimations != null)
            {
                armAnimator.Visible = true;
                armAnimator.CurrentAnimation = (int)animInfo.ArmAnimations.NormalAnimation;
            }
            else
            {
                armAnimator.Visible = false;
            }            
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
        }
        private void StateWaitToAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    PlayAnimation(Player.Anims.Idle);
                    introTimer = 0;
                    break;
                case FSM.StateStep.Update:
                    // One-time setup. The break after it means the timer does not advance on this
                    // Update, so the wait starts counting on the next one.
                    if (!ready)
                    {
                        // Pins the first game camera to CameraPosition with no target, no follow
                        // offset and nothing to frame, and forces it to reset to that spot.
                        var camera = Scene2d.Active.GameCameras[0];
                        camera.Position = CameraPosition;
                        camera.SwitchTarget(null);
                        camera.FollowOffset = Vector2.Zero;
                        camera.MustFrameActor = null;
                        camera.ForceReset = true;
                        var hud = (MainHUD)Scene2d.Active.HUD;
                        var playerHud = hud.PlayerHUD[0];
                        // The HUD is reset when it is initialized but not loaded, and only an
                        // initialized HUD is attached to the camera; either way it is then hidden,
                        // switched to the room and ticked once with zero time.
                        if (playerHud.Initialized)
                        {
                            if (!playerHud.Loaded)
                            {
                                playerHud.Reset();
                            }
                            camera.HUD = playerHud as GameHUD;
                        }
                        ContextManager.Singleton.RequestFadeIn(0.0f);
                        camera.Fader.StopFade(0.2f, Color.Black);
                        playerHud.Visible = false;
                        playerHud.SwitchRoom();
                        playerHud.Tick(0.0f);
                        playerHud.StopSlide();
                        var objectList = Scene2d.Active.GameObject2dList;
                        for (int i = 0; i < objectList.Count; ++i)
                        {
                            var goData = objectList[i];
                            var baseGameObject = goData.gameObject;
                            var door = baseGameObject as Door;
                            // Only doors placed in the level, not pooled ones, are changed: each
                            // gets a broken secret stash and is disabled before its spawn check
                            // and starting action are applied.
                            if (!goData.poolObject && door != null)
                            {
                                door.HasSecretStash = true;
                                door.StashBroken = true;
                                door.Enabled = false;
                                door.CheckSecretDoorSpawn();
                                door.ApplyStartingDoorAction();
                            }
                        }
                        ready = true;
                        break;
                    }
                    introTimer += deltaTime;
                    if (introTimer >= WaitToAppearDuration)
                    {
                        fsm.ChangeState((byte)States.Appear);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
        private void StateAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    PlayAnimation(Player.Anims.Jump_B);
                    introTimer = 0;
                    // Curve points are taken from InitialPosition, not the current Position, so
                    // the jump always ends where the actor was placed.
                    jumpCurveStart = (InitialPosition + HiddenOffset).ToVector2();
                    jumpCurveControl = (InitialPosition + HiddenOffset + CurveControlOffset).ToVector2();
                    jumpCurveEnd = (InitialPosition).ToVector2();
                    AudioManager.Singleton.PlaySound((int)SndID.HeroJump01);
                    break;
                case FSM.StateStep.Update:
                    introTimer += deltaTime;
                    // Time is clamped to 0..1, so the last Update lands exactly on jumpCurveEnd;
                    // for example, an AppearDuration of 0.8 with 0.4 elapsed samples t = 0.5.
                    var timeParam = (introTimer / AppearDuration).Clamp(0.0f, 1.0f);
                    // oldZ stores the Y from before this move; whenever the new Y is larger,
                    // Jump_C is played.
                    var oldZ = Position.Y;
                    // The 2D curve point replaces the whole position through ToVector3.
                    Position = Vector2.CatmullRom(jumpCurveControl, jumpCurveStart, jumpCurveEnd, jumpCurveControl, timeParam).ToVector3();
                    if (oldZ < Position.Y)
                    {
                        PlayAnimation(Player.Anims.Jump_C);
                    }
                    if (introTimer >= AppearDuration)
                    {
                        fsm.ChangeState((byte)States.WaitForSurprise);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
        private void StateWaitForSurprise(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    AudioManager.Singleton.PlaySound((int)SndID.HeroLanding01);
                    PlayAnimation(Player.Anims.Land);
                    introTimer = 0;
                    break;
                case FSM.StateStep.Update:
                    introTimer += deltaTime;
                    // Land gives way to Idle when its clip finishes. The state timer runs
                    // separately, so a WaitForSurpriseDuration shorter than the landing cuts it
                    // short.
                    if (currentAnim != Player.Anims.Idle)
                    {
                        if (Animator.Finished)
                        {
                            PlayAnimation(Player.Anims.Idle);
                        }
                    }
                    if (introTimer >= WaitForSurpriseDuration)
                    {
                        fsm.ChangeState((byte)States.Surprised);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
        private void StateSurprised(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    PlayAnimation(Player.Anims.SurprisedIdle);
                    AudioManager.Singleton.PlaySound((int)SndID.HeroSurprised);
                    introTimer = 0.0f;
                    break;
                case FSM.StateStep.Update:
                    introTimer += deltaTime;
                    // After WaitToLaunchCutsceneDuration the surprised pose ends and the fade-out
                    // begins.
                    if (introTimer >= WaitToLaunchCutsceneDuration)
                    {
                        fsm.ChangeState((byte)States.Finished);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
        private void StateFinished(FSM.StateStep stateStep, float deltaTime)
        {
            var camera = Scene2d.Active.GameCameras[0];
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Fades to black; Update waits for the fade to be full before swapping the
                    // scene over to the cutscene.
                    camera.Fader.StartFade(0.2f, Color.Black);
                    cutsceneStartRequested = false;
                    contextSwitchRequested = false;
                    break;
                case FSM.StateStep.Update:
                    if (camera.Fader.Fadestate == FadeState.Full && !cutsceneStartRequested)
                    {
                        // Starts the cutscene under full black and resets the camera to the origin
                        // with no fade.
                        cutscenePlayer.Active = true;
                        cutscenePlayer.Start();
                        cutsceneStartRequested = true;
                        camera.Position = Vector3.Zero;
                        camera.Fader.StopFade(0.0f, Color.Black);

                        var scene = Scene2d.Active;
                        // Every playfield layer except the game-object layer is forced hidden.
                        foreach (var layer in scene.Playfield.LayerList)
                        {
                            if (layer != scene.Playfield.GOLayer)
                            {
                                layer.ForceHidden = true;
                            }
                        }
                        var objectList = Scene2d.Active.GameObject2dList;
                        for (int i = 0; i < objectList.Count; ++i)
                        {
                            var goData = objectList[i];
                            var baseGameObject = goData.gameObject;
                            // This actor is only moved off to -9999, -9999 and stays active; every
                            // other non-null object except the cutscene player and the camera is
                            // set inactive.
                            if (baseGameObject == this)
                            {
                                baseGameObject.Position = new Vector3(-9999.0f, -9999.0f, 0.0f);
                            } else if(baseGameObject != null && baseGameObject != cutscenePlayer && baseGameObject != camera) {
                                baseGameObject.Active = false;
                            }
                        }
                    } else if (cutsceneStartRequested && cutscenePlayer.Cutscene.IsDone)
                    {
                        // Reached only on Updates after the cutscene start, because of the else;
                        // Condition is set on every such Update, while the context switch is
                        // requested once.
                        GameInfo.Singleton.Condition = GameInfo.GameCondition.BackToHub;
                        if (!contextSwitchRequested)
                        {
                            ContextManager.Singleton.SwitchToContext(typeof(TitleScreen).AssemblyQualifiedName);
                            contextSwitchRequested = true;
                        }
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
                default:
                    break;
            }
        }
    }
}
