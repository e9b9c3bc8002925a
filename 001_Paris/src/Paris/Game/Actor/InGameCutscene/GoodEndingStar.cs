/*
 * Plays the star animation once; then it fades the first camera to black and, once the fader
 * reports FadingIn, starts the scene's CutscenePlayer. At that point it resets the camera, hides
 * every playfield layer except the game object layer, deactivates the other objects, and moves
 * itself far away. From then on, Tick polls the cutscene player and, when it is done, requests the
 * final room switch in the single-player context or flags the scene for reset.
 */
using System.Collections.Generic;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.System;
using Paris.System.FSM;
using Paris.Engine;
using Paris.Engine.Graphics.Playfield;
using Paris.Game.Cutscenes;
using Paris.Game.Effects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Actor.InGameCutscene
{
    class GoodEndingStar : AnimatedGameObject
    {
        public const string PROJECT_TEMPLATE = @"InGameCutscene\GoodEndingStar";

        private CutscenePlayer cutscenePlayer;
        private bool cutsceneStartRequested;
        private bool animationFinished;

        public override void Init ()
        {
            base.Init ();
        }

        public override void Reset ()
        {
            base.Reset ();
            Animator.CurrentAnimation = 0;
            Animator.Visible = true;
            Animator.Replay ();
            cutsceneStartRequested = false;
            animationFinished = false;

            // Scans every scene object for a CutscenePlayer; if there are several, the last one in
            // the list is the one kept.
            List<GameObjectLayer.GameObjectData> goList = Scene2d.Active.GameObject2dList;
            for (int i = 0; i < goList.Count; i++) {
                GameObjectLayer.GameObjectData objectData = goList [i];
                GameObject2d gameObject = objectData.gameObject;
                CutscenePlayer p = gameObject as CutscenePlayer;
                if (p != null) {
                    cutscenePlayer = p;
                }
            }
        }

        /// <summary>
        /// A fixed priority of 0, whatever the object's position.
        /// </summary>
        public override float GetRenderPriority ()
        {
            return 0;
        }

        public override void Render ()
        {
            base.Render ();
        }
        
        public override void Tick (float deltaTime)
        {
            base.Tick (deltaTime);
            if (!cutsceneStartRequested) {
                // animationFinished latches the end of the animation, so the fade logic keeps
                // running even if Animator.Finished changes later.
                if (Animator.Finished) {
                    animationFinished = true;
                }
                if (animationFinished) {
                    GameCamera2d camera = Scene2d.Active.GameCameras [0];
                    // Starts the fade and hides the star while the fader is in neither Full nor
                    // FadingIn; the cutscene setup runs only once the fader reports FadingIn.
                    if (camera.Fader.Fadestate != FadeState.Full && camera.Fader.Fadestate != FadeState.FadingIn) {
                        camera.Fader.StartFade (0, Color.Black);
                        Animator.Visible = false;
                    } else if (camera.Fader.Fadestate == FadeState.FadingIn) {
                        cutscenePlayer.Active = true;
                        cutscenePlayer.Position = Vector3.Zero;
                        cutscenePlayer.Start ();
                        cutsceneStartRequested = true;
                        camera.SwitchTarget (null);
                        camera.FollowOffset = Vector2.Zero;
                        camera.MustFrameActor = null;
                        // The camera loses its target, offset and framed actor and is placed at
                        // the origin, matching the cutscene player's position at the origin.
                        camera.ForceReset = true;
                        camera.Position = Vector3.Zero;
                        camera.Fader.StopFade (0, Color.Black);

                        Scene2d s2d = Scene2d.Active;
                        foreach (Layer l in s2d.Playfield.LayerList) {
                            if (l != s2d.Playfield.GOLayer) {
                                l.ForceHidden = true;
                            }
                        }
                        List<GameObjectLayer.GameObjectData> goList = s2d.GameObject2dList;
                        for (int i = 0; i < goList.Count; i++) {
                            GameObject2d obj = goList [i].gameObject;
                            if (obj == this) {
                                // The star is moved far out of view instead of being deactivated
                                // like the other objects, so this Tick keeps reaching the IsDone
                                // check.
                                obj.Position = new Vector3 (-9999, -9999, 0);
                            } else if (obj != null && obj != cutscenePlayer && obj != camera) {
                                obj.Active = false;
                            }
                        }
                    }
                }
            } else {
                // Checked every frame after the start, so the room switch or reset request repeats
                // until the scene changes.
                if (cutscenePlayer.IsDone) {
                    if (ContextManager.Singleton.CurrentContext is SPGameContext)
                        ((SPGameContext)ContextManager.Singleton.CurrentContext).RequestFinalRoomSwitch (0);
                    else
                        Scene2d.Active.ShouldReset = true;
                }
            }
        }
    }
}
