/*
 * Pet actor that follows its owning Player and has two kinds, angel or devil. The kind picks its
 * animations and its offset angle from ANIM_INFOS and picks the bonuses it may grant from
 * ACTIONS_TO_PET. A state machine runs Appear, then Idle, then Disappear. Idle eases the pet
 * toward a moving point beside the owner and times battle-room lockdowns. The public action
 * methods spawn gold or an item when the owner's stats thresholds are met, and all of them
 * dereference Owner, so Owner must be set before they are called.
 */
using System;

using Paris;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.System.FSM;

using Microsoft.Xna.Framework;

namespace Paris.Game.Actor.Objects
{
	/// <summary>
	/// The angel or devil pet.
	/// </summary>
	public class Pet : Actor2d
	{
		#region PetAnimInfo

		/// <summary>
		/// Groups the per-kind animations with the angle, in radians, at which the pet sits from
		/// the owner; ANIM_INFOS holds one entry per PetTypes value.
		/// </summary>
		private class PetAnimInfo
		{
			public PetAnimInfo( PetsAnimList idle, PetsAnimList appear, PetsAnimList disappear, PetsAnimList givingStuff, float angle )
			{
				Idle = idle;
				Appear = appear;
				Disappear = disappear;
				GivingStuff = givingStuff;
				Angle = angle;
			}

			public PetsAnimList Idle { get; private set; }

			public PetsAnimList Appear { get; private set; }

			public PetsAnimList Disappear { get; private set; }

			public PetsAnimList GivingStuff { get; private set; }

			public float Angle { get; private set; }
		}

		#endregion // PetAnimInfo

		#region PetActions

		/// <summary>
		/// CanDoAction indexes ACTIONS_TO_PET by this value, so the order here must match that
		/// table. Count has no entry there.
		/// </summary>
		public enum PetActions
		{
			GoldBonusBattleRoom,
			DropSubweapon,
			GoldBonusKill,
			GoldBonusCombo,
			GoldBonusQuickEndLevel,

			Count
		}

		#endregion // PetActions

		#region PetTypes

		/// <summary>
		/// Used as an index into ANIM_INFOS, so the order must match that table. Count has no entry
		/// there.
		/// </summary>
		public enum PetTypes
		{
			Angel,
			Devil,
			
			Count
		}

		#endregion // PetType

		#region States

		/// <summary>
		/// The byte value of each member is passed to the state machine, and AddStates registers
		/// the handlers in this same order.
		/// </summary>
		private enum States
		{
			Appear,

			Idle,

			Disappear,

			Count
		}

		#endregion // States
		
		#region Static Fields

		/// <summary>
		/// What pet each action uses.
		/// </summary>
		private static readonly PetTypes[] ACTIONS_TO_PET =
		{
			PetTypes.Angel,  // GoldBonusBattleRoom
			PetTypes.Devil,  // DropSubweapon
			PetTypes.Devil,  // GoldBonusKill
			PetTypes.Angel,  // GoldBonusCombo
			PetTypes.Angel   // GoldBonusQuickEndLevel
		};

		/// <summary>
		/// Animation info.
		/// </summary>
		private static readonly PetAnimInfo[] ANIM_INFOS =
		{
			new PetAnimInfo( PetsAnimList.PetgoodIdle, PetsAnimList.PetgoodAppear, PetsAnimList.PetgoodDisappear, PetsAnimList.PetgoodAction, ParisMath.DegreeToRadian(225) ), // Angel
			new PetAnimInfo( PetsAnimList.PetevilIdle, PetsAnimList.PetevilAppear, PetsAnimList.PetevilDisappear, PetsAnimList.PetevilAction, ParisMath.DegreeToRadian(315) )  // Devil
		};

		#endregion // Static Fields

		#region Fields
		
		private Player owner;
		/// <summary>
		/// Seconds spent in the current battle-room fight; StateIdle clears it on any frame that is
		/// not inside a fight.
		/// </summary>
		private float battleRoomBonusTimer;

		private PetTypes petType;

		/// <summary>
		/// Only advanced while idle and only cleared by Reset; it drives the angel's wobble.
		/// </summary>
		private float wanderTimer;
		/// <summary>
		/// Radians, advanced by pi per second in StateIdle for the devil's path.
		/// </summary>
		private float devilAngle;

		/// <summary>
		/// Pool key for the star effect spawned by ActionOnKill; Init registers a pool of one.
		/// </summary>
		private const string STAR_EFFECT = "FX\\ParticlePatternWhiteStar";

		#endregion // Fields

		#region Properties

