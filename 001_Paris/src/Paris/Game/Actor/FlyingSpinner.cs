/*
 * Drives a hovering enemy built from four parallel segments (main body, ball, head and time
 * shield). Each segment pairs one animator and one rigid body, and both lists are indexed by
 * BodySegments. Init builds both lists and Reset sets their physics and facing. Tick advances all
 * animators each frame and switches the ball's attack box or the shield's visibility by the
 * scene's speed ratio. The state machine alternates Idle and Turn while HandleMovement moves the
 * bodies up and down. DoDamage deflects most hits unless time is slowed and the ball misses the
 * attacker.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;
using Paris.Engine.Context;
using Paris.Engine.Audio;
using System.Collections.Generic;
using System.ComponentModel;

namespace Paris.Game.Actor {
	/// <summary>
	/// Implements IObjectWithMultipleBodyComponents so the shield, head and ball bodies are exposed
	/// alongside the inherited BodyComponent.
	/// </summary>
	public class FlyingSpinner : Enemy, IObjectWithMultipleBodyComponents {
		// Attributes
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[Category("Class"), Description("The max speed to hover up and down")]
		public float HoverSpeed { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[Category("Class"), Description("The rate of change of the hover speed")]
		public float HoverAccel { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[Category("Class"), Description("Time to pause movement before reversing starts.")]
		public float HoverPauseDuration { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[Category("Class"), Description("Time to move up before pausing and the hover direction reverses.")]
		public float HoverReverseDuration { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[Category("Class"), Description("Initial delay before the enemy's first attack.")]
		public float InitialDelay { get; set; }
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[Category("Class"), Description("Delay after each of the enemy's attack.")]
		public float ShootDelay { get; set; }

		/// <summary>
		/// Offset from Position; Init copies it into the TimeShield body, and the editor and debug
		/// views draw it in magenta.
		/// </summary>
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.All)]
		[Category("Class"), Description("Collision box for the solid part of the flying spinner.")]
		public Rectangle TimeShieldCollisionBox { get; set; }

		public override bool FacePlayerOnStart {
			get { return true; }
		}

		public List<RigidBody> BodyComponents {
			get { return bodyComponents; }
		}

		public override bool HasDynamicBoxes {
			get { return true; }
		}

		/// <summary>
		/// Moves every segment body along with the object, including index 0, so segments stay
		/// aligned whenever something outside the class repositions it.
		/// </summary>
		public override Vector3 Position {
			get { return base.Position; }
			set {
				base.Position = value;
				for (int i = 0; i < bodyComponents.Count; ++i) {
					bodyComponents[i].Position = Position;
				}
			}
		}

		// Implementation
		public FlyingSpinner() {
			// Sizes both lists for one entry per segment, since Init fills them in BodySegments
			// order.
			animators.Capacity = (int)BodySegments.Count;
			bodyComponents.Capacity = (int)BodySegments.Count;
			viewDistance.Width = 1000;
			viewDistance.Height = 900;
			// Centres the 1000 by 900 view zone on the object: X becomes -500 and Y becomes -450.
			viewDistance.X = -viewDistance.Width / 2;
			viewDistance.Y = -viewDistance.Height / 2;
			HoverSpeed = 100;
			HoverAccel = 80;
			HoverPauseDuration = 0.5f;
			HoverReverseDuration = 0.35f;
			InitialDelay = 2;
			ShootDelay = 10;
		}

		public override void Init() {
			base.Init();

			// Index 0 must be the inherited Animator so the main segment shares it; the other
			// segments get their own animators.
			animators.Clear();
			animators.Add(Animator); // Main
			for (int i = 1; i < (int)BodySegments.Count; ++i) {
				animators.Add(new AnimatedObject2d());
			}

			// Added in enum order (Main, Ball, Head, TimeShield). The ball starts with an empty
			// rect because Tick rebuilds it from the animation's attack box, and the head copies
			// the main collision rect.
			bodyComponents.Clear();
			bodyComponents.Add(BodyComponent);
			bodyComponents.Add(new RigidBody(this, Rectangle.Empty));
			bodyComponents.Add(new RigidBody(this, BodyComponent.CollisionRect));
			bodyComponents.Add(new RigidBody(this, TimeShieldCollisionBox));

			for (int i = 0; i < bodyComponents.Count; ++i) {
				RigidBody body = bodyComponents[i];
				AnimatedObject2d animator = animators[i];

				// Every segment loads the same animation set and picks its own clip later by
				// index.
				animator.AnimationSetPath = AnimationSet;
				animator.Init();
			}

			UpdateViewZone(ViewDistance);
		}

		public override void Reset() {
			base.Reset();

			{
				// The main body never moves on its own here; only the secondary bodies receive
				// hover speed and acceleration.
				RigidBody body = BodyComponent;
				body.Displacement.MaxSpeed = Vector3.Zero;
				body.Displacement.Acceleration = Vector3.Zero;
				body.Displacement.Speed = Vector3.Zero;
				body.CollisionType = CollisionMask.Type131a;
				body.CollideWith = CollisionMask.None;
				body.LinkIgnore = true;
			}

			hoverTimer = 0;
			// Starting in the pause phase with direction false means the first pause expiry flips
			// direction to true, so the first move uses a negative Y max speed.
			hoverPauseTimer = HoverPauseDuration;
			hoverDirection = false;
			// Starts at 1 so the main body keeps the settings applied just above.
			for (int i = 1; i < bodyComponents.Count; ++i) {
				RigidBody body = bodyComponents[i];
				body.Reset();
				body.Enabled = true;
				body.Position = Position;
				body.Displacement.MaxSpeed = HoverSpeed * Vector3.UnitY;
				body.Displacement.Acceleration = HoverAccel * Vector3.UnitY;
				body.Displacement.Speed = Vector3.Zero;
				body.CollisionType = CollisionMask.Type131a;
				body.CollideWith = CollisionMask.None;
				body.LinkIgnore = true;

				if (i == (int)BodySegments.Main) {
					body.CollideWith = CollisionMask.None;
					body.CollideWithTiles = PlayfieldMask.None;
				}

				AnimatedObject2d animator = animators[i];
				animator.Reset();
				animator.SetPosition(body.Position);
			}

			// Facing begins from FaceRightOnStart, then is overridden to face the target when one
			// is found.
			animators[(int)BodySegments.Main].HorizontalFlipped = !FaceRightOnStart;
			if (FacePlayerOnStart && UpdateTarget(true)) {
				animators[(int)BodySegments.Main].HorizontalFlipped = !IsTargetOnRight();
			}

			attackTimer = InitialDelay;

			animators[(int)BodySegments.Head].HorizontalFlipped = animators[(int)BodySegments.Main].HorizontalFlipped;

			// Caches the scene's speed ratio; Tick, DoDamage and IsBodyVulnerable read this copy
			// to decide whether time is slowed.
			speedRatio = Scene2d.Active.SpeedRatio;
			ApplyTimeShieldChanges(bodyComponents[(int)BodySegments.TimeShield]);

			attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.Contact) {
				DamageID = int.MinValue		// prevent passthrough locking
			};

			StopZoneDamage();

			UpdateBallAnimatorFacing(!animators[(int)BodySegments.Main].HorizontalFlipped);

			// Idle is entered last, after every segment, animator and clip has been set up.
			fsm.SetState((byte)FlyingSpinnerStates.Idle);
		}

		/// <summary>
		/// Left empty so the base class never turns on zone damage for this enemy.
		/// </summary>
		protected override void StartZoneDamage() {
			// Do nothing
		}

		public override void Uninit() {
			base.Uninit();

			// Only secondary bodies are destroyed; index 0 is the inherited BodyComponent, and the
			// lists are cleared afterwards so Init can rebuild them.
			for (int i = 1; i < bodyComponents.Count; ++i) {
				if (bodyComponents[i] != null) {
					bodyComponents[i].Destroy();
					bodyComponents[i] = null;
				}
				animators[i].Uninit();
			}

			bodyComponents.Clear();
			animators.Clear();
		}

		public override void OnGroupActivated() {
			base.OnGroupActivated();

			// Each body is registered with the collision manager separately, so all four must be
			// invalidated when the group changes.
			foreach (RigidBody body in bodyComponents) {
				Scene2d.Active.CollisionManager.InvalidateRigidBody(body);
			}
		}

		public override void OnGroupDeactivated() {
			base.OnGroupDeactivated();

			foreach (RigidBody body in bodyComponents) {
				body.Enabled = false;
				Scene2d.Active.CollisionManager.InvalidateRigidBody(body);
			}
		}

		// FSM
		protected override void AddStates() {
			base.AddStates();

			// Registers the Turn handler in addition to the states the base class adds.
			fsm.AddState(new FSM.State(StateTurn));
		}

		public override void Freeze(float duration, bool friendly) {
			bool wasFrozen = IsFrozen;

			base.Freeze(duration, friendly);

			// The states are saved only on the transition into freeze, so a second Freeze during
			// an active one cannot overwrite them with the already-disabled values.
			if (IsFrozen && !wasFrozen) {
				// The main segment's previous state comes from the base class's single saved
				// value.
				freezePreviousRigidBodyStates[(int)BodySegments.Main] = freezePreviousRigidBodyState;
				for (int i = 1; i < (int)BodySegments.Count; ++i) {
					freezePreviousRigidBodyStates[i] = bodyComponents[i].Displacement.Enabled;
					bodyComponents[i].Displacement.Enabled = false;
				}
			}
		}

		public override void Tick(float deltaTime) {
			// Sampled before base.Tick so the tick in which the freeze ends can restore the
			// displacement states saved by Freeze.
			bool wasFrozen = IsFrozen;

			base.Tick(deltaTime);

			if (IsFrozen) {
				// No animations or movements
				return;
			}

			if (wasFrozen && !IsFrozen) {
				for (int i = 1; i < (int)BodySegments.Count; ++i) {
					bodyComponents[i].Displacement.Enabled = freezePreviousRigidBodyStates[i];
				}
			}

			// Update attack box intersection and half-speed

			bool forceUpdateTimeShield = false;
			// Uses the ratio cached from the previous tick; the refresh below takes effect on the
			// next tick.
			bool isAttackBoxActive = speedRatio < 1;

			// Time control continuation handling
			if (speedRatio != Scene2d.Active.SpeedRatio) {
				speedRatio = Scene2d.Active.SpeedRatio;
				forceUpdateTimeShield = false;
			}

			// Multipart animators and collisions updating
			for (int i = 0; i < animators.Count; ++i) {
				AnimatedObject2d animator = animators[i];
				RigidBody body = bodyComponents[i];

				animator.Tick(deltaTime);

				switch ((BodySegments)i) {
					// The ball's collision rect is rebuilt every tick from the animator's attack
					// box, shifted to be relative to the animator position. The ball only collides
					// and shows while time is slowed.
					case BodySegments.Ball: {
							// Attack Box
							body.CollisionRect = animator.GetAttackBox().OffsetExt(-animator.Position2D);
							body.Enabled = isAttackBoxActive;
							animator.Visible = isAttackBoxActive;
							Scene2d.Active.CollisionManager.InvalidateRigidBody(body);
						}
						break;

					// The shield is the reverse of the ball: it is shown only while time runs at
					// normal speed.
					case BodySegments.TimeShield: {
							// Solid Body
							animator.Visible = !isAttackBoxActive;

							if (forceUpdateTimeShield) {
								ApplyTimeShieldChanges(body);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Forces the collision manager to re-read the body after its rect or flags change.
		/// </summary>
		public void ApplyTimeShieldChanges(RigidBody body) {
			Scene2d.Active.CollisionManager.InvalidateRigidBody(body);
		}

		public override void Render() {
			Scene2d scene = Scene2d.Active;

			// In the editor no state machine runs, so facing and ball clips are set here from
			// FaceRightOnStart.
			if (ContextManager.Singleton.EditorMode) {
				// Setup initial animations
				for (int i = 0; i < bodyComponents.Count; ++i) {
					switch ((BodySegments)i) {
						case BodySegments.Ball:
						case BodySegments.TimeShield:
							break;

						default:
							animators[i].HorizontalFlipped = !FaceRightOnStart;
							break;
					}
				}
				UpdateBallAnimatorFacing(!animators[(int)BodySegments.Main].HorizontalFlipped);
			}

			// Custom background render, manually render the animator first, they need to be shown as the backdrop behind the active ghost images
			if (!ContextManager.Singleton.EditorMode && !fsm.IsInState((byte)FlyingSpinnerStates.Dead) && !IsDead && !IsDying && scene.SpeedRatio < 1) {
				AnimatedObject2d time0ShieldSegAnim = animators[(int)BodySegments.Ball];

				// Draw the trail effect
				{ // Trail effect bending orb spheres
					int _totalFrameCount = time0ShieldSegAnim.CurrentAnimationFrameCount;
					int _readjustedFirstTrailerFrameID = time0ShieldSegAnim.CurrentFrameID;
					// Steps back five frames with wraparound. With 8 frames and current frame 2,
					// the start is (2+8-5)%8 = 5, so frames 5, 6, 7, 0 and 1 are drawn.
					_readjustedFirstTrailerFrameID = (_readjustedFirstTrailerFrameID + _totalFrameCount - 5) % _totalFrameCount;
					for (int t = 0; t < 5; ++t) {
						// Alpha rises with t using integer math: 0x60 - (4-t)*0x46/5 gives 40, 54,
						// 68, 82 and 96, so older frames are fainter.
						time0ShieldSegAnim.Render(time0ShieldSegAnim.Position2D, GetRenderPriority() + 0.00078125f, time0ShieldSegAnim.CurrentAnimation, _readjustedFirstTrailerFrameID, 0x01, time0ShieldSegAnim.HorizontalFlipped, time0ShieldSegAnim.VerticalFlipped, Color.FromNonPremultiplied(0xe0, 0x40, 0xff, 0x60 - (4 - t) * 0x46 / 5));
						_readjustedFirstTrailerFrameID = (_readjustedFirstTrailerFrameID + _totalFrameCount + 1) % _totalFrameCount;
					}
				}
			}
			spawnWaveEffectAnim.Render(GetRenderPriority());

			// Render the rest of the animations with dark and lights aura if needed.
			if (!Animator.Visible) {
				return;
			}

			for (int di = 0; di < DRAW_ORDER.Length; ++di) {
				int i = (int)DRAW_ORDER[di];

				// The ball is skipped in the editor because its clip only makes sense while time
				// is slowed.
				if (ContextManager.Singleton.EditorMode && i == (int)BodySegments.Ball) {
					continue;
				}

				{ // Main animator active render
					AnimatedObject2d animator = animators[i];
					// Animators are moved to their bodies here because HandleMovement moves the
					// bodies, not the animators.
					animator.SetPosition(bodyComponents[i].Position);
					animator.Render(GetRenderPriority());
				}
			}

			// Custom foreground render
			if (GetAuraFXFrameData(out Vector2 ghostOffset, out Color backGhostColor, out Color frontGhostColor, out Color activeGhostColor)) {
				// Overlay ghost images
				for (int di = 0; di < DRAW_ORDER.Length; ++di) {
					int i = (int)DRAW_ORDER[di];
					AnimatedObject2d animator = animators[i];
					// Each segment gets two ghost copies, offset by ghostOffset in opposite
					// directions and tinted with separate colours.
					animator.Render(animator.Position2D - ghostOffset, GetRenderPriority(), animator.CurrentAnimation, animator.CurrentFrameID, 1, animator.HorizontalFlipped, animator.VerticalFlipped, backGhostColor);
					animator.Render(animator.Position2D + ghostOffset, GetRenderPriority(), animator.CurrentAnimation, animator.CurrentFrameID, 1, animator.HorizontalFlipped, animator.VerticalFlipped, frontGhostColor);
				}

				// Active ghost image
				for (int di = 0; di < DRAW_ORDER.Length; ++di) {
					int i = (int)DRAW_ORDER[di];
					AnimatedObject2d animator = animators[i];
					animator.Render(0, animator.CurrentAnimation, animator.CurrentFrameID, 1, activeGhostColor);
				}
			}

			// Hurt flash
			if (ActiveColorEffect.A != 0) {
				// Keep these in the same drawing order as the main and secondary segments, as it is where the active animators are located
				for (int di = 0; di < DRAW_ORDER.Length; ++di) {
					int i = (int)DRAW_ORDER[di];
					AnimatedObject2d animator = animators[i];
					// The flash is drawn over every segment, not just the main one, so the whole
					// spinner flashes as a unit.
					animator.Render(0, animator.CurrentAnimation, animator.CurrentFrameID, 1, ActiveColorEffect);
				}
			}
		}

		public override void RenderEditor() {
			base.RenderEditor();

			// Send secondary solids and attack box for debug rendering
			if (Selected) {
				Renderer.Singleton.DrawRectangle(TimeShieldCollisionBox.OffsetExt(Position), Color.Magenta);
			}
		}

		public override void RenderDebug() {
			base.RenderDebug();

			for (int i = 1; i < bodyComponents.Count; ++i) {
				bodyComponents[i].RenderDebug();
				animators[i].RenderDebug();
			}

			// Time shield collision box
			Renderer.Singleton.DrawRectangle(TimeShieldCollisionBox.OffsetExt(Position), Color.Magenta);
		}

		public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg) {
			// Hits already processed and custom death sequences are rejected before any deflection
			// test.
			if (HitAlreadyProcessed(dmg.DamageID) || IsDying) {
				// "IsDying" is for custom death sequences
				return false;
			}

			// Only hits with positive raw damage or the IgnoreInvincibility flag are tested for
			// deflection; other hits go straight to base.DoDamage.
			if ((dmg.DamageProperties & DamageFlag.IgnoreInvincibility) != 0 || dmg.RawDamage > 0) {
				bool deflected = false;

				if (speedRatio < 1) {
					// Check secondary attack box to deflect, else let the damage goes through if it's a parrying case
					if ((dmg.DamageProperties & DamageFlag.DisallowBlocking) == 0) {
						AnimatedObject2d sphere = animators[(int)BodySegments.Ball];

						// Attempt deflecting, check for forward and backward frame
						int previousFrameID = sphere.CurrentFrameID;
						int frameCount = sphere.CurrentAnimationFrameCount;
						// Rewinds one frame with wraparound. With 6 frames at frame 0 it tests
						// frame 5 and then frame 0, so a fast-moving ball still catches hits
						// between frames.
						sphere.CurrentFrameID = (sphere.CurrentFrameID + frameCount - 1) % frameCount;
						for (int t = 0; t <= 1; ++t) {
							Rectangle box = GetSecondaryVulnerabilityBox((int)BodySegments.Ball);
							// Grows the box by 6 pixels on every side to make the deflection test
							// more forgiving.
							box.Inflate(6, 6);
							if (hurtFrom.GetAttackBox().Intersects(box)) {
								DeflectDamage(hurtFrom, dmg, box);
								deflected = true;
								break;
							}
							sphere.CurrentFrameID = (sphere.CurrentFrameID + 1) % frameCount;
						}
						// Restores the real frame so the test leaves the animation unchanged.
						sphere.CurrentFrameID = previousFrameID;
					}
				}
				else {
					// Attempt deflecting with main body vulnerability box, basically, if something is hitting it, give a ding sound, else those attack events will either damage it or just fail
					DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
					deflected = true;
				}

				// Ding
				if (deflected) {
					return false;
				}
			}
			return base.DoDamage(hurtFrom, dmg);
		}

		protected override void DoHurt(DamageInfo dmg, int effectiveDamage) {
			base.DoHurt(dmg, effectiveDamage);

			// To add some delay between hurt to not spam the flinch to death
			wasHurt = true;
			// Idle counts this delay down before restoring the head's normal clip.
			postHurtAnimDelayTimer = 0.8f;

			animators[(int)BodySegments.Head].CurrentAnimation = (int)Anim.HeadShieldSafe;
			// The same sound id is stopped in StateDead.
			AudioManager.Singleton.PlaySound(0x100, -1);
		}

		/// <summary>
		/// Main and head are always vulnerable. The ball counts only while time is slowed and the
		/// shield only while it is not, matching the visibility set in Tick.
		/// </summary>
		public bool IsBodyVulnerable(int bodyIndex) {
			switch ((BodySegments)bodyIndex) {
				default: {
						if (speedRatio < 1 && (BodySegments)bodyIndex == BodySegments.Ball) {
							return true;
						}
						else if (speedRatio >= 1 && (BodySegments)bodyIndex == BodySegments.TimeShield) {
							return true;
						}
					}
					break;

				case BodySegments.Main:
				case BodySegments.Head:
					return true;
			}
			return false;
		}

		/// <summary>
		/// The box comes from the segment animator's current frame, so it follows the animation,
		/// not the rigid body.
		/// </summary>
		public override Rectangle GetSecondaryAttackBox(int bodyIndex) {
			return animators[bodyIndex].GetAttackBox();
		}

		public override Rectangle GetSecondaryVulnerabilityBox(int bodyIndex) {
			return animators[bodyIndex].GetVulnerabilityBox();
		}

		// FSM
		private void HandleMovement(float deltaTime) {
			// Hover up and down
			if (hoverPauseTimer > 0) {
				hoverPauseTimer -= deltaTime;
				if (hoverPauseTimer <= 0) {
					hoverTimer = 0;
					hoverPauseTimer = 0;
					hoverDirection = !hoverDirection;
					// Unlike Reset, this loop includes index 0, so the main body also receives
					// hover speed once the first pause ends.
					for (int i = 0; i < bodyComponents.Count; ++i) {
						RigidBody body = bodyComponents[i];
						body.Displacement.MaxSpeed = (hoverDirection ? -1 : 1) * HoverSpeed * Vector3.UnitY;
						body.Displacement.Speed = Vector3.Zero;
						body.Displacement.Acceleration = HoverAccel * Vector3.UnitY;
					}
				}
				else {
					for (int i = 0; i < bodyComponents.Count; ++i) {
						RigidBody body = bodyComponents[i];
						body.Displacement.MaxSpeed = Vector3.Zero;
						body.Displacement.Acceleration = HoverAccel * Vector3.UnitY;
					}
				}
			}
			else {
				hoverTimer += deltaTime;
				// Only the pause timer is re-armed here; the direction flip happens when that
				// pause runs out.
				if (hoverTimer >= HoverReverseDuration) {
					hoverPauseTimer = HoverPauseDuration;
				}
			}

			// Update attack timer
			attackTimer -= deltaTime;
			// Reloads with ShootDelay each time it expires; InitialDelay from Reset only applies
			// to the first cycle.
			if (attackTimer <= 0) {
				attackTimer = ShootDelay;
			}
		}

		/// <summary>
		/// Ball and shield clips are chosen by facing, not flipped, because those two segments are
		/// skipped by every flip assignment in this class.
		/// </summary>
		public void UpdateBallAnimatorFacing(bool isFacingRight) {
			if (!isFacingRight) {
				animators[(int)BodySegments.Ball].CurrentAnimation = (int)Anim.BallFacingLeft;
				animators[(int)BodySegments.TimeShield].CurrentAnimation = (int)Anim.TimeShieldFacingLeft;
			}
			else {
				animators[(int)BodySegments.Ball].CurrentAnimation = (int)Anim.BallFacingRight;
				animators[(int)BodySegments.TimeShield].CurrentAnimation = (int)Anim.TimeShieldFacingRight;
			}
		}

		public override void StateIdle(FSM.StateStep stateStep, float deltaTime) {
			base.StateIdle(stateStep, deltaTime);
			switch (stateStep) {
				case FSM.StateStep.Init: {
					animators[(int)BodySegments.Main].CurrentAnimation = (int)Anim.Idle;
					animators[(int)BodySegments.Head].CurrentAnimation = (int)Anim.HeadShieldMain;
					UpdateBallAnimatorFacing(!animators[(int)BodySegments.Main].HorizontalFlipped);
				} break;

				case FSM.StateStep.Update: {
					HandleMovement(deltaTime);

					postHurtAnimDelayTimer -= deltaTime;
					// Head restore waits for both the hurt delay and the wasHurt flag, so a new
					// hit during the delay restarts the wait through DoHurt.
					if (postHurtAnimDelayTimer < 0 && wasHurt && animators[(int)BodySegments.Head].CurrentAnimation != (int)Anim.HeadShieldMain) {
						wasHurt = false;
						animators[(int)BodySegments.Head].CurrentAnimation = (int)Anim.HeadShieldMain;
					}
					
					// See whether to update facing and change state to start the facing-turn process
					UpdateTarget(true);
					// Turning waits for the ball clip to finish so the ball loop is never cut off
					// mid-animation.
					if (animators[(int)BodySegments.Ball].Finished) {
						bool directionMustFaceRight = IsTargetOnRight();
						// Flipped means facing left, so equality signals a mismatch. For example,
						// if flipped is true and the target is on the right, the spinner turns.
						if (animators[(int)BodySegments.Main].HorizontalFlipped == directionMustFaceRight) {
							fsm.ChangeState((byte)FlyingSpinnerStates.Turn);
						}
					}
				} break;
			}
		}

		public void StateTurn(FSM.StateStep stateStep, float deltaTime) {
			switch (stateStep) {
				case FSM.StateStep.Init: {
					animators[(int)BodySegments.Main].CurrentAnimation = (int)Anim.Turn;
					animators[(int)BodySegments.Head].CurrentAnimation = (int)Anim.HeadTurn;
					// Passes the current flip without negating it, which is the facing after the
					// turn, so the ball shows its new direction during the turn animation.
					UpdateBallAnimatorFacing(animators[(int)BodySegments.Main].HorizontalFlipped);
				} break;

				case FSM.StateStep.Update: {
					HandleMovement(deltaTime);
					if (animators[(int)BodySegments.Main].Finished) {
						fsm.ChangeState((byte)FlyingSpinnerStates.Idle);
					}
				} break;

				case FSM.StateStep.End: {
					// The flip is applied only when Turn ends, so the turn clip plays with the old
					// facing.
					bool flipped = !animators[(int)BodySegments.Main].HorizontalFlipped;
					animators[(int)BodySegments.Main].HorizontalFlipped = flipped;
					animators[(int)BodySegments.Head].HorizontalFlipped = flipped;
				} break;
			}
		}

		public override void StateDead(FSM.StateStep stateStep, float deltaTime) {
			base.StateDead(stateStep, deltaTime);

			switch (stateStep) {
				case FSM.StateStep.Init: {
						foreach (RigidBody body in bodyComponents) {
							body.Displacement.Speed = body.Displacement.MaxSpeed = Vector3.Zero;
							body.Enabled = false;
							Scene2d.Active.CollisionManager.InvalidateRigidBody(body);
							// Stopped inside the loop, so it is called once for each body.
							AudioManager.Singleton.StopSound(0x100);
						}

						for (int i = 0; i < animators.Count; ++i) {
							AnimatedObject2d animator = animators[i];
							animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
							animator.Visible = false;
						}

						// The explosion spawns at the centre of the main body's collision rect in
						// world space.
						GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(BodyComponent.GetCollisionAtWorldPos().Center));
					}
					break;
			}
		}

		public override void StateAppear(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateAppear(stateStep, deltaTime);
			switch (stateStep) {
				case FSM.StateStep.Init: {
						// Disable body components for collision while appearing
						for (int i = 0; i < BodyComponents.Count; ++i) {
							bodyComponents[i].Enabled = false;
						}
					}
					break;

				case FSM.StateStep.Update: {
					for (int i = 1; i < animators.Count; ++i) {
						switch ((BodySegments)i) {
							case BodySegments.Ball:
							case BodySegments.TimeShield:
								break;

							default:
								// Ball and shield are skipped because their facing comes from
								// their clips.
								animators[i].HorizontalFlipped = Animator.HorizontalFlipped;
								break;
						}
						// Keeps secondary segments in step with the main animator's colour during
						// the appear effect.
						animators[i].AnimColor = Animator.AnimColor;
					}
					UpdateBallAnimatorFacing(!animators[(int)BodySegments.Main].HorizontalFlipped);
				}
				break;

				case FSM.StateStep.End: {
						for (int i = 0; i < BodyComponents.Count; ++i) {
							bodyComponents[i].Enabled = true;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Submission order for each render pass; the trail, ghost and flash passes all use it so
		/// layers stay consistent.
		/// </summary>
		private static readonly BodySegments[] DRAW_ORDER = new BodySegments[] {
		   BodySegments.Main,
		   BodySegments.Ball,
		   BodySegments.TimeShield,
		   BodySegments.Head
	   };

		/// <summary>
		/// State ids passed to the fsm as bytes; Dead and Turn are compared against fsm states
		/// elsewhere in this class.
		/// </summary>
		private enum FlyingSpinnerStates {
			Idle = 0,
			Dead = 3,
			Turn = 5,
			Count = 6,
			Custom = 6,
		}

		/// <summary>
		/// Indexes both animators and bodyComponents, and Count sizes the lists and the freeze
		/// array.
		/// </summary>
		private enum BodySegments {
			Main = 0,
			Ball,
			Head,
			TimeShield,
			Count,
		}

		/// <summary>
		/// Clip indices within the shared animation set loaded by Init.
		/// </summary>
		private enum Anim {
			BallFacingLeft = 0,
			BallFacingRight = 1,
			Idle = 2,
			HeadShieldMain = 3,
			Turn = 4,
			HeadTurn = 5,
			HeadShieldSafe = 6,
			TimeShieldFacingLeft = 7,
			TimeShieldFacingRight = 8,
		}

		// Attributes
		private float hoverTimer;
		/// <summary>
		/// Positive while paused; HandleMovement treats zero as the moving phase.
		/// </summary>
		private float hoverPauseTimer;
		/// <summary>
		/// false gives a positive Y max speed and true a negative one.
		/// </summary>
		private bool hoverDirection;
		private bool wasHurt;
		private float postHurtAnimDelayTimer;
		private float attackTimer;
		private float speedRatio;
		private List<RigidBody> bodyComponents = new List<RigidBody>();
		private List<AnimatedObject2d> animators = new List<AnimatedObject2d>();
		/// <summary>
		/// Holds one displacement-enabled flag per segment between Freeze and the tick that ends
		/// the freeze.
		/// </summary>
		private bool[] freezePreviousRigidBodyStates = new bool[(int)BodySegments.Count];
	}
}
