/*
 * Draws a 15-slot row of perk point icons showing how many points are used, how many are available
 * and which are locked, plus a blinking preview of what a pending cost would change. Init loads
 * the icon animations, UpdateFromSave sets the used and maximum counts, and the owner sets
 * PerksCostPreview. StartChangeAnimation spawns sparkles over the slots a change touches and holds
 * the preview off for a second. Tick advances the blink and hide timers that Render reads.
 */
using Microsoft.Xna.Framework;
using Paris;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Effects;
using System;
using System.Linq;

namespace Paris.Game.Menu.Control
{
    public class PerksActiveControl : MenuObject
    {
        public Int32 PerksUsed
        {
            get;
            set;
        }
        public Int32 PerksMax
        {
            get;
            set;
        }
        public Int32 PerksCostPreview
        {
            get;
            set;
        }

        public override void Init()
        {
            base.Init();

            ContextManager context = ContextManager.Singleton;
            //Initialize the meter
            meterIconAnimData = context.LoadContent<AnimatedObject2dData>("2d\\Animations\\Menu\\PerkScreen\\Perkscreen");
            // Textures are only loaded when the animation data came back with at least one
            // animation.
            if (meterIconAnimData != null && meterIconAnimData.AnimationList.Count > 0)
            {
                meterIconAnimData.LoadTextures("2d\\Animations\\Menu\\PerkScreen\\");
            }

            PerksUsed = 0;
            PerksMax = 0;
        }