		public PetTypes PetType
		{
			get { return petType; }
			set
			{
				petType = value;
				// Setting the kind restarts the pet on that kind's Appear animation.
				Animator.CurrentAnimation = (int)AnimInfo.Appear;
			}
		}

		public Player Owner
		{
			get { return owner; }
			set
			{
				owner = value;
				float angle = AnimInfo.Angle;
				// Places the pet 32 units from the centre of the owner's world collision box along
				// the kind's angle, 225 degrees for the angel and 315 for the devil. The value is
				// dereferenced, so null throws.
				BodyComponent.Position = ParisMath.ToVector3( owner.BodyComponent.GetCollisionAtWorldPos().Center ) + ParisMath.Vector3FromAngle( angle ) * 32;
			}
		}

		private PetAnimInfo AnimInfo
		{
			get { return ANIM_INFOS[ (int)PetType ]; }
		}

		#endregion // Properties

		#region Loading/Unloading

		/// <summary>
		/// Initializes the pet data.
		/// </summary>
		public override void Init()
		{
			base.Init();

			GameObjectPoolManager.Singleton.AddPool( STAR_EFFECT, 1 );
		}

		/// <summary>
		/// Reset the pet data.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			battleRoomBonusTimer = 0;
			wanderTimer = 0;
			devilAngle = 0;

			// Clears the owner's kill counter that the modulo checks in ActionOnKill use.
			if( Owner != null )
			{
				Owner.Status.PetEnemiesKilled = 0;
			}

			BodyComponent.Displacement.Enabled = true;
			BodyComponent.Displacement.Acceleration = Vector3.Zero;
			BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
			BodyComponent.Displacement.Speed = Vector3.Zero;
			// With no collision masks the pet never touches anything.
			BodyComponent.CollideWith = CollisionMask.None;
			BodyComponent.CollisionType = CollisionMask.None;
			BodyComponent.CollideWithTiles = PlayfieldMask.None;
			Animator.CurrentAnimation = (int)AnimInfo.Idle;
			fsm.SetState( (byte)States.Appear );
		}

		#endregion // Loading/Unloading

		#region Helpers

		/// <summary>
		/// Whether the pet can do a specific action.
		/// </summary>
		public bool CanDoAction( PetActions action )
		{
			// Example: DropSubweapon is index 1, which maps to Devil, so an angel pet returns
			// false.
			return ACTIONS_TO_PET[ (int)action ] == PetType;
		}		

		/// <summary>
		/// Does the pet's action that happens on player kill.
		/// </summary>
		public void ActionOnKill()
		{
			// The greater-than-zero guard avoids a modulo by zero and lets 0 disable the bonus.
			// Example: with a value of 5 this fires when PetEnemiesKilled is 5, 10, 15 and so on.
			// PetEnemiesKilled is not incremented here.
			if( Owner.Status.Stats.PetDropSubweaponEnemiesKilled > 0 &&
				Owner.Status.PetEnemiesKilled % Owner.Status.Stats.PetDropSubweaponEnemiesKilled == 0 &&
				CanDoAction( PetActions.DropSubweapon ) )
			{
				// Spawns one item taken from the global item list, plus the pooled star effect at
				// the pet.
				Pickup.SpawnMany( this, Position, 1, GameInfo.Singleton.Items[ 28 ], 1.0f );
				ParticlePattern star = GameObjectPoolManager.Singleton.SpawnObject( STAR_EFFECT, Position, true, true ) as ParticlePattern;
				star.SetPriorityOverride( 0.0f );
				Animator.CurrentAnimation = (int)AnimInfo.GivingStuff;
			}				

			// Checked independently of the subweapon drop, so both may fire on the same kill.
			if( Owner.Status.Stats.PetGoldBonusKill > 0 && 
				Owner.Status.PetEnemiesKilled % Owner.Status.Stats.PetGoldBonusKill == 0 &&
				CanDoAction( PetActions.GoldBonusKill ) )
			{
				// Each pass of the loop is a separate small-gold drop, so the amount is the number
				// of drops.
				for( int i = 0; i < Owner.Status.Stats.PetGoldBonusKillAmount; i++ )
				{
					DropManager.Singleton.DropAllItems( DropManager.Singleton.PickupItemSpawner, this, Position, Owner.Status, DropCategoryType.SingleGoldSmall, null, 1.0f );
				}
				Animator.CurrentAnimation = (int)AnimInfo.GivingStuff;

			}
		}

		/// <summary>
		/// Does the pet's action that happens on player kill in a combo.
		/// </summary>
		public void ChainBonus()
		{
			// No threshold here; the caller decides when a combo kill counts.
			if( CanDoAction( PetActions.GoldBonusCombo ) )
			{
				for( int i = 0; i < Owner.Status.Stats.PetGoldBonusComboAmount; i++ )
				{
					DropManager.Singleton.DropAllItems( DropManager.Singleton.PickupItemSpawner, this, Position, Owner.Status, DropCategoryType.SingleGoldSmall, null, 1.0f );
				}
				Animator.CurrentAnimation = (int)AnimInfo.GivingStuff;
			}
		}

