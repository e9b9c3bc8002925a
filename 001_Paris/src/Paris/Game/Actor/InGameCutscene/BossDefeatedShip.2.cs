/*
 * Drives the end-of-mission ship cutscene actor, which layers several sub-animations (top,
 * banners, light, window, boss and smoke) around the base ship sprite and picks the boss art from
 * the mission's bounty and the boss mood. Init resolves the bounty and boss animation set, and
 * Reset chooses the mood, applies per-bounty animation indices and sets banner and smoke
 * visibility. Each Tick advances every sub-animation, sends the starfield and victory messages at
 * most once each between resets, and slides the ship toward its end displacement. A two-state
 * machine drops the good banner after a delay, but only for the happy version.
 */
using System;
using System.ComponentModel;

using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Scene;

using Paris.Game;
using Paris.Game.Data;
using Paris.Game.Actor.Objects;

using Paris.System;
using Paris.System.FSM;

namespace Paris.Game.Actor.InGameCutscene
{
	public class BossDefeatedShip : Actor2d
	{
		public enum BossDefeatedShipStates : int	
		{
			Idle = 0,
			BannerDrop,
		};

		public enum BossDefeatedShipVersions : int	
		{
			Angry = 0,
			Happy,
		};

		/// <summary>
		/// Read by ApplyBountyAnimations to pick the boss animation index and by Reset to choose
		/// smoke or good-banner visibility.
		/// </summary>
		private BossDefeatedShipVersions shipVersion;
		/// <summary>
		/// Set per bounty by ApplyBountyAnimations; when true, Render adds BossFloorExtraOffset to
		/// the boss position.
		/// </summary>
		private bool hasFloorOffset;
		private float goodBannerTimer;
		private float victoryTimer;
		/// <summary>
		/// The two sent flags make each broadcast fire once per Reset instead of every frame after
		/// its condition holds.
		/// </summary>
		private bool victoryMessageSent;
		private bool starfieldSetupMessageSent;
		private float moveTimer;

		private AnimatedObject2d topAnim				= new AnimatedObject2d();
		private AnimatedObject2d evilBannerAnim			= new AnimatedObject2d();
		private AnimatedObject2d goodBannerAnim			= new AnimatedObject2d();
		private AnimatedObject2d lightAnim				= new AnimatedObject2d();
		private AnimatedObject2d windowBackgroundAnim	= new AnimatedObject2d();
		private AnimatedObject2d bossAnim				= new AnimatedObject2d();
		private AnimatedObject2d smokeAnim				= new AnimatedObject2d();

		private BountyTypes bountyType = BountyTypes.BountyA;

		#region Editable Properties
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Which version of the ship do we want to play? In editor, we have this for testing, the version be decided by the code by the code in the real game.")]
		public BossDefeatedShipVersions ShipVersion
		{
			get { return shipVersion; }
			// Outside the editor this only stores the value, so runtime callers such as Reset must
			// call ApplyBountyAnimations themselves; the path check keeps the editor from applying
			// indices before LoadBossAnim has given the boss a set.
			set
			{
				shipVersion = value;
				if( (!string.IsNullOrEmpty(bossAnim.AnimationSetPath)) && ContextManager.Singleton.EditorMode )
				{
					ApplyBountyAnimations();
				}
			}
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Which Bounty to show")]
		public BountyTypes BountyType
		{
			get { return bountyType; }
			set
			{
				bountyType = value;

				// Skipped while serializing so loading a saved value does not reload animations
				// halfway through deserialization.
				if( (!ContextManager.Singleton.Serializing) && ContextManager.Singleton.EditorMode )
				{
					LoadBossAnim();
					ApplyBountyAnimations();
				}
			}
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of the top ship piece relative to the main ship sprite.")]
		public Vector3 TopOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of the top ship piece relative to the main ship sprite.")]
		public string SmokeAnimationSet { get; set; }	

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of the evil banner anim relative to the main ship sprite.")]
		public Vector3 EvilBannerOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of the good banner anim relative to the main ship sprite.")]
		public Vector3 GoodBannerOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Delay to apply before dropping the good front banner")]
		public float GoodBannerDropDelay { get; set; }			

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of boss relative to the main ship sprite.")]
		public Vector3 BossOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Extra offset to apply to the boss for the ones standing on the floor (Bullseye, Goldfeathers).")]
		public Vector3 BossFloorExtraOffset { get; set; }		

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of window background relative to the main ship sprite.")]
		public Vector3 WindowBackgroundOffset { get; set; }
		
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of the smoke relative to the main ship sprite.")]
		public Vector3 SmokeOffset { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Offset of the light relative to the main ship sprite.")]
		public Vector3 LightOffset { get; set; }
				
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Delay to apply before sending the victory message.")]
		public float VictoryDelay { get; set; }	

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("Time duration to move using the ship's end displacement.")]
		public float MoveDuration { get; set; }		
		
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Editable), Category("Class"), Description("End displacement of the ship from its starting position.")]
		public Vector3 MoveEndDisplacement { get; set; }		
		#endregion
		
