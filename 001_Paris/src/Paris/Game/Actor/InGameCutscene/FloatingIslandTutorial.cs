/*
 * Bobs a floating decoration along Y around its initial position, using the same truncated sine as
 * the cutscene ship with a phase shift taken from its render layer. StartAnimation is applied to
 * the animator as soon as it is set and again on every Reset.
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
    public class FloatingIslandTutorial : Actor2d
    {
        float hoverTimer = 0f;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Instance")]
        [Description("Starting animation for this floating island decoration")]
        public int StartAnimation
        {
            get
            {
                return startAnimation;
            }
            set
            {
                startAnimation = value;
                // Applying the value here makes a change show at once, not only after the next
                // Reset.
                Animator.CurrentAnimation = startAnimation;
            }
        }

        int startAnimation = 0;

        public FloatingIslandTutorial()
        {
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();

            hoverTimer = 0f;

            Animator.CurrentAnimation = startAnimation;
        }

        public override void Render()
        {
            base.Render();
        }

        /// <summary>
        /// Offset in seconds for each layer. With the 2-second hover period, 0.25 s is an eighth of
        /// a cycle.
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

            hoverTimer += deltaTime;
            var scale = .5f;
            // Recomputed from InitialPosition on every tick, so the offset never accumulates. The
            // result is a whole number from 0 to 6; for example, it is 3 at hoverTimer 0 with
            // offset 0.
            Position = InitialPosition + (Vector3.UnitY * ((float)(int)(Math.Sin((hoverTimer + GetHoverTimeOffset()) * 2.0 * Math.PI * scale) * 3.0 + 3.0)));

        }
    }
}
