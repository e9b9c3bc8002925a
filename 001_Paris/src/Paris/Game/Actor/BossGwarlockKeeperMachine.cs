/*
 * Stages a stationary boss-fight prop: a main sprite with a vertical beam running up to the
 * nearest ceiling, four glass bottles each holding a keeper figure, a hovering helmet and a gem,
 * all placed relative to the actor's position and given no collision, hit or attack boxes. Init
 * points every child object at the shared animation set and registers the bottle-break effect
 * pool. Reset positions the children from a fixed offset table and puts the state machine in Idle.
 * Render re-runs the ceiling ray cast only when flagged, then draws each child plus a translucent
 * black copy over it. Outside callers drive the sequence: RescueKeeper picks a bottle and a delay,
 * the glass breaks when the delay runs out, and HideRescuedKeeper plays the keeper's exit
 * animation and hides it.
 */
using System;
using Paris.Engine.Physic;
using Paris.Engine.Graphics.Animations;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.System.FSM;
using Paris.Engine.Context;
using System.ComponentModel;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    public class BossGwarlockKeeperMachine : Engine.Actor2d
    {
        /// <summary>
        /// Sizes the bottles, keepers and keeperTints arrays; Reset reads BOTTLE_DATA[i] for each
        /// bottle, so BOTTLE_DATA needs at least this many entries.
        /// </summary>
        private const int BOTTLE_COUNT = 4;
        /// <summary>
        /// Pool key that Init registers with one instance and that the rescue state spawns once,
        /// when the glass breaks.
        /// </summary>
        private const string BOTTLE_BREAK_TEMPLATE = @"FX\ParticlePatternKeeperBottleBreak";

        /// <summary>
        /// Placement for one bottle slot: offsets are added to the machine's Position, and the
        /// flips and rotation are applied to the bottle and keeper sprites in Reset.
        /// </summary>
        private class BottleInfo
        {
            public Vector3 BottleOffset       { get; set; }
            public Vector3 KeeperOffset       { get; set; }
            public float Rotation             { get; set; }
            public bool BottleHorizontalFlipped     { get; set; }
            public bool BottleVerticalFlipped       { get; set; }
            public bool KeeperHorizontalFlipped     { get; set; }
        }

        /// <summary>
        /// Slot order is the index passed to RescueKeeper: 0 is upper left and 1 upper right
        /// (negative Y, the same direction the ceiling ray travels), 2 is lower right and 3 is
        /// lower left. The two lower bottles are turned by -π/2, and slot 2 is also flipped
        /// vertically.
        /// </summary>
        private static readonly BottleInfo[] BOTTLE_DATA = new BottleInfo[]
        {
            new BottleInfo()
            {
                BottleOffset = new Vector3(-52f, -60f, 0f),
                KeeperOffset = new Vector3(-48f, -58f, 0f),
                Rotation = 0f,
                BottleHorizontalFlipped = false,
                BottleVerticalFlipped = false,
                KeeperHorizontalFlipped = false,
            },

            new BottleInfo()
            {
                BottleOffset = new Vector3(52f, -60f, 0f),
                KeeperOffset = new Vector3(48f, -58f, 0f),
                Rotation = 0f,
                BottleHorizontalFlipped = true,
                BottleVerticalFlipped = false,
                KeeperHorizontalFlipped = true,
            },

            new BottleInfo()
            {
                BottleOffset = new Vector3(52f, 44f, 0f),
                KeeperOffset = new Vector3(48f, 41f, 0f),
                Rotation = ParisMath.PI / -2f,
                BottleHorizontalFlipped = false,
                BottleVerticalFlipped = true,
                KeeperHorizontalFlipped = true,
            },

            new BottleInfo()
            {
                BottleOffset = new Vector3(-52f, 44f, 0f),
                KeeperOffset = new Vector3(-48f, 41f, 0f),
                Rotation = ParisMath.PI / -2f,
                BottleHorizontalFlipped = false,
                BottleVerticalFlipped = false,
                KeeperHorizontalFlipped = false,
            },
        };

        #region FSM related members
        /// <summary>
        /// Values are cast to byte for every fsm call in this class.
        /// </summary>
        public enum BossGwarlockKeeperMachineStates
        {
            Idle = 0,
            RescueKeeper,
            HideRescuedKeeper,
        }
        #endregion

        #region Vanilla members
        /// <summary>
        /// Beam drawn from BeamOffsetAbove up to the end point that DetectCeiling stores in
        /// EndPosition.
        /// </summary>
        private BeamAnimator beamAbove = new BeamAnimator();

        /// <summary>
        /// Grows by deltaTime in Tick and drives the sine-wave bob of the helmet in Render.
        /// </summary>
        private float helmetHoverTimer = 0f;

        /// <summary>
        /// Set by Reset and by editor moves, and cleared by Render after it re-runs DetectCeiling,
        /// so the ray cast runs at most once per request.
        /// </summary>
        private bool forceBeamRefresh = false;

        private AnimatedObject2d[] bottles = new AnimatedObject2d[BOTTLE_COUNT];
        private AnimatedObject2d[] keepers = new AnimatedObject2d[BOTTLE_COUNT];
        /// <summary>
        /// Alpha of the black overlay drawn on each keeper: 0.7 after Reset, and 0 once that
        /// keeper's bottle breaks, which turns the overlay off.
        /// </summary>
        private float[] keeperTints = new float[BOTTLE_COUNT];

        private AnimatedObject2d helmet = new AnimatedObject2d();
        private AnimatedObject2d gem = new AnimatedObject2d();
        #endregion

        public override Vector3 Position
        {
            get => base.Position;
            // Only in editor mode does a changed position flag the beam for a refresh. At runtime
            // the beam end stays wherever the last refresh put it.
            set
            {
                if (ContextManager.Singleton.EditorMode)
                {
                    if (Position != value)
                    {
                        forceBeamRefresh = true;
                    }
                }
                base.Position = value;
            }
        }

        #region Exposed to editor
        [Category("Class"), Description("Spacing for the first of the mid/fill assets above the main sprite."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)] public float BeamStartSpacingAbove { get; set; }
        [Category("Class"), Description("Spacing between each of the mid/fill assets above the main sprite."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)] public float BeamMidSpacingAbove { get; set; }
        [Category("Class"), Description("Spacing of the end asset above the main sprite."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)] public float BeamEndSpacingAbove { get; set; }
        [Category("Class"), Description("Offset of the beam that goes above the main sprite."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)] public Vector3 BeamOffsetAbove { get; set; }

        [Category("Class"), Description("Offset of helmet position of the keeper machine."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)] public Vector3 HelmetOffset { get; set; }
        [Category("Class"), Description("Offset of gem position of the keeper machine."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)] public Vector3 GemOffset { get; set; }
        #endregion

        /// <summary>
        /// Fills both arrays up front so Init, Reset, Tick and Render can index every slot without
        /// null checks.
        /// </summary>
        public BossGwarlockKeeperMachine()
        {
            for (int i = 0; i < bottles.Length; i++)
            {
                bottles[i] = new AnimatedObject2d();
                keepers[i] = new AnimatedObject2d();
            }
        }

        #region init/reset
        public override void Init()
        {
            base.Init();

            beamAbove.SetAnimationPaths(AnimationSet);
            beamAbove.Init();

            MegaBigExplosionFX.AllocateInstances(3); // warlock's a boss. might as well pre-alloc some memory.

            for (int i = 0; i < bottles.Length; i++)
            {
                AnimatedObject2d bottle = bottles[i];
                AnimatedObject2d keeper = keepers[i];

                bottle.AnimationSetPath = AnimationSet;
                bottle.Init();

                keeper.AnimationSetPath = AnimationSet;
                keeper.Init();
            }

            helmet.AnimationSetPath = AnimationSet;
            helmet.Init();

            gem.AnimationSetPath = AnimationSet;
            gem.Init();

            // Registers one pooled break effect.
            GameObjectPoolManager.Singleton.AddPool(BOTTLE_BREAK_TEMPLATE, 1);
        }

        /// <summary>
        /// Rebuilds the whole prop: a motionless, non-colliding body, children placed from
        /// BOTTLE_DATA, and Idle state. It reads HelmetOffset, GemOffset and AnimationSet-backed
        /// children, so it expects Init to have run.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            beamAbove.Reset();
            beamAbove.MidAnimator.Visible = true;
            beamAbove.EndAnimator.Visible = true;
            beamAbove.RepeatedAxis = BeamAnimator.Axis.Y;

            if (this.BodyComponent != null)
            {
                // Zeroes the collision mask and all motion, and sets LinkIgnore, so the machine
                // stays put and nothing collides with it.
                BodyComponent.CollisionType = CollisionMask.None;

                BodyComponent.Displacement.Acceleration = Vector3.Zero;
                BodyComponent.Displacement.Speed = Vector3.Zero;
                BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                BodyComponent.LinkIgnore = true;
            }

            for (int i = 0; i < bottles.Length; i++)
            {
                AnimatedObject2d bottle = bottles[i];
                AnimatedObject2d keeper = keepers[i];
                BottleInfo info = BOTTLE_DATA[i];

                bottle.Reset();
                bottle.SetPosition(Position + info.BottleOffset);
                bottle.HorizontalFlipped = info.BottleHorizontalFlipped;
                bottle.VerticalFlipped = info.BottleVerticalFlipped;
                bottle.Rotation = info.Rotation;
                // Animation numbers here and below index animations in the shared AnimationSet.
                bottle.CurrentAnimation = 1;

                keeper.Reset();
                keeper.SetPosition(Position + info.KeeperOffset);
                keeper.CurrentAnimation = 5;
                keeper.HorizontalFlipped = info.KeeperHorizontalFlipped;
                // Every keeper starts darkened by a 70% black overlay.
                keeperTints[i] = 0.7f;
            }

            // The last slot's keeper starts hidden, while its bottle still appears.
            keepers[BOTTLE_COUNT - 1].Visible = false;

            helmet.Reset();
            helmet.SetPosition(Position + HelmetOffset);
            helmet.CurrentAnimation = 2;
            helmetHoverTimer = 0f;

            gem.Reset();
            gem.SetPosition(Position + GemOffset);
            gem.CurrentAnimation = 20;

            Animator.CurrentAnimation = 6;
            beamAbove.MidAnimator.CurrentAnimation = 7;
            beamAbove.EndAnimator.CurrentAnimation = 8;

            // The ray is built once and reused on later resets; it tests only PLATFORM collision,
            // skips fall-through and playfield bodies, and skips the two playfield layers masked
            // out.
            if (ray == null)
            {
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.ALL, PlayfieldMask.ALL & ~(PlayfieldMask.LOWERBACKGROUND | PlayfieldMask.ABOVESKYHEAVENSPHERE), CollisionMask.PLATFORM);
                ray.IgnoreFallThru = true;
                ray.IgnorePlayfieldBodies = true;
            }

            // Reassigned on every reset so the cast never stops on the machine's own body.
            ray.IgnoreBody = BodyComponent;
            forceBeamRefresh = true;

            fsm.SetState((byte)BossGwarlockKeeperMachineStates.Idle);
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateRescueKeeper));
            fsm.AddState(new FSM.State(StateHideRescuedKeeper));
        }

        /// <summary>
        /// The four box overrides return empty boxes and None masks, so the machine can neither be
        /// hit nor deal damage.
        /// </summary>
        public override Rectangle GetAttackBox()
        {
            return Rectangle.Empty;
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.None;
        }

        public override Rectangle GetVulnerabilityBox()
        {
            return Rectangle.Empty;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.None;
        }

        public override bool ShouldPersistGroupSwitch()
        {
            return true;
        }
        #endregion

        //above only
        private bool DetectCeiling()
        {
            // Casts 3000 units straight up from the beam origin. On a hit, the beam ends at the
            // hit point. On a miss, the far end is clamped to the collision layer bounds with a
            // 64-unit margin: for example, a start at Y=500 gives an end at Y=-2500, which is
            // clamped to -64. Both paths return false, and Render ignores the result.
            Vector2 start = Position2D + ParisMath.ToVector2(BeamOffsetAbove);
            Vector2 end = start + -Vector2.UnitY * 3000f;

            ray.Start = start;
            ray.End = end;
            ray.TestMask = DirectionTests.ALL;
            Vector2 overridePos = Vector2.Zero;

            if (Scene2d.Active.CollisionManager.RayCast(ray, out overridePos))
            {
                beamAbove.EndPosition = overridePos;
                return false;
            }

            TileLayer cl = Scene2d.Active.Playfield.CollisionLayer;
            end.X = ParisMath.Clamp(end.X, -64f, cl.Width * cl.TileScale + 64);
            end.Y = ParisMath.Clamp(end.Y, -64f, cl.Height * cl.TileScale + 64);

            beamAbove.EndPosition = end;
            return false;
        }

        #region Rendering
        public override void Render()
        {
            // The ceiling cast runs here and not every frame; it repeats only after Reset or an
            // editor move sets the flag.
            if (forceBeamRefresh)
            {
                DetectCeiling();
                forceBeamRefresh = false;
            }

            base.Render();

            // Colors go back to white every frame, so any tint applied elsewhere lasts one frame
            // at most.
            Animator.AnimColor = Color.White;
            beamAbove.SetAnimColor(Color.White);

            if (beamAbove.Visible)
            {
                beamAbove.Priority = GetRenderPriority();
                // Start point and spacings are reapplied every frame, so edits to the offset or
                // spacing properties show at once, while the end point waits for the next refresh.
                beamAbove.StartPosition = Position2D + ParisMath.ToVector2(BeamOffsetAbove);
                beamAbove.StartSpacing = BeamStartSpacingAbove;
                beamAbove.MidSpacing = BeamMidSpacingAbove;
                beamAbove.EndSpacing = BeamEndSpacingAbove;
                beamAbove.Render();
            }

            for (int i = 0; i < bottles.Length; i++)
            {
                AnimatedObject2d bottle = bottles[i];
                AnimatedObject2d keeper = keepers[i];

                bottle.Render(GetRenderPriority());
                keeper.Render(GetRenderPriority());

                // A second pass draws the same frame in black at keeperTints[i] alpha over the
                // keeper to darken it. A tint of 0 after a rescue skips this pass.
                if (keeperTints[i] > 0f)
                {
                    keeper.Render(
                        keeper.Position2D,
                        GetRenderPriority(),
                        keeper.CurrentAnimation,
                        keeper.CurrentFrameID,
                        1,
                        keeper.HorizontalFlipped,
                        keeper.VerticalFlipped,
                        new Color(Color.Black, keeperTints[i]));
                }
            }

            // Flip is forced each frame. The position bobs by sin(t·3)·3, which is ±3 units on Y
            // with a period of about 2.09 seconds of accumulated deltaTime.
            helmet.HorizontalFlipped = true;
            helmet.SetPosition(Position + HelmetOffset + (float)Math.Sin(helmetHoverTimer * 3f) * 3f * Vector3.UnitY);
            helmet.Render(GetRenderPriority());
            // The helmet and the gem always get a fixed 70% black overlay, unlike the keepers,
            // whose overlay can be cleared.
            helmet.Render(
                helmet.Position2D,
                GetRenderPriority(),
                helmet.CurrentAnimation,
                helmet.CurrentFrameID,
                1,
                helmet.HorizontalFlipped,
                helmet.VerticalFlipped,
                new Color(Color.Black, 0.7f));

            // Gem is re-placed every frame so it follows the machine if it moves.
            gem.SetPosition(Position + GemOffset);
            gem.Render(GetRenderPriority());
            gem.Render(
                gem.Position2D,
                GetRenderPriority(),
                gem.CurrentAnimation,
                gem.CurrentFrameID,
                1,
                gem.HorizontalFlipped,
                gem.VerticalFlipped,
                new Color(Color.Black, 0.7f));
        }
        #endregion

        /// <summary>
        /// Advances every child animator and the hover clock. Rescue timing advances in the state
        /// handlers that the base tick presumably runs.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            beamAbove.Tick(deltaTime);

            for (int i = 0; i < bottles.Length; i++)
            {
                bottles[i].Tick(deltaTime);
                keepers[i].Tick(deltaTime);
            }

            helmet.Tick(deltaTime);
            gem.Tick(deltaTime);

            helmetHoverTimer += deltaTime;
        }

        #region Rescue Keeper
        /// <summary>
        /// Shared by both rescue states: the slot chosen by RescueKeeper, elapsed time against the
        /// requested delay, and one-shot flags for the smash and the exit.
        /// </summary>
        private int rescueKeeperIndex = 0;
        private float rescueKeeperTimer = 0f;
        private float rescueKeeperDuration = 0f;
        private bool rescueSmashedGlass = false;
        private bool rescueTeleported = false;
        private RayCastInfo ray;

        public bool IsRescuingKeeper => fsm.IsInState((byte)BossGwarlockKeeperMachineStates.RescueKeeper);

        /// <summary>
        /// Index must be in 0..BOTTLE_COUNT-1, because both rescue states index keepers and bottles
        /// with it. Duration is measured in the same units as deltaTime and counted in the UPDATE
        /// step.
        /// </summary>
        public void RescueKeeper(int index, float duration)
        {
            rescueKeeperIndex = index;
            rescueKeeperDuration = duration;
            fsm.ChangeState((byte)BossGwarlockKeeperMachineStates.RescueKeeper);
        }

        /// <summary>
        /// Ignored once the exit animation has started for the current rescue, so a repeated call
        /// cannot restart it. The flag clears again in the RescueKeeper INIT step.
        /// </summary>
        public void HideRescuedKeeper()
        {
            if (!rescueTeleported)
            {
                fsm.ChangeState((byte)BossGwarlockKeeperMachineStates.HideRescuedKeeper);
            }
        }

        /// <summary>
        /// Hides the helmet only; Render still calls its render methods each frame.
        /// </summary>
        public void HideHelmet()
        {
            helmet.Visible = false;
        }

        /// <summary>
        /// Idle handles every step as a no-op.
        /// </summary>
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT: break;
                case FSM.StateStep.ENTER: break;
                case FSM.StateStep.UPDATE: break;
                case FSM.StateStep.EXIT: break;
            }
        }

        private void StateRescueKeeper(FSM.StateStep stateStep, float deltaTime)
        {
            AnimatedObject2d keeper = keepers[rescueKeeperIndex];
            AnimatedObject2d bottle = bottles[rescueKeeperIndex];

            switch (stateStep)
            {
                // Clears the timer and both flags so every rescue starts fresh.
                case FSM.StateStep.INIT:
                    rescueKeeperTimer = 0f;
                    rescueSmashedGlass = false;
                    rescueTeleported = false;
                    break;
                case FSM.StateStep.ENTER: break;
                case FSM.StateStep.UPDATE:
                    rescueKeeperTimer += deltaTime;

                    // Fires once: with duration 1.5 at 60 ticks per second, the smash happens on
                    // the 90th update, and rescueSmashedGlass stops it from firing again. The
                    // state then stays in RescueKeeper until HideRescuedKeeper is called.
                    if (rescueKeeperTimer >= rescueKeeperDuration && !rescueSmashedGlass)
                    {
                        bottle.CurrentAnimation = 0;
                        keeper.CurrentAnimation = 3;
                        // Removes the darkening so the freed keeper shows at full color.
                        keeperTints[rescueKeeperIndex] = 0f;

                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(1f, 1f), 0.2f);
                        // Shake, lower-layer flash, particle burst at the keeper and sound all
                        // fire on the same frame as the smash.
                        Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.LOWER, Color.White, Color.White, 0f, 0.8f, 0.6f);
                        GameObjectPoolManager.Singleton.SpawnObject(BOTTLE_BREAK_TEMPLATE, ParisMath.ToVector3(keeper.Position2D), true, true);

                        AudioManager.Singleton.PlaySound((byte)SndID.BottleBreak, -1);
                        rescueSmashedGlass = true;
                    }
                    break;
                case FSM.StateStep.EXIT: break;
            }
        }

        /// <summary>
        /// Acts on the slot from the most recent RescueKeeper call.
        /// </summary>
        private void StateHideRescuedKeeper(FSM.StateStep stateStep, float deltaTime)
        {
            AnimatedObject2d keeper = keepers[rescueKeeperIndex];
            AnimatedObject2d bottle = bottles[rescueKeeperIndex];

            switch (stateStep)
            {
                case FSM.StateStep.INIT: break;
                case FSM.StateStep.ENTER:
                    // Starts the keeper's exit animation and sets rescueTeleported, which blocks
                    // further HideRescuedKeeper calls.
                    keeper.CurrentAnimation = 4;
                    AudioManager.Singleton.PlaySound((byte)SndID.Gwarlockdisappears, -1);
                    rescueTeleported = true;
                    break;
                case FSM.StateStep.UPDATE:
                    // Waits for the exit animation to report Finished, then hides the keeper and
                    // returns to Idle. The bottle keeps its broken animation.
                    if (keeper.Finished)
                    {
                        keeper.Visible = false;
                        fsm.ChangeState((byte)BossGwarlockKeeperMachineStates.Idle);
                    }
                    break;
                case FSM.StateStep.EXIT: break;
            }
        }
        #endregion
    }
}