		/// <summary>
		/// Defaults: the good banner drops 2 seconds after entering Idle, victory is requested
		/// after 5 seconds, floor-standing bosses sit 40 units lower on Y, and the ship drifts 10
		/// units left over 7 seconds.
		/// </summary>
		public BossDefeatedShip()
		{
			GoodBannerDropDelay		= 2.0f;		
			VictoryDelay			= 5.0f;
			BossFloorExtraOffset	= new Vector3(0.0f, 40.0f, 0.0f);	
			MoveEndDisplacement		= new Vector3(-10.0f, 0.0f, 0.0f);			
			MoveDuration			= 7.0f;					
		}

		public override void Init()
		{
			base.Init();

			// All sub-animations except smoke and boss share the ship's own animation set and
			// differ only by animation index.
			topAnim.AnimationSetPath			= AnimationSet;
			evilBannerAnim.AnimationSetPath		= AnimationSet;		
			goodBannerAnim.AnimationSetPath		= AnimationSet;			
			lightAnim.AnimationSetPath			= AnimationSet;
			windowBackgroundAnim.AnimationSetPath = AnimationSet;
			smokeAnim.AnimationSetPath			= SmokeAnimationSet;
			
			// In a running mission the bounty comes from the mission type and overrides any value
			// set in the editor; without a mission the edited BountyType is kept.
			if( GameInfo.Singleton.CurrentMission != null )
			{
				bountyType = GameInfo.Singleton.GetBountyForMission(GameInfo.Singleton.CurrentMission.Info.Type);
			}
			
			// Must run before bossAnim.Init so the boss animation set path is in place when it
			// initialises.
			LoadBossAnim();
			
			topAnim.Init();
			evilBannerAnim.Init();		
			goodBannerAnim.Init();			
			lightAnim.Init();
			windowBackgroundAnim.Init();
			bossAnim.Init();
			smokeAnim.Init();
		}
		
		/// <summary>
		/// Only the three listed bounty values set a path; any other value leaves bossAnim with
		/// whatever path it already had.
		/// </summary>
		public void LoadBossAnim()
		{
			switch(bountyType)
			{
				case BountyTypes.BountyA:
					bossAnim.AnimationSetPath = "2d\\Animations\\GameObjects\\Enemy\\SP_BOSS_Goblin\\Sp_boss_goblin";
					break;
					
				case BountyTypes.BountyB:
					bossAnim.AnimationSetPath = "2d\\Animations\\GameObjects\\Enemy\\SP_BOSS01\\Sp_boss01";
					break;
					
				case BountyTypes.BountyC:
					bossAnim.AnimationSetPath = "2d\\Animations\\GameObjects\\Enemy\\SP_BOSS_VonGuu\\Sp_boss_vonguu";
					break;						
			}			
		}

		public override void Uninit()
		{
			base.Uninit();
		}

