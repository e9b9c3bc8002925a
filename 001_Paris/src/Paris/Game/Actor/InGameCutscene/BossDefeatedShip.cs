/*
 * Drives an in-game cutscene actor: a ship drawn as its own hull sprite plus seven layered
 * sprites, each placed at the actor's position plus its own editable offset. Init points the
 * sprites at animation sets and picks the boss set from the current mission's bounty. Reset
 * restarts every sprite, chooses the Angry or Happy version, maps bounty and version to concrete
 * animations through ApplyBountyAnimations, and puts the state machine in Idle. Each Tick advances
 * all sprites, sends a starfield setup message once players exist, sends a victory message once
 * after VictoryDelay, and slides the ship linearly toward MoveEndDisplacement over MoveDuration.
 * In the Happy version, Idle waits GoodBannerDropDelay and then switches to BannerDrop, which
 * plays the banner's dropping and then dropped animations.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.System.FSM;
using System.ComponentModel;

namespace Paris.Game.Actor.InGameCutscene
{
	public class BossDefeatedShip : Engine.Actor2d
	{
		#region Properties

		/// <summary>
		/// Animation set used for the smoke.
		/// </summary>
		[Category("Class"), Description("Offset of the top ship piece relative to the main ship sprite."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public string SmokeAnimationSet { get; set; }

		/// <summary>
		/// Offset of the top ship piece relative to the main ship sprite.
		/// </summary>
		[Category("Class"), Description("Offset of the top ship piece relative to the main ship sprite."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 TopOffset { get; set; }

		/// <summary>
		/// Offset of the evil banner anim relative to the main ship sprite.
		/// </summary>
		[Category("Class"), Description("Offset of the evil banner anim relative to the main ship sprite."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 EvilBannerOffset { get; set; }

		/// <summary>
		/// Offset of the good banner anim relative to the main ship sprite.
		/// </summary>
		[Category("Class"), Description("Offset of the good banner anim relative to the main ship sprite."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 GoodBannerOffset { get; set; }

		/// <summary>
		/// Delay to apply before dropping the good front banner
		/// </summary>
		[Category("Class"), Description("Delay to apply before dropping the good front banner"),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public float GoodBannerDropDelay { get; set; }

		/// <summary>
		/// Offset of the light relative to the main ship sprite.
		/// </summary>
		[Category("Class"), Description("Offset of the light relative to the main ship sprite."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 LightOffset { get; set; }

		/// <summary>
		/// Offset of window background relative to the main ship sprite.
		/// </summary>
		[Category("Class"), Description("Offset of window background relative to the main ship sprite."),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 WindowBackgroundOffset { get; set; }

		/// <summary>
		/// Offset of boss relative to the main ship sprite.
		/// </summary>
		[Category("Class"), Description("Offset of boss relative to the main ship sprite."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 BossOffset { get; set; }

		/// <summary>
		/// Extra offset to apply to the boss for the ones standing on the floor (Bullseye, Goldfeathers).
		/// </summary>
		[Category("Class"), Description("Extra offset to apply to the boss for the ones standing on the floor (Bullseye, Goldfeathers)."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 BossFloorExtraOffset { get; set; }

		/// <summary>
		/// Offset of the smoke relative to the main ship sprite.
		/// </summary>
		[Category("Class"), Description("Offset of the smoke relative to the main ship sprite."),
			GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 SmokeOffset { get; set; }
		
		/// <summary>
		/// Delay to apply before sending the victory message.
		/// </summary>
		[Category("Class"), Description("Delay to apply before sending the victory message."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public float VictoryDelay { get; set; }

		/// <summary>
		/// End displacement of the ship from its starting position.
		/// </summary>
		[Category("Class"), Description("End displacement of the ship from its starting position."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public Vector3 MoveEndDisplacement { get; set; }
		
		/// <summary>
		/// Time duration to move using the ship's end displacement.
		/// </summary>
		[Category("Class"), Description("Time duration to move using the ship's end displacement."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public float MoveDuration { get; set; }

		/// <summary>
		/// Which version of the ship do we want to play? In editor, we have this for testing, the version be decided by the code by the code in the real game.
		/// </summary>
		[Category("Class"), Description("Which version of the ship do we want to play? In editor, we have this for testing, the version be decided by the code by the code in the real game."),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]

		public BossDefeatedShipVersions ShipVersion
		{
			get
			{
				return shipVersion;
			}
			// Re-applies animations at once only in editor mode and only after the boss animation
			// set path is set, so editing the property previews the change; in game, Reset calls
			// ApplyBountyAnimations itself.
			set
			{
				shipVersion = value;

				if (!string.IsNullOrEmpty(bossAnim.AnimationSetPath) && ContextManager.Singleton.EditorMode)
				{
					ApplyBountyAnimations();
				}
			}
		}

		/// <summary>
		/// Which Bounty to show
		/// </summary>
		[Category("Class"), Description("Which Bounty to show"),
		 GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
		public BountyTypes BountyType
		{
			get { return bountyType; }
			// Skipped while the context is serializing, so loading saved properties only stores
			// the value; a later edit in the editor reloads the boss set path and re-applies the
			// animations.
			set
			{  
				bountyType = value;
				if (!ContextManager.Singleton.Serializing && ContextManager.Singleton.EditorMode)
				{
					LoadBossAnim();
					ApplyBountyAnimations();
				}
			}
		}
			
		#endregion
		#region Member Variables

		private BossDefeatedShipVersions	shipVersion = BossDefeatedShipVersions.Angry;
		/// <summary>
		/// Set by ApplyBountyAnimations: true for BountyA and BountyB, false for BountyC; Render
		/// adds BossFloorExtraOffset to the boss position only when it is true.
		/// </summary>
		private bool			            hasFloorOffset;

		/// <summary>
		/// The three timers accumulate deltaTime; Reset zeroes them, and the Idle state's enter
		/// step also zeroes goodBannerTimer.
		/// </summary>
		private float						goodBannerTimer;
		private float						victoryTimer;
		private bool						victoryMessageSent;
		private bool						starfieldSetupMessageSent;
		private float						moveTimer;

		// Sprites
		private AnimatedObject2d			topAnim = new AnimatedObject2d();
		private AnimatedObject2d			evilBannerAnim = new AnimatedObject2d();
		private AnimatedObject2d			goodBannerAnim = new AnimatedObject2d();
		private AnimatedObject2d			lightAnim = new AnimatedObject2d();
		private AnimatedObject2d			windowBackgroundAnim = new AnimatedObject2d();
		private AnimatedObject2d			bossAnim = new AnimatedObject2d();
		private AnimatedObject2d			smokeAnim = new AnimatedObject2d();
		/// <summary>
		/// Starts at BountyA and is overwritten in Init when a current mission exists.
		/// </summary>
		private BountyTypes bountyType = BountyTypes.BountyA;
		#endregion
		#region FSM

		/// <summary>
		/// Passed as ints to SetState and ChangeState, so their values must match the order in
		/// which AddStates registers the state functions.
		/// </summary>
		public enum BossDefeatedShipStates
		{
			Idle,
			BannerDrop,
		}

		public enum BossDefeatedShipVersions
		{
			Angry,
			Happy
		}

		#endregion

		#region Construct / Initialize / Uninitialize


		/// <summary>
		/// Defaults: the banner drops 2 after Idle starts, victory goes out at 5, floor-standing
		/// bosses get 40 added to Y, and the ship drifts -10 on X over 7, all in the units of
		/// deltaTime.
		/// </summary>
		public BossDefeatedShip()
		{
			GoodBannerDropDelay = 2.0f;
			VictoryDelay = 5.0f;
			BossFloorExtraOffset = new Vector3(0, 40, 0);

			MoveEndDisplacement = new Vector3(-10, 0, 0);
			MoveDuration = 7.0f;
		}


		public override void Init()
		{
			base.Init();

			// All sprites except boss and smoke share the actor's own AnimationSet and differ only
			// by the animation index chosen in Reset and ApplyBountyAnimations.
			topAnim.AnimationSetPath = AnimationSet;
			evilBannerAnim.AnimationSetPath = AnimationSet;
			goodBannerAnim.AnimationSetPath = AnimationSet;
			lightAnim.AnimationSetPath = AnimationSet;
			windowBackgroundAnim.AnimationSetPath = AnimationSet;
			smokeAnim.AnimationSetPath = SmokeAnimationSet;
			// With no current mission, as in the editor, bountyType keeps its default or edited
			// value.
			if (GameInfo.Singleton.CurrentMission != null)
			{
				bountyType = GameInfo.Singleton.GetBountyForMission(GameInfo.Singleton.CurrentMission.Info.Type);
			}
			// Must come before bossAnim.Init so the boss sprite initializes with the set path
			// chosen for the bounty.
			LoadBossAnim();
			
			topAnim.Init();
			evilBannerAnim.Init();
			goodBannerAnim.Init();
			lightAnim.Init();
			windowBackgroundAnim.Init();
			bossAnim.Init();
			smokeAnim.Init();
		}

		public void LoadBossAnim()
		{
			// A bounty value outside these three cases leaves the boss set path unchanged.
			switch (bountyType)
			{
				case BountyTypes.BountyA:
					bossAnim.AnimationSetPath = @"2d\Animations\GameObjects\Enemy\SP_BOSS_Goblin\Sp_boss_goblin";
					break;
				case BountyTypes.BountyB:
					bossAnim.AnimationSetPath = @"2d\Animations\GameObjects\Enemy\SP_BOSS01\Sp_boss01";
					break;
				case BountyTypes.BountyC:
					bossAnim.AnimationSetPath = @"2d\Animations\GameObjects\Enemy\SP_BOSS_VonGuu\Sp_boss_vonguu";
					break;
			}

		}

		public override void Uninit()
		{
			base.Uninit();
		}

		public override void Reset()
		{
			// Sprites are reset before their current animations are assigned, so the assignments
			// below are not undone.
			base.Reset();

			topAnim.Reset();
			evilBannerAnim.Reset();
			goodBannerAnim.Reset();
			lightAnim.Reset();
			windowBackgroundAnim.Reset();
			bossAnim.Reset();
			smokeAnim.Reset();

			// The actor's own animator draws the hull.
			Animator.CurrentAnimation = (int)SPGameContext.SPAnimation.bossDefeatedShip;
			goodBannerAnim.CurrentAnimation = (int)SPGameContext.SPAnimation.bossDefeatedBannersIdle;
			lightAnim.CurrentAnimation = (int)SPGameContext.SPAnimation.bossDefeatedLight;
			windowBackgroundAnim.CurrentAnimation = (int)SPGameContext.SPAnimation.bossDefeatedWindowBackground;
			smokeAnim.CurrentAnimation = (int)SPGameContext.SPAnimation.bossDefeatedSmoke;

			// Only in the SP game context is the version taken from game info; elsewhere the
			// version keeps whatever was set, such as an editor choice.
			if (ContextManager.Singleton.CurrentContext is SPGameContext)
			{
				ShipVersion = (GameInfo.Singleton.IsBossHappy) ? BossDefeatedShipVersions.Happy : BossDefeatedShipVersions.Angry;
			}
			// Runs after the version is decided, because the boss animation depends on it.
			ApplyBountyAnimations();

			goodBannerTimer = 0;
			victoryTimer = 0;
			victoryMessageSent = false;
			moveTimer = 0;
			starfieldSetupMessageSent = false;

			// In editor mode the smoke and good banner keep their current visibility; in game,
			// Angry shows the smoke and hides the good banner, and Happy does the reverse.
			if (!ContextManager.Singleton.EditorMode)
			{
				switch (ShipVersion)
				{
					case BossDefeatedShipVersions.Angry:
						smokeAnim.Visible = true;
						goodBannerAnim.Visible = false;
						break;
					case BossDefeatedShipVersions.Happy:
						smokeAnim.Visible = false;
						goodBannerAnim.Visible = true;
						break;
				}
			}

			fsm.SetState((int)BossDefeatedShipStates.Idle);

		}

		/// <summary>
		/// For each bounty, picks the evil banner, top piece and boss animations from that bounty's
		/// prop enum and sets hasFloorOffset; the boss animation alone follows ShipVersion. A
		/// bounty outside the three cases changes nothing.
		/// </summary>
		public void ApplyBountyAnimations()
		{
			switch (bountyType)
			{
				case BountyTypes.BountyA:
					evilBannerAnim.CurrentAnimation = (int)GoblinBossProps.EvilBanner;
					
					// Ship debris
					topAnim.CurrentAnimation = (int)GoblinBossProps.BossTop;

					// Boss
					hasFloorOffset = true;
					switch (ShipVersion)
					{
						case BossDefeatedShipVersions.Angry:
							bossAnim.CurrentAnimation = (int)GoblinBossProps.BossAngry;
							break;

						case BossDefeatedShipVersions.Happy:
							bossAnim.CurrentAnimation = (int)GoblinBossProps.BossHappy;
							break;
					}
					break;
				case BountyTypes.BountyB:
					// Front banner 
					evilBannerAnim.CurrentAnimation = (int)VonGoopBossProps.EvilBanner;

					// Ship debris
					topAnim.CurrentAnimation = (int)VonGoopBossProps.BossTop;

					// Boss
					hasFloorOffset = true;
					switch (ShipVersion)
					{
						case BossDefeatedShipVersions.Angry:
							bossAnim.CurrentAnimation = (int)VonGoopBossProps.BossAngry;
							break;

						case BossDefeatedShipVersions.Happy:
							bossAnim.CurrentAnimation = (int)VonGoopBossProps.BossHappy;
							break;
					}
					break;
				case BountyTypes.BountyC:
					// Front banner 
					evilBannerAnim.CurrentAnimation = (int)GardenBossProps.EvilBanner;

					// Ship debris
					topAnim.CurrentAnimation = (int)GardenBossProps.BossTop;

					// Boss
					hasFloorOffset = false;
					switch (ShipVersion)
					{
						case BossDefeatedShipVersions.Angry:
							bossAnim.CurrentAnimation = (int)GardenBossProps.BossAngry;
							break;

						case BossDefeatedShipVersions.Happy:
							bossAnim.CurrentAnimation = (int)GardenBossProps.BossHappy;
							break;
					}
					break;
			}
		}

		#endregion

		#region AddState functions

		/// <summary>
		/// Registered in the order of the BossDefeatedShipStates values.
		/// </summary>
		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateIdle));
			fsm.AddState(new FSM.State(StateBannerDrop));
		}

		#endregion

		#region Render

		/// <summary>
		/// Draws back to front: smoke, opaque window, boss, translucent window, hull, banners,
		/// light and top piece.
		/// </summary>
		public override void Render()
		{
			//smoke
			smokeAnim.SetPosition(Position + SmokeOffset);
			// Unlike the other sprites, the smoke uses a priority built from the Fader priority
			// plus the lowest game priority rather than the actor's own.
			smokeAnim.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Fader) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.Lowest));

			//back window
			windowBackgroundAnim.AnimColor = Color.White;
			windowBackgroundAnim.SetPosition(Position + WindowBackgroundOffset);
			windowBackgroundAnim.Render(this.GetRenderPriority());

			//boss
			bossAnim.SetPosition(Position + BossOffset + (hasFloorOffset ? BossFloorExtraOffset : Vector3.Zero));
			// The boss position adds BossFloorExtraOffset only when hasFloorOffset is true; with
			// the default (0, 40, 0) and a BossOffset of (10, 0, 0), a BountyA boss sits at
			// Position + (10, 40, 0) and a BountyC boss at Position + (10, 0, 0).
			bossAnim.Render(this.GetRenderPriority());

			//front window
			windowBackgroundAnim.AnimColor = new Color(255, 255, 255, 144);
			windowBackgroundAnim.SetPosition(Position + WindowBackgroundOffset);
			// Second pass of the same window sprite at alpha 144 of 255, drawn after the boss so
			// the boss shows through a translucent pane.
			windowBackgroundAnim.Render(this.GetRenderPriority());

			//hull
			base.Render();

			//front banner
			evilBannerAnim.SetPosition(Position + EvilBannerOffset);
			// The evil banner is drawn in both versions; the good banner below stays hidden in
			// game for the Angry version because Reset clears its visibility.
			evilBannerAnim.Render(this.GetRenderPriority());
			
			//front banner droping
			goodBannerAnim.SetPosition(Position + GoodBannerOffset);
			goodBannerAnim.Render(this.GetRenderPriority());

			//light
			lightAnim.SetPosition(Position + LightOffset);
			lightAnim.Render(this.GetRenderPriority());
			
			//ship debries
			topAnim.SetPosition(Position + TopOffset);
			topAnim.Render(this.GetRenderPriority());
		}

		public override void RenderEditor()
		{
			base.RenderEditor();

			// Tints the window and evil banner while the actor is selected in the editor.
			windowBackgroundAnim.AnimColor = (Selected) ? Color.FromNonPremultiplied(255, 255, 255, 192) : Color.White;
			evilBannerAnim.AnimColor = (Selected) ? Color.FromNonPremultiplied(255, 127, 127, 192) : Color.White;

			// Only when selected, the window and good banner are also drawn here, with no priority
			// argument.
			if (Selected)
			{
				windowBackgroundAnim.Render();
				goodBannerAnim.Render();
			}
		}

		#endregion

		#region Tick
		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			topAnim.Tick(deltaTime);
			evilBannerAnim.Tick(deltaTime);
			goodBannerAnim.Tick(deltaTime);
			lightAnim.Tick(deltaTime);
			windowBackgroundAnim.Tick(deltaTime);
			bossAnim.Tick(deltaTime);
			smokeAnim.Tick(deltaTime);

			// Sent once, on the first tick with at least one player; Reset clears the flag so it
			// can go out again.
			if (((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0 && !starfieldSetupMessageSent)
			{
				SendMessageAll(Messages.StarfieldSetup);
				starfieldSetupMessageSent = true;
			}

			// Send victory message when time is up.
			victoryTimer += deltaTime;
			// Like the starfield message, this has a sent flag: once victoryTimer reaches
			// VictoryDelay, Victory goes out once until Reset clears the flag.
			if (victoryTimer >= VictoryDelay && !victoryMessageSent)
			{
				SendMessageAll(Messages.Victory);
				victoryMessageSent = true;
			}

			// Displace ship from starting position
			moveTimer += deltaTime;
			// With MoveDuration 7 and MoveEndDisplacement (-10, 0, 0), moveTimer 3.5 gives a ratio
			// of 0.5 and a position of InitialPosition + (-5, 0, 0); from 7 on, the clamp holds it
			// at (-10, 0, 0). Position is overwritten every tick, so any other change to it is
			// replaced.
			Position = InitialPosition + ParisMath.Clamp((moveTimer / MoveDuration), 0.0f, 1.0f) * MoveEndDisplacement;
		}

		#endregion
		#region State functions

		/// <summary>
		/// The banner countdown runs only in the execute_load step and only for the Happy version,
		/// so an Angry ship stays in Idle.
		/// </summary>
		public void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch ((FSM.StateStep)stateStep)
			{
				case FSM.StateStep.enter:
					goodBannerTimer = 0;
					break;
				case FSM.StateStep.execute_load:
					if (ShipVersion == BossDefeatedShipVersions.Happy)
					{
						goodBannerTimer += deltaTime;
						if (goodBannerTimer >= GoodBannerDropDelay)
						{
							fsm.ChangeState((int)BossDefeatedShipStates.BannerDrop);
						}
					}
					break;
				case FSM.StateStep.execute_game:
				case FSM.StateStep.execute_editor:
					break;
			}
		}

		/// <summary>
		/// Enter plays the sound and starts the dropping animation; each execute_load step then
		/// waits for it to finish before switching to the dropped animation.
		/// </summary>
		public void StateBannerDrop(FSM.StateStep stateStep, float deltaTime)
		{

			switch ((FSM.StateStep)stateStep)
			{
				case FSM.StateStep.enter:
					AudioManager.Singleton.PlaySound((int)Sounds.Toad, -1);
					goodBannerAnim.CurrentAnimation = (int)SPGameContext.SPAnimation.bossDefeatedBannersDropping;
					break;
				case FSM.StateStep.execute_load:
					// Checking that the dropped animation is not already current keeps it from
					// being restarted on every later step.
					if (goodBannerAnim.CurrentAnimation != (int)SPGameContext.SPAnimation.bossDefeatedBannersDropped && goodBannerAnim.Finished)
					{
						goodBannerAnim.CurrentAnimation = (int)SPGameContext.SPAnimation.bossDefeatedBannersDropped;
					}
					break;
				case FSM.StateStep.execute_game:
				case FSM.StateStep.execute_editor:
					break;
			}
		}

		#endregion

	}
}