		/// <summary>
		/// Does the pet's action that happens at the end of the level if it happens.
		/// </summary>
		public void DoEndLevelBonusIfActive()
		{
			// Returns without a bonus outside a mission or outside a single-player context.
			if( GameInfo.Singleton.CurrentMission == null )
			{
				return;
			}

			SPGameContext spGameContext = ContextManager.Singleton.CurrentContext as SPGameContext;

			if( spGameContext == null )
			{
				return;
			}

			// The mission has a single type, so at most one of the three checks below can match.
			// Example: a RandomMedium mission with a 120 s limit that was finished in 100 s takes
			// the medium amount. A limit of 0 disables that size.
			bool happened = false;
			int amount = 0;
			if( Owner.Status.Stats.PetGoldBonusEndSmallLevelTime > 0 && 
				GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.RandomSmall &&
				spGameContext.TotalMissionTime <= Owner.Status.Stats.PetGoldBonusEndSmallLevelTime )
			{
				happened = true;
				amount = Owner.Status.Stats.PetGoldBonusEndSmallLevelAmount;
			}
			if( Owner.Status.Stats.PetGoldBonusEndMediumLevelTime > 0 &&
				GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.RandomMedium &&
				spGameContext.TotalMissionTime <= Owner.Status.Stats.PetGoldBonusEndMediumLevelTime )
			{
				happened = true;
				amount = Owner.Status.Stats.PetGoldBonusEndMediumLevelAmount;
			}
			if( Owner.Status.Stats.PetGoldBonusEndLargeLevelTime > 0 &&
				GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.RandomLarge &&
				spGameContext.TotalMissionTime <= Owner.Status.Stats.PetGoldBonusEndLargeLevelTime )
			{
				happened = true;
				amount = Owner.Status.Stats.PetGoldBonusEndLargeLevelAmount;
			}

			if( happened && CanDoAction( PetActions.GoldBonusQuickEndLevel ) )
			{
				for( int i = 0; i < amount; i++ )
				{
					DropManager.Singleton.DropAllItems( DropManager.Singleton.PickupItemSpawner, this, Position, Owner.Status, DropCategoryType.SingleGoldSmall, null, 1.0f );
				}
				Animator.CurrentAnimation = (int)AnimInfo.GivingStuff;
			}
		}

		/// <summary>
		/// Does the pet's action that happens when spending a certain amount of time in a battle room.
		/// </summary>
		private void BattleRoomBonus()
		{
			// Called from StateIdle when a fight ends within the time limit.
			if( CanDoAction( PetActions.GoldBonusBattleRoom ) )
			{
				for( int i = 0; i < Owner.Status.Stats.PetGoldBonusBattleRoomAmount; i++ )
				{
					DropManager.Singleton.DropAllItems( DropManager.Singleton.PickupItemSpawner, this, Position, Owner.Status, DropCategoryType.SingleGoldSmall, null, 1.0f );
				}
				Animator.CurrentAnimation = (int)AnimInfo.GivingStuff;
			}
		}

		public void Appear()
		{
			// Reassigning Owner reruns its setter, which moves the pet beside the owner before it
			// appears.
			Player temp = Owner;
			Owner = temp;  // For initial position
			fsm.ChangeState( (byte)States.Appear );
		}

		public void Disappear()
		{
			fsm.ChangeState( (byte)States.Disappear );
		}

		#endregion // Helpers

		#region FSM

		protected override void AddStates()
		{
			// No base.AddStates call is made here, so only these three handlers are registered, in
			// States order.
			fsm.AddState( new FSM.State( StateAppear ) );
			fsm.AddState( new FSM.State( StateIdle ) );
			fsm.AddState( new FSM.State( StateDisappear ) );
		}

		/// <summary>
		/// Callback called every time the class needs to be rendered on the Editor
		/// </summary>
		public override void RenderEditor()
		{
			// Forces the idle animation so the editor shows a still pose.
			Animator.CurrentAnimation = (int)AnimInfo.Idle;

			base.RenderEditor();
		}

		/// <summary>
		/// Appearing around the player.
		/// </summary>
		public void StateAppear( FSM.StateStep stateStep, float deltaTime )
		{
			switch( stateStep )
			{
				case FSM.StateStep.Init:
					{
						// Visibility is restored here because StateDisappear hides the pet once
						// its animation ends.
						Animator.Visible = true;
						Animator.CurrentAnimation = (int)AnimInfo.Appear;
					}
					break;

				case FSM.StateStep.Run:
					// Stays in Appear until the appear animation finishes, then idles.
					if( Animator.Finished )
					{
						fsm.ChangeState( (byte)States.Idle );
						break;
					}
					break;
			}
		}