		public override void Reset()
		{
			base.Reset();

			topAnim.Reset();
			evilBannerAnim.Reset();			
			goodBannerAnim.Reset();						
			lightAnim.Reset();
			windowBackgroundAnim.Reset();
			bossAnim.Reset();
			smokeAnim.Reset();						
			
			Animator.CurrentAnimation	= 6;								// Show top back
			goodBannerAnim.CurrentAnimation	= 5;							// Show banner back
			lightAnim.CurrentAnimation		= 9;							// Show light
			windowBackgroundAnim.CurrentAnimation	= 7;					// Show window		
			smokeAnim.CurrentAnimation		= 0;							// Show smoke
			
			// The mood comes from game state only in single-player context; elsewhere the edited
			// ShipVersion stays.
			if( ContextManager.Singleton.CurrentContext is SPGameContext )
			{
				ShipVersion = GameInfo.Singleton.IsBossHappy? BossDefeatedShipVersions.Happy :BossDefeatedShipVersions.Angry;
			}
			
			// Called explicitly because the ShipVersion setter above only reapplies animations in
			// editor mode.
			ApplyBountyAnimations();

			goodBannerTimer = 0.0f;
			victoryTimer    = 0.0f;
			victoryMessageSent = false;
			moveTimer       = 0.0f;
			starfieldSetupMessageSent = false;
			
			
			// The editor leaves visibility alone so both smoke and good banner stay available for
			// placement.
			if( !ContextManager.Singleton.EditorMode )
			{
				switch(ShipVersion)
				{
					case BossDefeatedShipVersions.Angry:
					{
						smokeAnim.Visible		= true;
						goodBannerAnim.Visible	= false;
					}
					break;
					
					case BossDefeatedShipVersions.Happy:
					{
						smokeAnim.Visible		= false;
						goodBannerAnim.Visible	= true;
					}
					break;
				}			
			}
			
			// The machine restarts in Idle, whose Enter step clears the banner timer again.
			fsm.SetState((byte)BossDefeatedShipStates.Idle);
		}
		
		/// <summary>
		/// Sets the evil banner, top piece and boss animation indices for the current bounty, with
		/// the boss index also depending on ShipVersion, e.g. BountyB with Happy gives boss
		/// animation 43 and a floor offset. A bounty outside the three cases changes nothing,
		/// leaving earlier indices and hasFloorOffset as they were.
		/// </summary>
		public void ApplyBountyAnimations()
		{
			switch(bountyType)
			{
				case BountyTypes.BountyA:
					evilBannerAnim.CurrentAnimation = 1;
					topAnim.CurrentAnimation		= 10;		
					hasFloorOffset					= true;
					
					switch(ShipVersion)
					{
						case BossDefeatedShipVersions.Angry:
							bossAnim.CurrentAnimation = 16;
							break;
							
						case BossDefeatedShipVersions.Happy:
							bossAnim.CurrentAnimation = 15;
							break;
					}					
					break;
					
				case BountyTypes.BountyB:
					evilBannerAnim.CurrentAnimation = 2;
					topAnim.CurrentAnimation		= 11;
					hasFloorOffset					= true;
					
					switch(ShipVersion)
					{
						case BossDefeatedShipVersions.Angry:
							bossAnim.CurrentAnimation = 42;
							break;
							
						case BossDefeatedShipVersions.Happy:
							bossAnim.CurrentAnimation = 43;
							break;
					}					
					break;
					
				case BountyTypes.BountyC:
					evilBannerAnim.CurrentAnimation = 3;
					topAnim.CurrentAnimation		= 12;
					hasFloorOffset					= false;
					
					switch(ShipVersion)
					{
						case BossDefeatedShipVersions.Angry:
							bossAnim.CurrentAnimation = 76;
							break;
							
						case BossDefeatedShipVersions.Happy:
							bossAnim.CurrentAnimation = 50;
							break;
					}					
					break;					
			}				
		}

		/// <summary>
		/// States are added in the same order as the BossDefeatedShipStates values, which Reset and
		/// StateIdle cast to byte when selecting a state.
		/// </summary>
		protected override void AddStates()
		{
			base.AddStates();
			fsm.AddState( new FSM.State( StateIdle ) );
			fsm.AddState( new FSM.State( StateBannerDrop ) );	
		}		
		
