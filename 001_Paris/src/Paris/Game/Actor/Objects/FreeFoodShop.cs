/*
 * Runs an item machine whose top is sealed by a bubble barrier and whose food pickup stays
 * disabled until that bubble pops. Init preloads one barrier, one pickup and one falling-top
 * effect. Reset spawns the barrier and the pickup, wiring the barrier's pop callback to
 * OnBubblePop. OnBubblePop hides the top sprite, throws a falling-top effect and enables the
 * pickup. The top part is drawn in Render at the object's priority, while the main animator is
 * drawn only in RenderOverlay.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System;

namespace Paris.Game.Actor.Objects
{
    class FreeFoodShop : Actor2d
    {
        #region Render mode category
        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Offset for the bubble")]
        public Vector3 BubbleOffset
        {
            get; set;
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Offset for the food")]
        public Vector3 FoodSpawnOffset
        {
            get; set;
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Top Fall Impulse")]
        public Vector3 TopFallImpulse
        {
            get; set;
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Top Fall Max Speed")]
        public Vector3 TopFallMaxSpeed
        {
            get; set;
        }

        /// <summary>
        /// Key looked up in GameInfo's item index to choose which pickup is spawned; defaults to
        /// Food2.
        /// </summary>
        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Type of item in the free food machine.")]
        public Data.ItemIdentifier FreeItem { get; set; }

        #endregion

        /// <summary>
        /// Second animator on the same animation set, playing animation 1 for the sealed top.
        /// </summary>
        private AnimatedObject2d topPart = new AnimatedObject2d();
        private Barrier barrier = null;
        private Pickup foodPickup = null;

        public FreeFoodShop()
            : base()
        {
            TopFallImpulse = new Vector3(0, -10, 0);
            TopFallMaxSpeed = new Vector3(0, 20, 0);

            FreeItem = new Data.ItemIdentifier("Food2");
        }

        public override void Init()
        {
            base.Init();

            topPart.AnimationSetPath = this.Animator.AnimationSetPath;
            topPart.Init();

            topPart.CurrentAnimation = 1;

            // Preallocates the barrier, pickup and effect that Reset and OnBubblePop spawn.
            GameObjectPoolManager.Singleton.AddPool(Barrier.PROJECT_TEMPLATES[0], 1);
            GameObjectPoolManager.Singleton.AddPool("Pickup\\Pickup", 1); //Preloads the food pickup
            GameFX.AllocateFX(GameFX.Types.FreeFoodTop, 1);
        }

        public override void Reset()
        {
            base.Reset();

            topPart.Visible = true;

            // The bubble spawns at BubbleOffset, is marked vulnerable to the hook and linked to
            // this shop, and its pop callback frees the food.
            barrier = GameObjectPoolManager.Singleton.SpawnObject(Barrier.PROJECT_TEMPLATES[0], this.Position + BubbleOffset, false, false) as Barrier;
            if (barrier != null)
            {
                barrier.VulnerableToHook = true;
                barrier.Link = this;
                barrier.OnBubblePop = OnBubblePop;
                barrier.ExtraRenderPriority = 0.1f;
            }

            // Spawn a food pickup
            foodPickup = Pickup.SpawnOne(this, this.Position + FoodSpawnOffset, GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey[FreeItem.Key]]);
            if (foodPickup != null)
            {
                foodPickup.IsTreasure = true;
                foodPickup.IsDisabled = true;
                foodPickup.OverrideObjectPriority = this.ClassPriority - 1;
                foodPickup.UpdatePriority();
            }

            if(this.BodyComponent != null)
            {
                this.BodyComponent.CollisionType = Engine.Physic.CollisionMask.Playfield;
                this.BodyComponent.PlayfieldType = Engine.Physic.PlayfieldMask.Normal;
            }

            Animator.Replay();
            topPart.Replay();
        }

        /// <summary>
        /// Draws only the top part here, without base.Render; the main animator is drawn in
        /// RenderOverlay instead.
        /// </summary>
        public override void Render()
        {
            topPart.SetPosition(this.Position);
            topPart.Render(this.GetRenderPriority());
        }

        public override void RenderOverlay()
        {
            base.RenderOverlay();

            Animator.Render();
        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            if (this.Selected)
            {
                // Editor markers: blue at the bubble spawn point and red at the food spawn point.
                Engine.Graphics.Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + this.BubbleOffset), 1, Color.Blue);
                Engine.Graphics.Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + this.FoodSpawnOffset), 1, Color.Red);
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            topPart.Tick(deltaTime);
        }

        private void OnBubblePop()
        {
            topPart.Visible = false;

            // The falling top is a separate effect thrown with TopFallImpulse and limited by
            // TopFallMaxSpeed, replacing the hidden top sprite.
            GameFX fxPart = GameFX.Spawn(GameFX.Types.FreeFoodTop, this.Position);
            fxPart.Throw(TopFallImpulse, TopFallMaxSpeed);

            if(foodPickup != null)
            {
                // Enabling the pickup and clearing its priority override releases it from the
                // machine.
                foodPickup.IsDisabled = false;
                foodPickup.OverrideObjectPriority = 0;
                foodPickup.UpdatePriority();
            }
        }
    }
}
