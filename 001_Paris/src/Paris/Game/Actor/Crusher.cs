/*
 * Drives a stationary hazard enemy that waits at its spawn point, charges in one of four
 * directions at a player it can see, then slides back home. Reset builds four view strips around
 * the spawn rectangle and a list of every crusher in the scene. The idle state scans those strips
 * for the nearest living player with a clear ray and takes its direction from the chosen strip.
 * The crushing state accelerates along that snapped direction until one of three things happens:
 * it waits out ReturnDelay after hitting the playfield, it damages a player, or it touches another
 * crusher. The restore state then drives it back axis by axis and hands back to idle. Each
 * deflection clang also resets the other crusher's sound timer, which throttles that crusher's
 * clang during its own return.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.Messaging;
using Paris.Game.Actor.Objects;
using Paris.System.FSM;

namespace Paris.Game.Actor {
	public class Crusher : Enemy {
		/// <summary>
		/// State IDs continue after EnemyStates.Custom so they don't collide with base states;
		/// Custom again marks the next free ID for subclasses.
		/// </summary>
		protected enum CrusherStates {
			Crushing = (int)EnemyStates.Custom,
			RestorePosition,

			Count,
			Custom = Count
		}

		/// <summary>
		/// Seconds of sound lockout put on both crushers after a deflection during a charge; the
		/// returning interval is the shorter lockout used while going home, and SPARK_INTERVAL
		/// limits spark spawns while going home.
		/// </summary>
		const float INITIAL_DEFLECT_SOUND_INTERVAL = 0.30f;
		const float RETURNING_DEFLECT_SOUND_INTERVAL = 0.07f;
		const float SPARK_INTERVAL = 0.05f;

		/// <summary>
		/// Vector from the crusher to the chosen view zone's center; only its angle is used,
		/// snapped to a quarter turn when the charge starts.
		/// </summary>
		Vector3 crushDirection;
		/// <summary>
		/// Set by ProcessMessage during a charge; when true, the charge ends on the next Execute.
		/// </summary>
		bool hitPlayer;
		/// <summary>
		/// Zero while the charge is still moving; set to ReturnDelay on the first wall hit and
		/// counted down, and the charge ends once it drops below zero.
		/// </summary>
		float timer;
		/// <summary>
		/// Right, left, top and bottom strips, in that order, rebuilt by UpdateViewZones.
		/// </summary>
		Rectangle[] viewZones = new Rectangle[4];
		float deflectSoundTimer, deflectSparkTimer;
		RayCastInfo ray=new RayCastInfo(Vector2.Zero, Vector2.Zero,0,0,0);
		/// <summary>
		/// Every crusher in the active scene, this one included, which is why the overlap scans
		/// skip deflector == this.
		/// </summary>
		List<Crusher> crushers;

		protected override bool FlashOnHurt { get { return false; } }
		public override bool IsValidHomingTarget { get { return false; } }

		[FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class")]
		[Description("Animation set used when crushing stuff.")]
		public string CrushDebrisAnimationSet { get; set; }

		[Description("The acceleration when going back to crusher's default position")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class")]
		public float ReturnAccel {
			get;
			set;
		}

		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Description("The speed when going back to crusher's default position")]
		public float ReturnSpeed {
			get;
			set;
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class")]
		[Description("The delay before returning to the crusher's default position.")]
		public float ReturnDelay {
			get;
			set;
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Category("Class")]
		[Description("The acceleration when charging at things")]
		public float ChargeAccel {
			get;
			set;
		}

		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Serialize)]
		[Description("The speed when charging at things")]
		public float ChargeSpeed {
			get;
			set;
		}

		public override bool IsHookTarget { get { return false; } }
		public override bool IsBounceTarget { get { return false; } }
		public override bool IsComboTarget { get { return false; } }
		public override bool IsVulnerable { get { return false; } }
		public override bool ShouldUpdateNetwork { get { return false; } }

		public Crusher() {
			ViewDistance = new Rectangle(-100, -100, 200, 200);
		}

		public override void Init() {
			base.Init();

			UpdateViewZone(ViewDistance);

			GameFX.AllocateFX(GameFX.Types.HitSolid, 4);

			GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, 8);
		}

		protected override void AddStates() {
			base.AddStates();

			fsm.AddState(StateCrushing);
			fsm.AddState(StateRestorePosition);
		}

		public override void Reset() {
			base.Reset();
			
			// With no speed limit or acceleration the crusher stays put until a charge sets them.
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			BodyComponent.Displacement.Acceleration = Vector3.Zero;
			BodyComponent.LinkIgnore = true;

			crushers = Scene2d.Active.GetGameObjectsOfType<Crusher>().ToList();

			displayHPWithAnalyser = false;

			deflectSoundTimer = deflectSparkTimer = 0;

			// Must be called after base.Reset
			UpdateViewZones(InitialPosition);

			// To clear out any damage mask.
			StopZoneDamage();

			fsm.SetState(States.Idle);
		}

		protected override void StartZoneDamage() {
			// No!
		}

		// Offset is Initial Position (spawn point in Editor) when
		// in start idle phase and at other times, its Position.
		private void UpdateViewZones(Vector3 offset) {
			// Each zone is the collision rectangle at offset widened with Union toward one side of
			// ViewZone, at the offset's row for the horizontal strips and its column for the
			// vertical ones. A zone that gains no size equals the collision rectangle, which
			// StateIdle treats as empty.
			Rectangle rct = BodyComponent.CollisionRect.OffsetExt(offset);

			viewZones[0] = rct.Union(ViewZone.Right, offset.Y);
			viewZones[1] = rct.Union(ViewZone.Left, offset.Y);
			viewZones[2] = rct.Union(offset.X, ViewZone.Top);
			viewZones[3] = rct.Union(offset.X, ViewZone.Bottom);
		}

		public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg) {
			// Sometimes crushers would strangley hurt each other when they do
			// so check if we've received a damage signal from another crusher
			// and ignore if so.
			if(HitAlreadyProcessed(dmg.DamageID)) {
				return false;
			}

			// Hits are deflected instead of applied, and false comes back on both paths.
			DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());

			return false;
		}

		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param) {
			if(messageType == GameObject2d.MESSAGE_DOING_DAMAGE) {
				DamageExtraInfo dei = param as DamageExtraInfo;

				if(dei != null) {
					// Only a damage message whose ID equals this crusher's zone damage ID sets the
					// flag; any other damage message clears it again.
					hitPlayer = dei.DmgInfo.DamageID == GetZoneDamageID();
				}
			}

			base.ProcessMessage(sender, messageType, param);
		}

		public void RenderBoxes(Vector3 offset) {
			var renderer = Renderer.Singleton;

			foreach(Rectangle rct in viewZones) {
				renderer.DrawRectangle(rct, Color.AntiqueWhite);
			}
		}

		public override void RenderDebug() {
			// ViewDistance is blanked while the base draws and restored afterwards, so the
			// crusher's own view zones at its spawn point are drawn in its place.
			Rectangle cachedVD = ViewDistance;
			ViewDistance = Rectangle.Empty;

			base.RenderDebug();

			ViewDistance = cachedVD;

			RenderBoxes(InitialPosition);
		}

		public override void RenderEditor() {
			Rectangle cachedVD = ViewDistance;
			ViewDistance = Rectangle.Empty;

			base.RenderEditor();

			ViewDistance = cachedVD;

			if(Selected) {
				// Rebuilt from the current position because an object being edited may sit away
				// from where Reset last built them; Reset rebuilds them from InitialPosition.
				UpdateViewZones(Position);

				RenderBoxes(Position);
			}
		}

		public override void StateIdle(FSM.StateStep stateStep, float deltaTime) {
			switch(stateStep) {
				case FSM.StateStep.Init:
					Animator.CurrentAnimation = 0;
					Animator.HorizontalFlipped = false;
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					BodyComponent.Displacement.Acceleration = Vector3.Zero;

					// Damage to deal to player on collision.
					attackBoxDmgInfo = new DamageInfo(this, BodyRawDamage, DamageFlag.Crusher) {
						DamageID = int.MinValue
					};
					break;

				case FSM.StateStep.Execute: {
					// Find closest player in view zone to crush.
					Rectangle collisionBox = BodyComponent.CollisionRect.OffsetExt(InitialPosition);
					float closestDist = float.MaxValue;
					Player closestPlayer = null;
					Rectangle closestViewZone = Rectangle.Empty;

					// A player inside several zones is tested once per zone; the strict less-than
					// keeps the first zone found at an equal distance, so right beats left, top
					// and bottom.
					for(int zone=0; zone < 4; zone++) {
						Rectangle viewZone = viewZones[zone];

						// Empty view zone? Skip.
						if((viewZone.Width == collisionBox.Width) && (viewZone.Height == collisionBox.Height)) {
							continue;
						}

						PlayerSpawner ps = (PlayerSpawner)Scene2d.Active.PlayerSpawner;

						for(int playerIndex = 0; playerIndex < ps.Players.Count; playerIndex++) {
							Player player = ps.Players[playerIndex];

							if(!player.IsAlive) {
								continue;
							}

							// Player is in view zone?
							Rectangle plrHitZone = player.CollisionBox.OffsetExt(player.Position);

							if( viewZone.Intersects(plrHitZone)) {
								// Check for crusher's line of sight on that player
								ray.Start = Position2D;
								ray.End = plrHitZone.Center.ToVector2();
								ray.TestMask = (DirectionTests)int.MaxValue;
								ray.TileMask = PlayfieldMask.Solid;
								ray.CollisionMask = CollisionMask.Solid;
								ray.IgnoreFallThru = true;

								Vector2 hitPos;
								// A false result means the ray met nothing solid between crusher
								// and player center, so the player is a candidate; distances are
								// compared squared.
								if(!Scene2d.Active.Playfield.CollisionLayer.RayCast(ray, out hitPos)) {
									float dist = (player.Position - Position).LengthSquared();

									if(dist < closestDist) {
										closestDist = dist;
										closestPlayer = player;
										closestViewZone = viewZone;
									}
								}
							}
						}
					}

					if(closestPlayer != null) {
						TargetPlayerID = closestPlayer.PlayerNetID;
						// Aims at the zone's center rather than at the player, so the charge runs
						// along the strip; for the right strip the vector points mostly right and
						// snaps to straight right.
						crushDirection = closestViewZone.Center.ToVector3() - Position;
						fsm.ChangeState(CrusherStates.Crushing);
					}
				}
				break;
			}
		}

		public void StateCrushing(FSM.StateStep stateStep, float deltaTime) {
			switch(stateStep) {
				case FSM.StateStep.Init: {
					float angle = crushDirection.Angle().SnapAngleToQuarterTau();
					Vector3 dir = angle.Vector3FromAngle();

					// Acceleration is the same on every axis while MaxSpeed carries the direction,
					// e.g. dir (1,0,0) with ChargeSpeed 400 gives MaxSpeed (400,0,0).
					BodyComponent.Displacement.Acceleration = (Vector3.One * ChargeAccel);
					BodyComponent.Displacement.MaxSpeed = dir * ChargeSpeed;

					#region Find Facing
					if(dir.Y < 0.0f) {
						Animator.CurrentAnimation = (int)AnimationData.Sp_stompAnimList.StompAttackUp;
						Animator.HorizontalFlipped = false;
					} else if(dir.Y > 0.0f) {
						Animator.CurrentAnimation = (int)AnimationData.Sp_stompAnimList.StompAttackDown;
						Animator.HorizontalFlipped = false;
					} else {
						Animator.CurrentAnimation = (int)AnimationData.Sp_stompAnimList.StompAttackRight;
						Animator.HorizontalFlipped = dir.X < 0.0f;
					}
					#endregion

					// Cleared here so a previous charge's player hit or wall delay can't end this
					// charge at once.
					hitPlayer = false;
					timer = 0;

					AudioManager.Singleton.PlaySound((int)Data.SndID.Woosh3, -1);
				}
				break;

				case FSM.StateStep.Execute: {
					bool hitDeflector = false;
					Rectangle myHitZone = BodyComponent.GetCollisionAtWorldPos();

					// Only the first overlapping crusher is handled; touching any other active
					// crusher ends the charge.
					for(int deflectorIndex = 0; deflectorIndex < crushers.Count; deflectorIndex++) {
						Crusher deflector = crushers[deflectorIndex];
						Rectangle hitZone = deflector.BodyComponent.GetCollisionAtWorldPos();

						if((deflector != this) && hitZone.Intersects(myHitZone) && Scene2d.Active.ShouldProcessGameObject(deflector)) {
							GameFX.Spawn(GameFX.Types.HitSolid, myHitZone, hitZone);
							deflectSparkTimer = SPARK_INTERVAL;

							if(IsVisibleOnScreen) {
								AudioManager.Singleton.PlaySound((int)Data.SndID.HeroBulletsHitShield, -1);
								deflectSoundTimer = INITIAL_DEFLECT_SOUND_INTERVAL;
								deflector.deflectSoundTimer = INITIAL_DEFLECT_SOUND_INTERVAL;
							}

							hitDeflector = true;
							break;
						}
					}

					// The charge ends when the post-wall delay has run out, the player was hit, or
					// another crusher was touched.
					if(((timer < 0.0f) || hitPlayer) || hitDeflector) {
						fsm.ChangeState(CrusherStates.RestorePosition);
					} else {
						if(timer > 0.0f) {
							timer -= deltaTime;
						} else if(BodyComponent.HasCollidedWithPlayfieldOnX || BodyComponent.HasCollidedWithPlayfieldOnY) {
							// With ReturnDelay 0.5 the crusher rests against the wall for about
							// half a second; once timer falls below zero the next frame switches
							// to RestorePosition. While timer is positive the wall is not checked
							// again, so the impact effects fire once.
							timer = ReturnDelay;

							Animator.HorizontalFlipped = false;
							Animator.CurrentAnimation = (int)AnimationData.Sp_stompAnimList.StompHitWall;

							if(!string.IsNullOrEmpty(CrushDebrisAnimationSet)) {
								// Spawn additional debris
								for(int i = 0; i < 4; i++) {
									int index = ParisMath.GetRandom(1, 2) == 2 ? 33 : 31;

									// Four debris pieces are thrown along the reverse of the
									// charge direction (its angle plus pi), with PiOver2 passed as
									// the next argument.
									BodyPartFX.Spawn(
										BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT,
										CrushDebrisAnimationSet,
										index,
										true,
										100.0f,
										200.0f,
										Position,
										BodyComponent.Displacement.MaxSpeed.Angle() + MathHelper.Pi,
										MathHelper.PiOver2,
										0.0f
									);
								}
							}

							if(IsVisibleOnScreen) {
								// Shake and wall sound happen only on screen; the shake duration
								// reuses INITIAL_DEFLECT_SOUND_INTERVAL.
								Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800, new Vector2(3f, 3f), INITIAL_DEFLECT_SOUND_INTERVAL);
								AudioManager.Singleton.PlaySound((int)Data.SndID.EnemySmashWall, -1);
							}
						}
					}
				}
				break;
			}
		}

		public void StateRestorePosition(FSM.StateStep stateStep, float deltaTime) {
			switch(stateStep) {
				case FSM.StateStep.Init: {
					Vector3 speed = Vector3.Zero;

					// Compute desired speed toward the initial position
					if(Math.Abs(Position.X - InitialPosition.X) > float.Epsilon) {
						speed.X = Position.X < InitialPosition.X ? ReturnSpeed : -ReturnSpeed;
					} else {
						speed.X = 0.0f;
					}

					if(Math.Abs(Position.Y - InitialPosition.Y) > float.Epsilon) {
						speed.Y = Position.Y < InitialPosition.Y ? ReturnSpeed : -ReturnSpeed;
					} else {
						speed.Y = 0.0f;
					}
					#region Animation setup
					// A StompHitWall that is still playing is left to finish; Execute swaps to
					// StompGoingBack once it ends.
					if(Animator.Finished || (Animator.CurrentAnimation != (int)AnimationData.Sp_stompAnimList.StompHitWall)) {
						Animator.CurrentAnimation = (int)AnimationData.Sp_stompAnimList.StompGoingBack;
					}
					Animator.HorizontalFlipped = false;
					#endregion

					BodyComponent.Displacement.Acceleration = (Vector3.One * ReturnAccel);
					BodyComponent.Displacement.MaxSpeed = speed;
					// Speed restarts at zero so ReturnAccel builds toward the new MaxSpeed instead
					// of carrying the charge velocity.
					BodyComponent.Displacement.Speed = Vector3.Zero;
				}
				break;

				case FSM.StateStep.Execute: {
					Vector3 currentPos = Position;
					Vector3 delta = Position - InitialPosition;
					Vector3 spd = BodyComponent.Displacement.Speed;

					if(Animator.Finished) {
						Animator.CurrentAnimation = (int)AnimationData.Sp_stompAnimList.StompGoingBack;
					}

					// Decrease Sound and spark timer, so that we are allowed to play again.
					deflectSoundTimer -= deltaTime;
					deflectSparkTimer -= deltaTime;

					// Check over if we are deflecting or UNDERflecting
					Rectangle myHitZone = BodyComponent.GetCollisionAtWorldPos();

					// Overlaps while returning don't stop the return; they only limit sparks to
					// one per SPARK_INTERVAL and the clang to one per
					// RETURNING_DEFLECT_SOUND_INTERVAL.
					for(int deflectorIndex = 0; deflectorIndex < crushers.Count; deflectorIndex++) {
						Crusher deflector = crushers[deflectorIndex];
						Rectangle hitZone = deflector.BodyComponent.GetCollisionAtWorldPos();

						if((deflector != this) && hitZone.Intersects(myHitZone) && Scene2d.Active.ShouldProcessGameObject(deflector)) {
							if(deflectSparkTimer <= 0.0f) {
								GameFX.Spawn(GameFX.Types.HitSolid, myHitZone, hitZone);
								deflectSparkTimer = SPARK_INTERVAL;
							}

							if(IsVisibleOnScreen && (deflectSoundTimer <= 0.0f)) {
								AudioManager.Singleton.PlaySound((int)Data.SndID.HeroBulletsHitShield, -1);
								deflectSoundTimer = RETURNING_DEFLECT_SOUND_INTERVAL;
								deflector.deflectSoundTimer = RETURNING_DEFLECT_SOUND_INTERVAL;
							}
							break;
						}
					}

					// Assuming that Crusher returns in straightline, we can use this
					// set of conditions to calculate at which scalar position should Crusher stop
					// and be placed exactly at Initial pos. Note that this is PER AXIS!
					if(((spd.X > 0.0f) && (delta.X > 0.0f)) || ((spd.X < 0.0f) && (delta.X < 0.0f)) || (spd.X == 0.0f)) {
						// Example: home X 100, returning from 60 gives delta -40 with positive
						// speed, so X keeps moving; at X 103 delta is 3, matching the positive
						// speed, and X snaps to 100. An axis with zero speed snaps at once.
						currentPos.X = InitialPosition.X;
					}

					if(((spd.Y > 0.0f) && (delta.Y > 0.0f)) || ((spd.Y < 0.0f) && (delta.Y < 0.0f)) || (spd.Y == 0.0f)) {
						currentPos.Y = InitialPosition.Y;
					}

					// Done! State completed!
					if(currentPos == InitialPosition) {
						fsm.ChangeState(States.Idle);
					}

					// Written after the state change, so the snapped position applies on the frame
					// the crusher goes back to Idle.
					Position = currentPos;
				}
				break;
			}
		}

		public override void StateDead(FSM.StateStep stateStep, float deltaTime) {
		}
	}
}
