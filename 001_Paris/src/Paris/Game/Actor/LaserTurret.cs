/*
 * Runs a stationary laser turret that fires along its facing axis, which is horizontal or, with
 * Rotate90, vertical. A state machine cycles Idle, Warn, Shoot and back to Idle, and shootTimer
 * counts down the wait and firing times; with HasDetector, Idle also waits until the player
 * crosses the beam. Each state's Execute step picks a BeamActions value, and UpdateBeamAction
 * looks it up in BEAM_ANIM to switch the animations and opacity of two beam animators. Reset finds
 * the wall end of the beam once; CheckLaser then casts each tick against the player and bodies up
 * to that end, moves laserEndPosition and reports hits, and Render draws both beams from the
 * turret to laserEndPosition.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Paris.System.FSM;
using Paris.Engine.Graphics;
using Paris.AnimationData;

namespace Paris.Game.Actor
{
	public class LaserTurret: Enemy
	{
		/// <summary>
		/// Length of the unobstructed ray along the beam direction; when no tile is hit, the end is
		/// clamped to the collision layer bounds plus a 64-unit margin.
		/// </summary>
		const float MAX_LASER_LENGTH = 3000;
		const Int32 LASER_WIDTH = 3;
		const String LASER_BEAM_ANIM = "2d\\Animations\\GameObjects\\Bullet\\LaserBeam\\Laserbeam";

		/// <summary>
		/// Passed as the damage source to Player.DoDamage; its position is set to the turret's
		/// before each hit.
		/// </summary>
		readonly GameObject2d laserObject = new GameObject2d();
		/// <summary>
		/// beamSolid draws start, middle and end segments; for beamGlow, Render hides the start and
		/// end animators, so only its middle segment shows.
		/// </summary>
		readonly BeamAnimator beamSolid = new BeamAnimator();
		readonly BeamAnimator beamGlow = new BeamAnimator();
		
		/// <summary>
		/// Set on entering Shoot, so that the next Idle shows the Residue beam for
		/// LaserResidueAnimDuration before the Off or DetectorIdle beam.
		/// </summary>
		Boolean residue;
		/// <summary>
		/// In Idle and Shoot, shootTimer holds the time left to wait or to fire; warningTimer
		/// counts WarnDuration down in Warn.
		/// </summary>
		Single shootTimer, warningTimer;
		/// <summary>
		/// Time since entering Idle or Shoot; compared with the residue and begin animation
		/// durations.
		/// </summary>
		Single animTimer;
		Boolean facingRight;
		/// <summary>
		/// Built in Reset from Vector3.UnitX and the start facing, with X and Y swapped when
		/// Rotate90 is set; SetupRay scales it by MAX_LASER_LENGTH.
		/// </summary>
		Vector3 direction;
		/// <summary>
		/// laserEndPosition is where the beam is drawn to and changes per cast; playfieldLaserEnd
		/// is the tile-wall end found in Reset, and every later cast is capped at it.
		/// </summary>
		Vector2 laserEndPosition, playfieldLaserEnd;

		/// <summary>
		/// Time since beamAction last changed; it drives the Sine and Square opacity curves.
		/// </summary>
		Single beamOpacityTimer;
		/// <summary>
		/// Reset sets this to Count, which no state passes in, so the first UpdateBeamAction call
		/// always counts as a change and sets up the animators.
		/// </summary>
		BeamActions beamAction;

		Boolean rotate90 = false;
		
		/// <summary>
		/// Latches true when CheckLaser reports the player during Idle and is cleared on entering
		/// Idle; with HasDetector a shot needs it.
		/// </summary>
		Boolean tripped;

		/// <summary>
		/// Created once in Reset and reused; every caller must set the masks and flags it needs
		/// after SetupRay, because the previous cast leaves its own settings.
		/// </summary>
		RayCastInfo ray;

		#region Properties

		public override Boolean IsVulnerable { get { return false; } }
		public override Boolean IsHookTarget { get { return false; } }
		public override Boolean IsBounceTarget { get { return false; } }
		public override Boolean IsComboTarget { get { return false; } }

		#region Class

		[Category("Class"), Description("The duration to wait between shots, in seconds."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single WaitDuration { get; set; }

		[Category("Class"), Description("The duration to shoot, in seconds."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single ShootDuration { get; set; }

		[Category("Class"), Description("The duration to shoot, in seconds."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single WarnDuration { get; set; }

		[Category("Class"), Description("The delay to apply before the first shot, in seconds"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single ClassInitialDelay { get; set; }

		[Category("Class"), Description("Whether this laser will wait to detect the player -- if checked, shoot and wait durations just affect warning/cooldown time."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Boolean HasDetector { get; set; }


		[Category("Class"), Description("Damage to deal when hit by the laser."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single LaserDamage { get; set; }

		[Category("Class"), Description("Duration to play the 'start' animation of the laser beam."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public Single LaserBeginAnimDuration { get; set; }

		[Category("Class"), Description("Duration to play the 'residue' animation of the laser beam."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public Single LaserResidueAnimDuration { get; set; }

		[Category("Class"), Description("Animation ID of the idle animation."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Int32 IdleAnimationID { get; set; }

		[Category("Class"), Description("Animation ID of the preattack animation."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Int32 PreAttackAnimationID { get; set; }

		[Category("Class"), Description("Animation ID of the attack animation."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Int32 AttackAnimationID { get; set; }

		/// <summary>
		/// The two detector actions use DetectorBeamSpacing; all others, Off included, use
		/// LaserBeamSpacing. For example, in DetectorWarning this returns DetectorBeamSpacing.
		/// </summary>
		public Single BeamSpacing {
			get {
				switch (beamAction) {
					case BeamActions.DetectorIdle:
					case BeamActions.DetectorWarning:
						return DetectorBeamSpacing;
					default:
						return LaserBeamSpacing;
				}
			}
		}

		[Category("Class"), Description("The spacing for the repeating middle segment of the laser beam."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single LaserBeamSpacing { get; set; }

		[Category("Class"), Description("The spacing for the end segment of the laser beam."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single LaserBeamEndSpacing { get; set; }

		[Category("Class"), Description("The spacing of the repeating detector beam."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Single DetectorBeamSpacing { get; set; }

		[Category("Class"), Description("The position of the laser beam relative to the turret."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Vector3 LaserOffset { get; set; }

		#endregion

		#region Instance
		[Category("Instance"), Description("The initial delay to apply before the first shot, in seconds."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public Single InitialDelay { get; set; }
		#endregion

		/// <summary>
		/// Mirrors LaserOffset for facing, then swaps X and Y under Rotate90, the same transform
		/// Reset applies to direction. A mirrored offset of (10, 4) becomes (4, 10).
		/// </summary>
		private Vector3 RotatedLaserOffset {
			get {
				Vector3 laserOffset = ParisMath.InvertFacing(LaserOffset, IsFacingRight);
				
				if (Rotate90) {
					Single temp = laserOffset.X;
					laserOffset.X = laserOffset.Y;
					laserOffset.Y = temp;
				}
				return laserOffset;
			}
		}

		[Category("Instance"), Description("Rotate this object 90 degrees (vertical)"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public Boolean Rotate90
		{
			get
			{
				return rotate90;
			}

			// Applies the rotation at once to the sprite and, when a body exists, to its collision
			// rect; Reset applies both again.
			set
			{
				rotate90 = value;
				Animator.Rotation = rotate90 ? (Single)Math.PI / 2 : 0;
				if (BodyComponent != null) BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
			}
		}

		#endregion

		public LaserTurret()
		{
			viewDistance = Rectangle.Empty;
			LaserBeginAnimDuration = 0.04f;
			LaserResidueAnimDuration = 0.3f;
		}

		public override GameRenderPriority.GamePriority GamePriority
		{
			get { return GameRenderPriority.GamePriority.ForeNormalHighest; }
		}

		public override void Init()
		{
			base.Init();
			laserObject.Init();
			beamSolid.SetAnimationPaths(LASER_BEAM_ANIM);
			beamSolid.Init();
			beamGlow.SetAnimationPaths(LASER_BEAM_ANIM);
			beamGlow.Init();
			UpdateViewZone(ViewDistance);
		}

		public override void Reset()
		{
			// Without a detector, the first shot waits for both delays added together:
			// InitialDelay 0.5 plus ClassInitialDelay 1 gives 1.5 s in Idle. With a detector the
			// timer starts at zero, so only tripping is needed.
			shootTimer = HasDetector ? 0 : InitialDelay + ClassInitialDelay;
			facingRight = FaceRightOnStart;
			direction = ParisMath.InvertFacing(Vector3.UnitX, facingRight);
			if (Rotate90) {
				Single tempf = direction.X;
				direction.X = direction.Y;
				direction.Y = tempf;
			}
			Animator.Rotation = Rotate90 ? (Single)Math.PI / 2 : 0;
			BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
			animTimer = 0;
			residue = false;
			beamSolid.Reset();
			beamGlow.Reset();
			laserObject.Reset();
			
			// Flip and rotation are set again after base.Reset, so the values taken from
			// FaceRightOnStart and Rotate90 are the ones that remain.
			base.Reset();
			Animator.HorizontalFlipped = !FaceRightOnStart;
			Animator.Rotation = Rotate90 ? (Single)Math.PI / 2 : 0;
			// Zero speed and acceleration, no collision mask and LinkIgnore keep the turret fixed
			// and out of body collisions.
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			BodyComponent.Displacement.Acceleration = Vector3.Zero;
			BodyComponent.CollideWith = CollisionMask.None;
			BodyComponent.LinkIgnore = true;
			beamOpacityTimer = 0;
			beamAction = BeamActions.Count;
			if (ray == null) {
				ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.All, PlayfieldMask.Static, CollisionMask.Static);
			}
			// The ray ignores fall-through surfaces and the turret's own body, so the cast does
			// not stop at its origin.
			ray.IgnoreFallThru = true;
			ray.IgnoreBody = BodyComponent;
			StopZoneDamage();
			// Must follow the ray setup above. The wall end is computed only here, so later
			// changes to the turret's position do not move playfieldLaserEnd.
			FindPlayfieldLaserEnd();
		}

		//Disable zone-based damage for laser turrets
		protected override void StartZoneDamage()
		{
		}

		public override void Uninit()
		{
			laserObject.Uninit();
			beamSolid.Uninit();
			beamGlow.Uninit();
			base.Uninit();
		}

		/// <summary>
		/// Shoot and Warn are added in the same order as the LaserTurretStates values that
		/// ChangeState uses.
		/// </summary>
		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateShoot));
			fsm.AddState(new FSM.State(StateWarn));
		}

		/// <summary>
		/// Under Rotate90, the zone is moved to turret-local space, rotated and moved back, so it
		/// turns about the turret's position rather than the origin.
		/// </summary>
		protected override Rectangle GetDamageZone(Boolean facingRight, Vector3 position)
		{
			Rectangle rect = base.GetDamageZone(facingRight, position);
			
			if (Rotate90) {
				return ParisMath.OffsetExt(ParisMath.Rotate90D(ParisMath.OffsetExt(rect, -position)), position);
			} else {
				return rect;
			}
		}

		enum AlphaFuncs
		{
			None,
			Square,
			Sine,
		}
		
		/// <summary>
		/// Values continue from FSM.State.Custom; Custom equals Count so that further states can be
		/// numbered after Warn.
		/// </summary>
		enum LaserTurretStates
		{
			Shoot = FSM.State.Custom,
			Warn,
			Count,
			Custom = Count,
		}

		/// <summary>
		/// One beam layer: an animation plus an opacity range in 0–255 that AlphaFuncs varies over
		/// interval seconds.
		/// </summary>
		class BeamComponent
		{
			public LaserbeamAnimList anim;
			public int minOpacity, maxOpacity;
			//Interval of 0 means constant.
			public float interval;
			public AlphaFuncs alphaFunc;
			
			public BeamComponent(LaserbeamAnimList anim, int minOpacity, int maxOpacity, float interval, AlphaFuncs alphaFunc)
			{
				this.anim = anim;
				this.minOpacity = minOpacity;
				this.maxOpacity = maxOpacity;
				this.interval = interval;
				this.alphaFunc = alphaFunc;
			}
		}
		
		/// <summary>
		/// A null glow or solid hides that layer, and a null start or end hides that animator on
		/// beamSolid.
		/// </summary>
		class BeamAnimInfo
		{
			public BeamComponent glow, solid;
			public LaserbeamAnimList? start, end;
			
			public BeamAnimInfo(BeamComponent glow, BeamComponent solid, LaserbeamAnimList? start, LaserbeamAnimList? end)
			{
				this.glow = glow;
				this.solid = solid;
				this.start = start;
				this.end = end;
			}
		}

		/// <summary>
		/// Indexed by (int)BeamActions, so the entries must stay in enum order: Off, PreAttack,
		/// AttackBegin, Attack, Residue, DetectorIdle, DetectorWarning. Count has no entry.
		/// </summary>
		static readonly BeamAnimInfo[] BEAM_ANIM = new[] {
			new BeamAnimInfo(null, null, null, null),
			new BeamAnimInfo(null, null, LaserbeamAnimList.Charge, null),
			new BeamAnimInfo(
				new BeamComponent(LaserbeamAnimList.Glow1stframe, 192, 192, 0, AlphaFuncs.None),
				new BeamComponent(LaserbeamAnimList.Solid1stframe, 255, 255, 0, AlphaFuncs.None),
				null, LaserbeamAnimList.WallImpactLoop),
			new BeamAnimInfo(
				new BeamComponent(LaserbeamAnimList.GlowLoop, 192, 192, 0, AlphaFuncs.None),
				new BeamComponent(LaserbeamAnimList.SolidLoop, 255, 255, 0, AlphaFuncs.None),
				null, LaserbeamAnimList.WallImpactLoop),
			new BeamAnimInfo(
				new BeamComponent(LaserbeamAnimList.GlowResidue, 192, 192, 0, AlphaFuncs.None),
				new BeamComponent(LaserbeamAnimList.SolidResidue, 255, 255, 0, AlphaFuncs.None),
				null, null),
			new BeamAnimInfo(
				new BeamComponent(LaserbeamAnimList.DetectorIdleglow, 42, 116, 0.42f, AlphaFuncs.Sine),
				new BeamComponent(LaserbeamAnimList.DetectorIdlesolid, 153, 204, 0.42f, AlphaFuncs.Sine),
				null, null),
			new BeamAnimInfo(
				new BeamComponent(LaserbeamAnimList.DetectorIdleglow, 42, 122, 0.08f, AlphaFuncs.Square),
				new BeamComponent(LaserbeamAnimList.DetectorIdlesolid, 52, 224, 0.08f, AlphaFuncs.Square),
				null, null),
		};

		enum BeamActions
		{
			Off,
			PreAttack,
			AttackBegin,
			Attack,
			Residue,
			DetectorIdle,
			DetectorWarning,
			Count
		}
		
		/// <summary>
		/// None uses maxOpacity. Sine uses sin(2πt/interval)·(max−min)/2 plus (min+max)/2 in
		/// integer division: for detector idle solid (153–204, 0.42 s), t=0 gives 178 and t=0.105
		/// gives 203. Square uses max for the first half of each interval, so at interval 0.08 and
		/// t=0.05 it gives min.
		/// </summary>
		Color GetCurrentBeamComponentColor(BeamComponent component)
		{
			Color result = Color.White;
			switch (component.alphaFunc)
			{
				case AlphaFuncs.None:
					result = Color.FromNonPremultiplied(255, 255, 255, component.maxOpacity);
					break;

				case AlphaFuncs.Sine:
					result = Color.FromNonPremultiplied(
						255,
						255,
						255,
						(int)(Math.Sin(beamOpacityTimer / component.interval * Math.PI * 2)
						* (component.maxOpacity - component.minOpacity) / 2 + (component.minOpacity + component.maxOpacity) / 2)
						);
					break;

				case AlphaFuncs.Square:
					if (beamOpacityTimer % component.interval < component.interval / 2) {
						result = Color.FromNonPremultiplied(255, 255, 255, component.maxOpacity);
					} else {
						result = Color.FromNonPremultiplied(255, 255, 255, component.minOpacity);
					}
					break;
			}
			return result;
		}

		/// <summary>
		/// On a change of action, resets the opacity timer, picks animations and visibility from
		/// BEAM_ANIM and replays both animators. Every call then recolors the layers and advances
		/// the timer; glow keeps its last color when it has no component, and solid falls back to
		/// white.
		/// </summary>
		void UpdateBeamAction(BeamActions action, float deltaTime)
		{
			BeamAnimInfo animInfo = BEAM_ANIM[(int)action];
			if (beamAction != action) {
				beamAction = action;
				beamOpacityTimer = 0;
				if (animInfo.start != null) {
					beamSolid.StartAnimator.CurrentAnimation = (int)animInfo.start;
					beamSolid.StartAnimator.Visible = true;
				} else {
					beamSolid.StartAnimator.Visible = false;
				}
				if (animInfo.end != null) {
					beamSolid.EndAnimator.CurrentAnimation = (int)animInfo.end;
					beamSolid.EndAnimator.Visible = true;
				} else {
					beamSolid.EndAnimator.Visible = false;
				}
				if (animInfo.glow != null) {
					beamGlow.Visible = true;
					beamGlow.MidAnimator.CurrentAnimation = (int)animInfo.glow.anim;
					beamGlow.MidAnimator.Visible = true;
				} else {
					beamGlow.Visible = false;
				}
				if (animInfo.solid != null) {
					beamSolid.MidAnimator.CurrentAnimation = (int)animInfo.solid.anim;
					beamSolid.MidAnimator.Visible = true;
				} else {
					beamSolid.MidAnimator.Visible = false;
				}
				beamSolid.Replay();
				beamGlow.Replay();
			}
			if (animInfo.glow != null) {
				beamGlow.SetAnimColor(GetCurrentBeamComponentColor(animInfo.glow));
			}
			beamSolid.SetAnimColor(animInfo.solid != null ? GetCurrentBeamComponentColor(animInfo.solid) : Color.White);

			beamOpacityTimer += deltaTime;
		}

		/// <summary>
		/// Casts against the player and static bodies but not tiles, because tiles are already in
		/// playfieldLaserEnd, and the ray is shortened to that end when it is longer. It returns
		/// true only for a player hit no farther than the wall end; otherwise laserEndPosition
		/// becomes the nearest body hit or the wall end.
		/// </summary>
		Boolean CheckLaser(out RigidBody body)
		{
			body = null;

			SetupRay();
			if ((ray.End - ray.Start).LengthSquared() > (playfieldLaserEnd - ray.Start).LengthSquared()) {
				ray.End = playfieldLaserEnd;
				// The end has moved, so the direction tests are recomputed from the new delta.
				SetupTestMask();
			}
			ray.CollisionMask = CollisionMask.Player | CollisionMask.Static;
			ray.IgnorePlayfieldTiles = true;
			ray.IgnorePlayfieldBodies = false;
			Vector2 position = Vector2.Zero;
			if (Scene2d.Active.CollisionManager.RayCast(ray, out position, out body)) {
				if (body != null && body.Owner is Player) {
					// The cast returns the nearest body, so nothing blocks the beam before the
					// player. The beam end falls back to the wall end, and the player is hit if
					// nearer than it.
					laserEndPosition = playfieldLaserEnd;
					if ((position - ray.Start).LengthSquared() <= (laserEndPosition - ray.Start).LengthSquared()) {
						return true;
					}
				} else if (body != null) {
					laserEndPosition = position;
				} else {
					laserEndPosition = playfieldLaserEnd;
				}
			} else {
				laserEndPosition = playfieldLaserEnd;
			}
			return false;
		}

		/// <summary>
		/// Casts against tiles only. On a miss, the end is clamped to the layer's size plus 64: a
		/// layer 40 tiles wide at scale 16 clamps X to [-64, 704].
		/// </summary>
		void FindPlayfieldLaserEnd()
		{
			SetupRay();
			ray.CollisionMask = CollisionMask.Static;
			ray.IgnorePlayfieldTiles = false;
			ray.IgnorePlayfieldBodies = true;
			Vector2 position = Vector2.Zero;
			if (Scene2d.Active.CollisionManager.RayCast(ray, out position)) {
				laserEndPosition = position;
			} else {
				Paris.Engine.Graphics.Playfield.TileLayer layer = Scene2d.Active.Playfield.CollisionLayer;
				laserEndPosition.X = ParisMath.Clamp(ray.End.X, -64, (Single)(layer.Width * layer.TileScale + 64));
				laserEndPosition.Y = ParisMath.Clamp(ray.End.Y, -64, (Single)(layer.Height * layer.TileScale + 64));
			}
			playfieldLaserEnd = laserEndPosition;
		}
		
		/// <summary>
		/// Starts at the turret's position plus the rotated offset and ends MAX_LASER_LENGTH along
		/// direction.
		/// </summary>
		void SetupRay()
		{
			ray.Start = Position2D + ParisMath.ToVector2(RotatedLaserOffset);
			ray.End = ray.Start + ParisMath.ToVector2(direction) * MAX_LASER_LENGTH;
			SetupTestMask();
		}
		
		/// <summary>
		/// Only the axes the ray moves along are tested; a horizontal beam gets Left and Right
		/// only.
		/// </summary>
		void SetupTestMask()
		{
			ray.TestMask = DirectionTests.None;
			Vector2 delta = ray.End - ray.Start;
			if (delta.X != 0) {
				ray.TestMask |= DirectionTests.Left | DirectionTests.Right;
			}
			if (delta.Y != 0) {
				ray.TestMask |= DirectionTests.Up | DirectionTests.Down;
			}
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.Projectile;
		}
		
		public override bool ShouldPersistGroupSwitch()
		{
			return true;
		}
		
		public override void UpdatePriority()
		{
			base.UpdatePriority();
			priority += 0.00078125f;
		}

		public override void Tick(Single deltaTime)
		{
			base.Tick(deltaTime);

			// While frozen, neither beam animator advances.
			if (IsFrozen) return;
			beamGlow.Tick(deltaTime);
			beamSolid.Tick(deltaTime);
		}
		
		public override void Render()
		{
			base.Render();
			
			UpdatePriority();
			
			Vector2 laserDisplayStart = Position2D + ParisMath.ToVector2(RotatedLaserOffset);
			// Both beams are skipped while laserEndPosition is exactly zero. The glow has no end
			// segment, and the solid end spacing applies only when its impact animator is visible,
			// as in AttackBegin and Attack.
			if (laserEndPosition != Vector2.Zero) {
				beamGlow.StartAnimator.Visible = false;
				beamGlow.EndAnimator.Visible = false;
				beamGlow.StartPosition = laserDisplayStart;
				beamGlow.EndPosition = laserEndPosition;
				beamGlow.StartSpacing = BeamSpacing / 2;
				beamGlow.MidSpacing = BeamSpacing;
				beamGlow.EndSpacing = 0;
				beamGlow.Priority = this.GetRenderPriority() + 0.000390625f;
				beamGlow.Render();
				
				beamSolid.StartPosition = laserDisplayStart;
				beamSolid.EndPosition = laserEndPosition;
				beamSolid.StartSpacing = BeamSpacing / 2;
				beamSolid.MidSpacing = BeamSpacing;
				beamSolid.EndSpacing = beamSolid.EndAnimator.Visible ? LaserBeamEndSpacing : 0;
				beamSolid.Priority = this.GetRenderPriority() + 0.000390625f;
				beamSolid.Render();
			}
		}

		public override Rectangle GetSelectionZone()
		{
			// Tiny frames get a minimum size: a width of 2 or less becomes 10×10, and widths from
			// 3 to 7 grow by 2 on each side, so 5 becomes 9.
			Rectangle rect = Animator.GetCurrentFrameRect(false);
			if (rect.Width <= 2) {
				rect.Width = 10;
				rect.Height = 10;
			} else if (rect.Width < 8) {
				rect.Inflate(2, 0);
			}

			if (rotate90) {
				rect = ParisMath.Rotate90D(rect);
			}

			return ParisMath.OffsetExt(rect, Position);
		}

		/// <summary>
		/// Enter clears tripped. Without a detector a shot starts once shootTimer reaches zero;
		/// with one, tripped is also needed. Warn runs first, and shootTimer is preset to
		/// ShootDuration for the Shoot state that follows.
		/// </summary>
		public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateIdle(stateStep, deltaTime);

			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					Animator.CurrentAnimation = IdleAnimationID;
					animTimer = 0;
					tripped = false;
					break;

				case FSM.StateStep.Execute:
					animTimer += deltaTime;
					if (residue && animTimer < LaserResidueAnimDuration) {
						UpdateBeamAction(BeamActions.Residue, deltaTime);
					} else {
						residue = false;
						if (HasDetector) {
							UpdateBeamAction(BeamActions.DetectorIdle, deltaTime);
						} else {
							UpdateBeamAction(BeamActions.Off, deltaTime);
						}
					}
					
					RigidBody body;
					// Short-circuit: once tripped, CheckLaser is not called again during this
					// Idle, so laserEndPosition stays at its last cast.
					tripped = tripped || CheckLaser(out body);

					Boolean shoot = shootTimer <= 0;
					if (shoot && HasDetector) {
						shoot = tripped;
					}
					if (shoot) {
						shootTimer = ShootDuration;
						fsm.ChangeState((Byte) LaserTurretStates.Warn);
					} else {
						shootTimer -= deltaTime;
					}
					break;
			}
		}

		/// <summary>
		/// Enter sets residue for the next Idle. Execute shows AttackBegin for
		/// LaserBeginAnimDuration (0.04 s by default), then Attack, until shootTimer runs out; the
		/// next state is Idle with WaitDuration.
		/// </summary>
		public void StateShoot(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateIdle(stateStep, deltaTime);
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					Animator.CurrentAnimation = AttackAnimationID;
					animTimer = 0;
					residue = true;
					AudioManager.Singleton.PlaySound(165);
					break;

				case FSM.StateStep.Execute:
					animTimer += deltaTime;
					if (animTimer < LaserBeginAnimDuration) {
						UpdateBeamAction(BeamActions.AttackBegin, deltaTime);
					} else {
						UpdateBeamAction(BeamActions.Attack, deltaTime);
					}
					
					RigidBody body;
					if (CheckLaser(out body)) {
						if (body.Owner is Player) {
							Player player = (Player)body.Owner;
							laserObject.Position = Position;
							// Damage is applied on every tick that the player is in the beam, so
							// the total grows with the time spent in it.
							player.DoDamage(laserObject, new DamageInfo(laserObject, LaserDamage, DamageFlag.LaserBeam));
						}
					}
					
					if (shootTimer <= 0)
					{
						shootTimer = WaitDuration;
						fsm.ChangeState((Byte)FSM.State.Idle);
					}
					else
					{
						shootTimer -= deltaTime;
					}
					break;
			}
		}

		/// <summary>
		/// The sound depends on HasDetector. Each tick, CheckLaser is called only to move the beam
		/// end, and its result is ignored. The test is strictly below zero, so the state changes to
		/// Shoot once warningTimer passes zero after WarnDuration.
		/// </summary>
		public void StateWarn(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					Animator.CurrentAnimation = PreAttackAnimationID;
					warningTimer = WarnDuration;
					if (HasDetector) {
						AudioManager.Singleton.PlaySound(166);
					} else {
						AudioManager.Singleton.PlaySound(167);
					}
					break;

				case FSM.StateStep.Execute:
					if (HasDetector) {
						UpdateBeamAction(BeamActions.DetectorWarning, deltaTime);
					} else {
						UpdateBeamAction(BeamActions.PreAttack, deltaTime);
					}
					
					RigidBody body;
					CheckLaser(out body);

					warningTimer -= deltaTime;
					if (warningTimer < 0f)
					{
						fsm.ChangeState((Byte)LaserTurretStates.Shoot);
					}
					break;
			}
		}
	}
}
