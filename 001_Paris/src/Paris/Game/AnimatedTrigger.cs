/*
 * Pairs a trigger with its own AnimatedObject2d and passes each lifecycle call to it after the
 * trigger's own. Init hands it the AnimationSet path, Reset and Tick keep it at the trigger's
 * position, and Render draws it at the trigger's render priority.
 */
using System.ComponentModel;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game
{
    /// <summary>
    /// Trigger drawn with an animation set, such as a switch the player hits.
    /// </summary>
    public class AnimatedTrigger : Trigger
    {
        public AnimatedTrigger()
        {
            Animator = new AnimatedObject2d();
        }

        [Category("Class")]
        [Description("Animation set drawn for the trigger")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public string AnimationSet { get; set; }

        public AnimatedObject2d Animator { get; private set; }

        public override void Init()
        {
            base.Init();
            // Assigned just before Animator.Init, so a later change to AnimationSet only reaches
            // the animator at the next Init.
            Animator.AnimationSetPath = AnimationSet;
            Animator.Init();
        }

        public override void Reset()
        {
            base.Reset();
            Animator.Reset();
            Animator.SetPosition(Position);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // Copied every tick before the animator ticks, so the drawing follows a moving
            // trigger.
            Animator.SetPosition(Position);
            Animator.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
            Animator.Render(GetRenderPriority());
        }
    }
}