		public override void Render()
		{
			// Smoke uses a fixed priority built from the world and cutscene maxima rather than the
			// ship's own priority.
			smokeAnim.SetPosition(Position + SmokeOffset);
			smokeAnim.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.PrimaryWorldMax) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.MissionCutsceneMax));
			
			// Pieces at the ship's priority are drawn in this sequence, and the sequence sets the
			// layering: window, boss, window again, ship body, banners, light, top.
			windowBackgroundAnim.AnimColor = Color.White;
			windowBackgroundAnim.SetPosition(Position + WindowBackgroundOffset);
			windowBackgroundAnim.Render(GetRenderPriority());			
			
			// With defaults and a floor-standing boss, the boss is drawn at Position + BossOffset
			// + (0, 40, 0).
			bossAnim.SetPosition(Position + BossOffset + (hasFloorOffset? BossFloorExtraOffset : Vector3.Zero));
			bossAnim.Render(GetRenderPriority());					
			
			// The second window pass at alpha 144 of 255 lays a translucent copy of the window
			// over the boss; it must come after the boss draw to cover it.
			windowBackgroundAnim.AnimColor = new Color(255, 255, 255, 144);
			windowBackgroundAnim.SetPosition(Position + WindowBackgroundOffset);
			windowBackgroundAnim.Render(GetRenderPriority());	
			base.Render();				

			evilBannerAnim.SetPosition(Position + EvilBannerOffset);
			evilBannerAnim.Render(GetRenderPriority());

			goodBannerAnim.SetPosition(Position + GoodBannerOffset);
			goodBannerAnim.Render(GetRenderPriority());			

			lightAnim.SetPosition(Position + LightOffset);
			lightAnim.Render(GetRenderPriority());

			topAnim.SetPosition(Position + TopOffset);
			topAnim.Render(GetRenderPriority());
		}
		
		public override void RenderEditor()
		{
			base.RenderEditor();
			
			// When selected, the window and evil banner are drawn translucent, the banner tinted
			// red, and the window and good banner are rendered again so they show while editing.
			windowBackgroundAnim.AnimColor = Selected? Color.FromNonPremultiplied(255, 255, 255, 192) : Color.White;
			evilBannerAnim.AnimColor = Selected? Color.FromNonPremultiplied(255, 127, 127, 192) : Color.White;		
			
			if( Selected )
			{
				windowBackgroundAnim.Render();	
				goodBannerAnim.Render();				
			}
		}
		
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

			// The starfield broadcast waits until the player spawner has at least one player.
			if( ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0 && !starfieldSetupMessageSent )
			{
				SendMessageAll((int)MessageType.StarfieldHidePlanets, null);
				starfieldSetupMessageSent = true;
			}
			
			victoryTimer += deltaTime;
			// Once VictoryDelay has passed, the victory request is sent once; Reset clears the flag.
			if( victoryTimer >= VictoryDelay && !victoryMessageSent )
			{
				SendMessageAll((int)MessageType.CutscenePlayerVictoryRequested, null);
				victoryMessageSent = true;
			}
			
			// Progress is clamped to 0..1, so with defaults at 3.5 seconds the ship sits at
			// InitialPosition + (-5, 0, 0) and from 7 seconds on it stays at (-10, 0, 0). This
			// overwrites Position every tick, so other movement is not kept.
			moveTimer += deltaTime;
			Position = InitialPosition + ParisMath.Clamp(moveTimer / MoveDuration, 0.0f, 1.0f) * MoveEndDisplacement;			
		}
		
		public void StateIdle( FSM.StateStep stateStep, float deltaTime )
		{
			switch( stateStep )
			{
				case FSM.StateStep.Enter:
				{
					goodBannerTimer = 0.0f;
					break;
				}
				case FSM.StateStep.Update:
				{
					// Only the happy version counts toward the drop; the angry version remains in
					// Idle until the next Reset.
					if( ShipVersion == BossDefeatedShipVersions.Happy )
					{
						goodBannerTimer += deltaTime;
						if( goodBannerTimer >= GoodBannerDropDelay)
						{
							fsm.ChangeState( (byte)BossDefeatedShipStates.BannerDrop );
						}
					}
					break;
				}
				case FSM.StateStep.Exit:
				{
					break;
				}
			}
		}
		
		public void StateBannerDrop( FSM.StateStep stateStep, float deltaTime )
		{
			switch( stateStep )
			{
				case FSM.StateStep.Enter:
				{
					// Entering the state plays the ending sound and starts banner animation 8
					// once.
					AudioManager.Singleton.PlaySound((int)SndID.ConstellationEnding, -1);					
					goodBannerAnim.CurrentAnimation = 8;										
					break;
				}
				case FSM.StateStep.Update:
				{
					// After animation 8 finishes the banner switches to animation 4; the
					// inequality check keeps animation 4 from being reassigned, and so restarted,
					// every frame.
					if( (goodBannerAnim.CurrentAnimation != 4) && goodBannerAnim.Finished )
					{
						goodBannerAnim.CurrentAnimation = 4;
					}
					break;
				}
				case FSM.StateStep.Exit:
				{
					break;
				}			
			}
		}
	}
}