		/// <summary>
		/// Wandering around player. Does bonuses.
		/// </summary>
		public void StateIdle( FSM.StateStep stateStep, float deltaTime )
		{
			switch( stateStep )
			{
				case FSM.StateStep.Init:
					{
						Animator.CurrentAnimation = (int)AnimInfo.Idle;
					}
					break;

				case FSM.StateStep.Run:
					{
						// Wandering around player.
						Rectangle collision = Owner.BodyComponent.CollisionRect;
						// CollisionRect is relative to the owner, so the owner's position is added
						// to get its world centre.
						collision.X += (int)Owner.Position.X;
						collision.Y += (int)Owner.Position.Y;
						Vector3 playerPos = ParisMath.ToVector3( collision.Center );

						float angle = AnimInfo.Angle;

						if( PetType == PetTypes.Angel )
						{
							// Target is the 32-unit offset, mirrored to the owner's facing, plus a
							// wobble: x = 6·cos(πt/2), with a period of 4 s, and y = 9·sin(2πt),
							// with a period of 1 s. Each frame the lerp closes a fraction
							// 2·deltaTime of the gap, about 3% at 60 frames per second.
							Vector3 destVec = playerPos + ParisMath.InvertFacing( ParisMath.Vector3FromAngle( angle ), Owner.IsFacingRight ) * 32 + new Vector3( (float)Math.Cos( ( Math.PI * wanderTimer ) / 2 ) * 6, (float)Math.Sin( ( Math.PI * 2 ) * wanderTimer ) * 9, 0 );
							Animator.HorizontalFlipped = !Owner.IsFacingRight;
							BodyComponent.Position = ParisMath.Lerp( BodyComponent.Position, destVec, deltaTime * 2 );
						}
						else if( PetType == PetTypes.Devil )
						{
							// Because devilAngle grows by pi per second, y repeats every 2 s and x
							// every 4 s, so the devil traces a figure-eight of 32 by 20 units
							// around its offset.
							float x = (float)Math.Cos( devilAngle / 2 ) * 16;
							float y = (float)Math.Sin( devilAngle ) * 10;
							Vector3 destVec = playerPos + ParisMath.InvertFacing( ParisMath.Vector3FromAngle( angle ), Owner.IsFacingRight ) * 32 + new Vector3( x, y, 0 );
							Animator.HorizontalFlipped = !Owner.IsFacingRight;
							BodyComponent.Position = ParisMath.Lerp( BodyComponent.Position, destVec, deltaTime * 2 );
							devilAngle += (float)Math.PI * deltaTime;
						}

						// Battle room bonus.
						if( Owner.Status.Stats.PetGoldBonusBattleRoomTime > 0 )
						{
							// Time counts only during an active fight, meaning lockdown after the
							// intro and before clearing. When the fight ends, the bonus pays only
							// if the time spent was within the limit. Example: with a 30 s limit,
							// clearing in 20 s pays and clearing in 40 s does not. A limit of 0
							// skips this block.
							if( EnemyManager.Singleton.IsLockdown && !EnemyManager.Singleton.IsPlayingBattleIntro && !EnemyManager.Singleton.IsCleared )
							{
								battleRoomBonusTimer += deltaTime;
							}
							else
							{
								if( battleRoomBonusTimer > 0 && battleRoomBonusTimer <= Owner.Status.Stats.PetGoldBonusBattleRoomTime )
								{
									BattleRoomBonus();
								}

								battleRoomBonusTimer = 0;
							}
						}

						wanderTimer += deltaTime;

						// Returns to idle once a bonus animation set by any action method has
						// played out.
						if( Animator.CurrentAnimation == (int)AnimInfo.GivingStuff && 
							Animator.Finished )
						{
							Animator.CurrentAnimation = (int)AnimInfo.Idle;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Disappearing.
		/// </summary>
		public void StateDisappear( FSM.StateStep stateStep, float deltaTime )
		{
			switch( stateStep )
			{
				case FSM.StateStep.Init:
					{
						Animator.CurrentAnimation = (int)AnimInfo.Disappear;
					}
					break;

				case FSM.StateStep.Run:
					{
						if( Animator.Finished )
						{
							// The state stays in Disappear with the pet hidden until Appear is
							// called again.
							Animator.Visible = false;
						}
					}
					break;
			}
		}

		#endregion // FSM
	}
}