        public override void Reset()
        {
            base.Reset();

            // Restarting the blink clock makes the preview start in its visible phase.
            previewAnimateTimer = 0;
        }
        public void UpdateFromSave(SaveGame save, PlayerStatus status)
        {
            PerksUsed = save.UsedPP;
            PerksMax = status.MaxPP;

            previewAnimateTimer = 0;
        }
        /// <summary>
        /// The preview is hidden for one second even when cost is 0, so the meter shows the plain
        /// state right after a change.
        /// </summary>
        public void StartChangeAnimation(MenuParticleSystem particleSystem, Int32 cost)
        {
            hidePreviewTimer = TIME_PREVIEW_TOGGLE_WAIT;

            if (cost == 0)
                return;

            Vector3 position = ((GameObject2d)this).Position;
            // Slots are counted from the current PerksUsed: with 5 used, a cost of -2 sparkles
            // slots 3 and 4, and a cost of 3 sparkles slots 5 to 7. Slots past the 15th get none.
            for (Int32 i = 0; i < 15; ++i)
            {
                if (cost < 0 && i < PerksUsed && i >= PerksUsed + cost ||
                    cost > 0 && i >= PerksUsed && i < PerksUsed + cost)
                {
                    particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.SparkleBurst, position + PARTICLE_SPAWN_OFFSET);
                }
                // Moves one icon width per slot so each burst lands on its own icon, shifted by
                // PARTICLE_SPAWN_OFFSET.
                position.X += ICON_WIDTH;
            }
        }
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            //Tick the timers
            previewAnimateTimer += deltaTime;
            // hidePreviewTimer may go below zero; only a positive value hides the preview.
            hidePreviewTimer -= deltaTime;
        }

        public override void Render()
        {
            base.Render();

            //Draw the icons
            Renderer renderer = Renderer.Singleton;
            Vector2 position = this.Position2D;
            
            // The preview shows during the first 0.35 seconds of each 0.9 second cycle, and not at
            // all while the post-change wait runs. At 1.0 seconds, 1.0 mod 0.9 is 0.1, so it
            // shows; at 1.5 seconds the remainder is 0.6, so it is hidden.
            Int32 previewMod = PerksCostPreview;
            //We blink the next preview replacing frame
            if (previewAnimateTimer % TIME_PREVIEW_BLINK_PERIOD >= TIME_PREVIEW_SHOW_DURATION || hidePreviewTimer > 0)
            {
                previewMod = 0;
            }
            //Perk meter for active perks
            for (Int32 i = 0; i < PERK_METER_SIZE; ++i)
            {
                // Every icon except Active is drawn 3 pixels lower.
                Vector2 iconOffset = Vector2.Zero;
                // Count marks that no icon was chosen, and such a slot draws nothing.
                MeterIcons icon = MeterIcons.Count;
                //If perk is active, active perk or active cost
                if (i < PerksUsed)
                {
                    //First, if we, by any chance, are previewed to lose perks, we display these inactive
                    if (previewMod < 0 && i >= PerksUsed + previewMod)
                    {
                        // With 5 used and a preview of -2, slots 3 and 4 show the active-cost icon
                        // and slots 0 to 2 stay active.
                        iconOffset.Y = 3f;
                        icon = MeterIcons.ActiveCostPreview;
                    }
                    else
                    {
                        icon = MeterIcons.Active;
                    }
                }
                //If inactive, inactive, insufficient, or inactive cost
                else if (i < PerksMax)
                {
                    //First, if we, by any chance, are previewed to gain perks, we display it as uh.. inactive cost
                    if (previewMod > 0 && i < PerksUsed + previewMod)
                    {
                        //If we had hit max already, we display it as insufficient
                        if (PerksUsed + previewMod > PerksMax)
                        {
                            // With 5 used, 8 max and a preview of +4, the total of 9 exceeds 8, so
                            // slots 5 to 7 show as insufficient. With +2, slots 5 and 6 would show
                            // the cost-preview icon instead.
                            iconOffset.Y = 3f;
                            icon = MeterIcons.Insufficient;
                        }
                        else
                        {
                            iconOffset.Y = 3f;
                            icon = MeterIcons.InactiveCostPreview;
                        }
                    }
                    else
                    {
                        iconOffset.Y = 3f;
                        icon = MeterIcons.Inactive;
                    }
                }
                else//We might check for insufficent / insufficent locked, but It's easier to just display the first Locked lock as insufficient
                {
                    // Past the maximum, slots the preview reaches show as insufficient, with a
                    // lock on the first one at index PerksMax. With 5 used, 8 max and +4, slot 8
                    // gets the insufficient lock.
                    if (previewMod > 0 && i < PerksUsed + previewMod)
                    {
                        if (i == PerksMax)
                        {
                            iconOffset.Y = 3f;
                            icon = MeterIcons.InsufficentLock;
                        }
                        else
                        {
                            iconOffset.Y = 3f;
                            icon = MeterIcons.Insufficient;
                        }
                    }
                    else
                    {                    
                        // Without a reaching preview, the first slot past the maximum shows a lock
                        // icon and the rest a plain locked one.
                        if (i == PerksMax)
                        {
                            iconOffset.Y = 3f;
                            icon = MeterIcons.LockedLock;
                        }
                        else
                        {
                            iconOffset.Y = 3f;
                            icon = MeterIcons.Locked;
                        }
                    }
                }

                if (icon != MeterIcons.Count)
                {
                    // The icon enum indexes METER_ICON_ANIMS to pick the animation to draw.
                    meterIconAnimData.Render(position + iconOffset, (Int32)METER_ICON_ANIMS[(int)icon], 0, 0, false, false, 0.0f, 0.0f, 1f, Color.White, null);
                }
                position.X += ICON_WIDTH;
            }
            //If the preview goes past the meter, draw the overflow count
            if (PerksUsed + PerksCostPreview > PERK_METER_SIZE)
            {
                //Draw Perk count
                String perkCount = String.Format("+{0}", PerksUsed + PerksCostPreview - PERK_METER_SIZE);
                // Placed right after the last icon, 15 × 17 = 255 pixels from the start, with its
                // height taken from the inactive icon's first frame. It reads PerksCostPreview
                // directly, so it does not blink with the icons. For example, 12 used with a
                // preview of 5 shows "+2", drawn first in black one pixel lower as a shadow.
                Vector2 perkCountPosition = position + new Vector2(4, meterIconAnimData.AnimationList[(int)METER_ICON_ANIMS[(int)MeterIcons.Inactive]].frame[0].rect.Height - 5);

                renderer.DrawText(1, perkCountPosition + Vector2.UnitY, perkCount, Color.Black, Color.Transparent);
                renderer.DrawText(1, perkCountPosition, perkCount, FlinthookColors.Mint, Color.Transparent);
            }
        }

        //Here we position the particles
        private static readonly Vector3 PARTICLE_SPAWN_OFFSET = new Vector3(10, 11, 0);

        /// <summary>
        /// Entries must stay in the same order as MeterIcons, which indexes this array; Count has
        /// no entry.
        /// </summary>
        private static readonly PerkscreenAnimList[] METER_ICON_ANIMS = new PerkscreenAnimList[] 
        {    
            PerkscreenAnimList.MenusPerkpointActive,
            PerkscreenAnimList.MenusPerkpointActivecost,
            PerkscreenAnimList.MenusPerkpointInactive,
            PerkscreenAnimList.MenusPerkpointInactivecost,
            PerkscreenAnimList.MenusPerkpointLocked,
            PerkscreenAnimList.MenusPerkpointLockedlock,
            PerkscreenAnimList.MenusPerkpointInsufficient,
            PerkscreenAnimList.MenusPerkpointInsufficientlock
        };

        public enum MeterIcons
        {
	        Active,
            ActiveCostPreview,
            Inactive,
            InactiveCostPreview,
            Locked,
	        LockedLock,
	        Insufficient,
	        InsufficentLock,
            Count
        };

        /// <summary>
        /// Loaded in Init and used by Render for every icon and for placing the overflow count.
        /// </summary>
        private AnimatedObject2dData meterIconAnimData;

        //Preview animation timer
        private const float TIME_PREVIEW_SHOW_DURATION = 0.35f;
        private const float TIME_PREVIEW_BLINK_PERIOD = 0.9f;

        /// <summary>
        /// Seconds since the last reset, read modulo the blink period.
        /// </summary>
        private float previewAnimateTimer;

        private const float TIME_PREVIEW_TOGGLE_WAIT = 1f;

        /// <summary>
        /// Counts down from one second after StartChangeAnimation.
        /// </summary>
        private float hidePreviewTimer;

        /// <summary>
        /// Horizontal step between icons, shared by the particle loop and Render.
        /// </summary>
        private const Int32 ICON_WIDTH = 17;

        /// <summary>
        /// Number of slots in the meter; StartChangeAnimation loops over the same 15 slots with a
        /// literal.
        /// </summary>
        private const Int32 PERK_METER_SIZE = 15;
    }
}
