/*
 * An animated decoration that is drawn and selectable only when its own environment fits the
 * active scene's environment. A missing scene, or None on either side, counts as a match. Render
 * and GetSelectionZone both ask IsUsedByCurrentEnvironment before deferring to the base class. In
 * editor mode, a new instance takes the active scene's environment as its starting value.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.GameObject;
using Paris.Engine.Scene;

namespace Paris.Game.Actor.Deco
{
    class EnvironmentToggledAnimator : AnimatedGameObject
    {
        public EnvironmentToggledAnimator()
            : base()
        {
            if (Scene2d.Active != null && ContextManager.Singleton.EditorMode)
            {
                EnvironmentType = Scene2d.Active.EnvironmentType;
            }
        }

        public override GameRenderPriority.GamePriority GamePriority => GameRenderPriority.GamePriority.BehindPlayer;

        [global::System.ComponentModel.Description("The environment for this object to appear in.")]
        [global::System.ComponentModel.Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public EnvironmentTypes EnvironmentType
        {
            get;
            set;
        }

        public override void Reset()
        {
            base.Reset();
            // Starting on a random frame between 0 and the frame count minus one keeps several
            // copies from animating in step.
            Animator.CurrentFrameID = Paris.ParisMath.GetRandom(0, Animator.CurrentAnimationFrameCount - 1);
        }

        public bool IsUsedByCurrentEnvironment()
        {
            // For example, an Ocean object in a Forest scene is hidden, while the same object in a
            // None scene is shown.
            return Scene2d.Active == null || EnvironmentType == EnvironmentTypes.None ||
                Scene2d.Active.EnvironmentType == EnvironmentTypes.None ||
                Scene2d.Active.EnvironmentType == EnvironmentType;
        }

        public override Rectangle GetSelectionZone()
        {
            if (IsUsedByCurrentEnvironment())
            {
                return base.GetSelectionZone();
            }
            // An empty zone means a hidden object cannot be picked through its selection area.
            return Rectangle.Empty;
        }

        public override void Render()
        {
            if (IsUsedByCurrentEnvironment())
            {
                base.Render();
            }
        }
    }
}
