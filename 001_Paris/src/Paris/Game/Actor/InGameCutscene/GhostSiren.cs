/*
 * Plays a pooled, one-shot ghost siren effect through its own state machine. Each Reset starts
 * DisappearFX, which plays a separate FX animation while the siren's animator is held paused and
 * visible on its first frame. When the FX finishes, the siren animation runs. When that finishes,
 * the siren is hidden and the object sets itself inactive in Done, which IsDone reports. Allocate
 * creates a pool of one under the template path, and Spawn takes an object from it at a given
 * position.
 */
using System;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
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
using Paris.AnimationData;

namespace Paris.Game.Actor.InGameCutscene
{
    class GhostSiren : AnimatedGameObject
    {
        /// <summary>
        /// Pool key shared by Allocate and Spawn.
        /// </summary>
        public const string PROJECT_TEMPLATE = @"InGameCutscene\GhostSiren";

        AnimatedObject2d appearFX = new AnimatedObject2d();
        /// <summary>
        /// Ticked in Tick after the animations, so each state sees Finished flags from the current
        /// frame.
        /// </summary>
        Paris.System.FSM.FSM fsm = new Paris.System.FSM.FSM();
        /// <summary>
        /// Its origin is moved to the spawn position on each Reset.
        /// </summary>
        private ParticlePattern sparkParticle = new ParticlePattern(new ParticlePattern.GameObjectPoolSpawner(), ParticlePattern.ParticlePatternTypes.ShellBreak);

        private enum States
        {
            DisappearFX,
            GhostSirenAppear,
            Done
        }

        [FilePath(@"2d\Animations\", "JSON (.json)|*.json")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Ghost Appear/Disappear FX animation")]
        [Category("Class")]
        public string DisappearFXAnimationPath
        {
            // Backed by the FX animation's own path, with no separate field.
            get { return appearFX.AnimationSetPath; }
            set { appearFX.AnimationSetPath = value; }
        }

        public bool IsDone
        {
            get
            {
                // True only after the siren animation has finished, which is also when the object
                // sets itself inactive.
                return (fsm.CurrentState == (byte)States.Done);
            }
        }

        public override void Init()
        {
            base.Init();
            appearFX.Init();
            sparkParticle.Init();

            
            // States are added in the order of the States enum, whose values are cast to the state
            // ids.
            fsm.AddState(StateDisappearFX);
            fsm.AddState(StateGhostSirenAppear);
            fsm.AddState(StateDone);
            fsm.Init();
        }

        public override void Reset()
        {
            base.Reset();
            appearFX.Reset();
            // Each reset, including one on spawn, restarts the sequence from DisappearFX.
            fsm.ChangeState((byte)States.DisappearFX);

            // The origin is set before the particle reset.
            sparkParticle.InitialPosition = Position;
            sparkParticle.Reset();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            appearFX.Tick(deltaTime);
            sparkParticle.Tick(deltaTime);

            fsm.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();

            appearFX.SetPosition(Position);
            appearFX.Render(GetRenderPriority() + 0.1f); // add .1 to priority so this renders in front of the background doors
            sparkParticle.Render();
        }

        void StateDisappearFX(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    appearFX.CurrentAnimation = (int)GhostappearAnimList.GhostDisappears;
                    appearFX.Visible = true;
                    // Replaying from frame 0 and then pausing keeps the siren visible but still
                    // while the FX plays over it.
                    Animator.CurrentFrameID = 0;
                    Animator.Replay();
                    Animator.Paused = true;
                    Animator.Visible = true;

                    // The sound starts once, on entering this state.
                    AudioManager.Singleton.PlaySound((int)SndID.GhostBossGhostSiren, -1);
                    break;

                case FSM.StateStep.Update:
                    {
                        if (appearFX.Finished)
                        {
                            // The FX is hidden on the same update that the state changes, so it is
                            // not drawn over the running siren animation.
                            appearFX.Visible = false;
                            fsm.ChangeState((byte)States.GhostSirenAppear);
                        }
                        break;
                    }
                case FSM.StateStep.Exit:
                    break;
            }
        }

        void StateGhostSirenAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.Paused = false;
                    Animator.Visible = true;
                    break;

                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        Animator.Visible = false;
                        fsm.ChangeState((byte)States.Done);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        void StateDone(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // No state follows Done; only the next Reset starts the sequence again.
                    Active = false;
                    break;
                case FSM.StateStep.Update:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        public static void Allocate()
        {
            // Only one instance is pooled.
            GameObjectPoolManager.Singleton.AddPool(PROJECT_TEMPLATE, 1);
        }

        static public GhostSiren Spawn(Vector3 position)
        {
            // The pooled object is cast to GhostSiren, and Guid.Empty is passed as its id.
            return (GhostSiren)GameObjectPoolManager.Singleton.SpawnObject(PROJECT_TEMPLATE, position, Guid.Empty);
        }

    }
}
