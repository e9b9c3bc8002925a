/*
 * A menu-screen particle for a picked-up item. Setting Info chooses the item animation and the
 * container background behind it. When the base particle dies, Tick spawns a sparkle particle,
 * plays a random sound from the item's sound category, and applies the item's behaviour to the
 * player status and HUD. Status, Hud and ParticleSystem are assigned from outside after spawning.
 * Scale must be set before Info, because the Info setter copies Scale onto the animator straight
 * away. Reset reapplies the item visuals, because the base reset hides the background animator.
 */
using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Actor;
using Paris.Game.HUD;
using Paris.Engine.Audio;

namespace Paris.Game.Effects
{
    public class MenuPickupFX : ParticleFX
    {
        public const string TEMPLATE = @"FX\MenuPickupFX";
        public const string SPARKLING_FX_TEMPLATE = @"FX\MenuPickupSparklingFX";

        private ItemInfo itemInfo;

        public MenuPickupFX()
        {
            // Scale only reaches the animator inside UpdateItemAnimation, so a later change shows
            // up only on the next Info assignment or Reset.
            Scale = 1.0f;
        }

        public ItemInfo Info
        {
            get { return itemInfo; }
            set
            {
                itemInfo = value;
                // Assigning Info refreshes the visuals at once rather than waiting for a tick.
                UpdateItemAnimation();
            }
        }

        public PlayerStatus Status
        {
            get;
            set;
        }

        public SPHud Hud
        {
            get;
            set;
        }

        public MenuParticleSystem ParticleSystem
        {
            get;
            set;
        }

        public float Scale
        {
            get;
            set;
        }

        public override bool IsFinished
        {
            get
            {
                return base.IsFinished;
            }
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            UpdateItemAnimation();
        }

        public void UpdateItemAnimation()
        {
            // With no item, both layers are hidden, so a recycled particle with a cleared Info
            // draws nothing.
            if (itemInfo == null)
            {
                Animator.Visible = false;
                BackgroundAnimator.Visible = false;
                return;
            }

            // The item's animation enum value is used directly as the animator's animation index.
            Animator.CurrentAnimation = (int)itemInfo.Anim;
            Animator.Visible = true;
            Animator.Scale = Scale;

            // The container enum indexes the INFO table, so its value must be a valid index into
            // that array.
            ItemContainerInfo containerInfo = ItemContainerData.INFO[(int)itemInfo.Container];

            // A container without its own animation shows no background layer at all.
            if (containerInfo.Anim != null)
            {
                BackgroundAnimator.Visible = true;
                BackgroundAnimator.CurrentAnimation = (int)containerInfo.Anim.Value;
            }
            else
            {
                BackgroundAnimator.Visible = false;
            }

            // The offset is stored even when the background is hidden; ParticleFX.Render adds it
            // only to the background layer's position.
            BackgroundAnimatorOffset = containerInfo.ItemOffset;
        }

        public override void Tick(float deltaTime)
        {
            // The base tick runs first so that IsDead already reflects this tick's timer and loop
            // checks before the pickup effect is applied.
            base.Tick(deltaTime);

            // Apply the item effect
            if (IsDead)
            {
                if (ParticleSystem != null)
                {
                    // The sparkle is placed at the dying particle's current position and inherits
                    // its Creator.
                    ParticleFX sparklingFX = (ParticleFX)ParticleSystem.SpawnObject(MenuPickupFX.SPARKLING_FX_TEMPLATE, Position);
                    sparklingFX.Creator = Creator;
                }

                if (Info != null)
                {
                    // The item's sound category indexes the SOUNDS table, and one entry of that
                    // category's array is chosen at random.
                    SndID[] sounds = ItemSoundCategoryData.SOUNDS[(int)Info.Sound];
                    AudioManager.Singleton.PlaySound((int)sounds[ParisMath.GetRandom(0, sounds.Length - 1)], -1);

                    if (Info.ItemBehaviour != null)
                    {
                        // The behaviour receives whatever Status and Hud were assigned to this
                        // particle, usually by the spawner.
                        Info.ItemBehaviour.ApplyInMenu(Status, Hud);
                    }
                }
            }
        }
    }
}
