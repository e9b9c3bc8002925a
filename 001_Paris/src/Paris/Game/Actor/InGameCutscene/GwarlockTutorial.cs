/*
 * Runs a scripted tutorial cutscene in which a hooded Gwarlock appears, snaps a treasure into
 * view, reacts in surprise and vanishes. The actor steps through a finite-state machine, from Idle
 * to SummonTreasure, WaitForTreasure, Surprised, Disappear and then CutsceneFinished, and drives
 * the camera and cutscene through SendMessageAll. Reset must run first: it switch-locks the
 * right-facing door, mutes every door and puts the machine in Idle. Idle waits for a player, then
 * registers this actor as the room's scripted lockdown handler and adds the next bounty card to
 * battle reward chests. CutsceneFinished unlocks the door once some player holds both the compass
 * and the boss card.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Paris.System.FSM;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Engine.Messaging;
using Paris.Game.Actor.Objects;
using Paris.Engine.Audio;
using Paris.Game.Data;
using Paris.AnimationData;

namespace Paris.Game.Actor.InGameCutscene
{
	public class GwarlockTutorial : Actor2d, IScriptedLockdownHandler
	{
		/// <summary>
		/// Values are cast to byte for fsm calls, and AddStates registers the state handlers in
		/// this same order.
		/// </summary>
		public enum GwarlockTutorialStates : int
		{
			Idle = 0,
			SummonTreasure = 1,
			WaitForTreasure = 2,
			Surprised = 3,
			Disappear = 4,
			CutsceneFinished = 5,
			NoCutsceneFinished = 6,
			Count = 7,
		}

		/// <summary>
		/// Guards the one-time intro setup in Idle; StateNoCutsceneFinished reuses it as a run-once
		/// flag.
		/// </summary>
		bool introSentMessage = false;
		/// <summary>
		/// Shared timer for several states; Idle, WaitForTreasure, Surprised and Disappear each set
		/// it back to zero on entry.
		/// </summary>
		float introTimer = 0.0f;
		bool showTreasure = false;
		/// <summary>
		/// Filled by Reset with the right-facing door, and later unlocked in StateCutsceneFinished.
		/// </summary>
		private Door lockedDoor = null;
		private Vector3 surprisedStartPosition = Vector3.Zero;
		/// <summary>
		/// Ends of the ease-out slide in StateSurprised, captured when that state is entered.
		/// </summary>
		private Vector3 surprisedTargetPosition = Vector3.Zero;

		/// <summary>
		/// Becomes true once the fingersnap animation starts in StateSummonTreasure, and Reset sets
		/// it false again.
		/// </summary>
		public bool IsCleared { get { return showTreasure; } }

		public override void Init()
		{
			base.Init();
			// The pool holds one camera hint, which StateIdle spawns from the same template key.
			GameObjectPoolManager.Singleton.AddPool("InGameCutscene\\CameraHint", 1);
		}

		public override void Reset()
		{
			base.Reset();

			introTimer = 0.0f;
			introSentMessage = false;
			showTreasure = false;

			surprisedTargetPosition = Vector3.Zero;

			// Detaches from the room until StateIdle registers this actor again at the start of
			// the intro.
			Room room = Scene2d.Active.UserdataContext as Room;
			if (room != null)
			{
				room.ScriptedLockdownHandler = null;
			}

			// Every door is muted for the duration of the cutscene; if several doors face right,
			// the last one found becomes lockedDoor.
			List<GameObjectLayer.GameObjectData> gameObjectList = Scene2d.Active.GameObject2dList;
			for (int i = 0, iLen = gameObjectList.Count; i < iLen; ++i)
			{
				Door door = gameObjectList[i].gameObject as Door;
				if (door != null)
				{
					door.MuteSound = true;
					if (door.Direction == PathDirections.Right)
					{
						lockedDoor = door;
						door.ActivateSwitchLock();
					}
				}
			}

			fsm.SetState((byte)GwarlockTutorialStates.Idle);
		}

		protected override void AddStates()
		{
			base.AddStates();

			fsm.AddState(new FSM.State(StateIdle));
			fsm.AddState(new FSM.State(StateSummonTreasure));
			fsm.AddState(new FSM.State(StateWaitForTreasure));
			fsm.AddState(new FSM.State(StateSurprised));
			fsm.AddState(new FSM.State(StateDisappear));
			fsm.AddState(new FSM.State(StateCutsceneFinished));
			fsm.AddState(new FSM.State(StateNoCutsceneFinished));
		}

		/// <summary>
		/// The camera hint spawns 110 units to the left of this actor.
		/// </summary>
		private static readonly Vector3 SLIGHT_PAN_START_OFFSET = new Vector3(-110, 0, 0);

		/// <summary>
		/// Timings are compared against sums of deltaTime. For example, with a deltaTime of 0.016,
		/// SLIGHT_PAN_TIME is crossed on the frame the timer goes from 0.192 to 0.208.
		/// </summary>
		private const float SLIGHT_PAN_TIME = 0.2f;
		private const float APPEAR_DELAY_TIME = 1.0f;
		private const float IDLE_TIME = 2.0f;
		private const float WAIT_FOR_TREASURE_PLAYER_SFX_TIME = 3.0f;
		private const float WAIT_FOR_TREASURE_END_TIME = 3.5f;
		private const float SURPRISE_MOVE_TIME = 0.4f;
		private const float DISAPPEAR_POST_WAIT_TIME = 1.0f;

		public void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						introTimer = 0.0f;
						Animator.Visible = false;
					}
					break;
				case FSM.StateStep.Exec:
					{
						// Intro setup waits until at least one player exists, and introSentMessage
						// makes it run only once per Reset.
						if (((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0 && !introSentMessage)
						{
							SendMessageAll((uint)MessageType.CutsceneStart, new CutsceneStartMessageInfo(60));


							Room room = Scene2d.Active.UserdataContext as Room;
							if (room != null)
							{
								room.ScriptedLockdownHandler = this;
							}

							// Spawn and setup camera hint
							GameObject2d cameraHint = GameObjectPoolManager.Singleton.SpawnObject("InGameCutscene\\CameraHint", Position + SLIGHT_PAN_START_OFFSET, true, true);
							// The camera first targets the offset hint; after SLIGHT_PAN_TIME it
							// is retargeted to this actor, with movement capped by the settings
							// sent next.
							SendMessageAll((uint)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo()
							{
								Target = cameraHint,
								CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
								OverrideDuration = 30
							});

							SendMessageAll((uint)MessageType.CutsceneCameraSetMovementSettings, new CutsceneCameraSetMovementSettingsMessageInfo()
							{
								MinSpeed = 0,
								MaxSpeed = 10,
								Accel = 100
							});

							List<GameObjectLayer.GameObjectData> gameObjectList = Scene2d.Active.GameObject2dList;
							for (int i = 0, iLen = gameObjectList.Count; i < iLen; ++i)
							{
								TreasureChest treasureChest = gameObjectList[i].gameObject as TreasureChest;
								// Only battle reward chests receive the bounty card drop.
								if (treasureChest != null && treasureChest.ChestType == TreasureChest.ChestTypes.BattleRewardChest)
								{
									BountyTypes bountyType = GameInfo.Singleton.BountyType;

									// While the bounty cheat is active, BountyA is used as the
									// starting type.
									if (CheatManager.Singleton.IsActive((int)GameCheats.BountyCheat))
										bountyType = BountyTypes.BountyA;

									int nextBountyIndex = (int)BountyData.NextInUnlockOrder(bountyType);
									// No card is added if no bounty follows in unlock order (Count
									// is returned) or if that bounty has no card item key.
									if (nextBountyIndex != (int)BountyTypes.Count &&
										!string.IsNullOrEmpty(BountyData.BOUNTIES[nextBountyIndex].BountyCardItem))
									{
										string bountyCardItemKey = BountyData.BOUNTIES[nextBountyIndex].BountyCardItem;
										treasureChest.ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey[bountyCardItemKey]]);
									}
								}
							}
							introSentMessage = true;
						}

						// Comparing with the previous value makes the retarget fire only on the
						// frame that crosses the threshold. The timer is reset when the appear
						// animation ends, so a later crossing sends the same retarget again.
						var prevIntroTimer = introTimer;
						introTimer += deltaTime;

						if (introSentMessage && introTimer >= SLIGHT_PAN_TIME && prevIntroTimer < SLIGHT_PAN_TIME)
						{
							SendMessageAll((uint)MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo()
							{
								Target = this,
								CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
								OverrideDuration = 30
							});
						}

						// The timer runs even before any player exists, so Gwarlock appears once a
						// full second has passed since entering Idle.
						if (!Animator.Visible && introTimer >= APPEAR_DELAY_TIME)
						{
							Animator.Visible = true;
							AudioManager.Singleton.PlaySound((int)SndID.Gwarlockappears);
							Animator.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedAppear;
							Animator.Replay();
						}
						else if (Animator.CurrentAnimation == (int)GwarlockhoodAnimList.GwarlockhoodedAppear && Animator.Finished)
						{
							// The reset makes IDLE_TIME count from the end of the appear animation
							// rather than from entering Idle.
							Animator.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedIdle;
							introTimer = 0.0f;
						}
						else if (Animator.CurrentAnimation == (int)GwarlockhoodAnimList.GwarlockhoodedIdle)
						{
							if (introTimer >= IDLE_TIME)
							{
								fsm.ChangeState((byte)GwarlockTutorialStates.SummonTreasure);
							}
						}
					}
					break;
			}
		}

		public void StateSummonTreasure(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						AudioManager.Singleton.PlaySound((int)SndID.Gwarlockfingersnap);
						Animator.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedPrefingersnap;
					}
					break;
				case FSM.StateStep.Exec:
					{
						if (Animator.Finished)
						{
							// Two phases inside Exec: when the pre-snap animation finishes, the
							// fingersnap starts; when the fingersnap finishes, the state moves on.
							if (Animator.CurrentAnimation != (int)GwarlockhoodAnimList.GwarlockhoodedFingersnap)
							{
								Animator.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedFingersnap;
								showTreasure = true;
							}
							else
							{
								fsm.ChangeState((byte)GwarlockTutorialStates.WaitForTreasure);
							}
						}
					}
					break;
			}
		}

		public void StateWaitForTreasure(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						introTimer = 0.0f;
						Animator.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedIdle;
					}
					break;
				case FSM.StateStep.Exec:
					{
						var prevIntroTimer = introTimer;
						introTimer += deltaTime;

						// The whistle plays once, at 3.0 s, and the surprise follows at 3.5 s.
						if (introTimer >= WAIT_FOR_TREASURE_PLAYER_SFX_TIME && prevIntroTimer < WAIT_FOR_TREASURE_PLAYER_SFX_TIME)
						{
							AudioManager.Singleton.PlaySound((int)SndID.HeroWhistle);
						}

						if (introTimer >= WAIT_FOR_TREASURE_END_TIME)
						{
							fsm.ChangeState((byte)GwarlockTutorialStates.Surprised);
						}
					}
					break;
			}
		}

		public void StateSurprised(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						surprisedStartPosition = Position;
						// The target sits 10 units along +X from where he stands.
						surprisedTargetPosition = Position + (Vector3.UnitX * 10);
						introTimer = 0.0f;

						AudioManager.Singleton.PlaySound((int)SndID.Gwarlocksurprised);
						Animator.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedSurprised;
					}
					break;
				case FSM.StateStep.Exec:
					{
						introTimer += deltaTime;

						// Slide him forward
						float x = (float)Math.Sin(ParisMath.Clamp(introTimer / SURPRISE_MOVE_TIME, 0.0f, 1.0f) * Math.PI * 0.5);
						// The sine gives an ease-out. At introTimer 0.2, the clamp gives 0.5, so x
						// = sin(π/4) ≈ 0.707 and he is about 7.07 of the 10 units along. After 0.4
						// s, x stays at 1.
						Position = (1.0f - x) * surprisedStartPosition + x * surprisedTargetPosition;

						if (Animator.Finished)
						{
							// Snapping to the target covers the case where the animation ends
							// before SURPRISE_MOVE_TIME has elapsed.
							Position = surprisedTargetPosition;
							fsm.ChangeState((byte)GwarlockTutorialStates.Disappear);
						}
					}
					break;
			}
		}

		public void StateDisappear(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						AudioManager.Singleton.PlaySound((int)SndID.Gwarlockdisappears);
						Animator.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedDisappear;
						introTimer = 0.0f;
					}
					break;
				case FSM.StateStep.Exec:
					{
						if (Animator.Finished)
						{
							Animator.Visible = false;
						}

						// The wait only counts while he is hidden, so DISAPPEAR_POST_WAIT_TIME
						// starts after the disappear animation ends.
						if (!Animator.Visible)
						{
							introTimer += deltaTime;
							if (introTimer >= DISAPPEAR_POST_WAIT_TIME)
							{
								fsm.ChangeState((byte)GwarlockTutorialStates.CutsceneFinished);
							}
						}
					}
					break;
			}
		}

		public void StateCutsceneFinished(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						Animator.Visible = false;

						// Ends the cutscene and camera override, and then unmutes the doors that
						// Reset muted.
						SendMessageAll((uint)MessageType.CutsceneStop, null);
						SendMessageAll((uint)MessageType.CameraRestore, null);

						List<GameObjectLayer.GameObjectData> gameObjectList = Scene2d.Active.GameObject2dList;
						for (int i = 0, iLen = gameObjectList.Count; i < iLen; ++i)
						{
							Door door = gameObjectList[i].gameObject as Door;
							if (door != null)
							{
								door.MuteSound = false;
							}
						}
					}
					break;
				case FSM.StateStep.Exec:
					{
						// Checked every frame while the door is still switch-locked; one player
						// holding both the compass and the boss card unlocks it.
						if (lockedDoor != null && lockedDoor.SwitchLocked)
						{
							PlayerSpawner playerSpawner = Scene2d.Active.PlayerSpawner as PlayerSpawner;
							if (playerSpawner != null)
							{
								for (int i = 0; i < playerSpawner.Players.Count; ++i)
								{
									Player player = playerSpawner.Players[i];
									if ((player != null) && (player.GotCompass) && (player.GotBossCard))
									{
										lockedDoor.SwitchLocked = false;
									}
								}
							}
						}
					}
					break;
			}
		}

		public void StateNoCutsceneFinished(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					{
						Animator.Visible = false;
					}
					break;
				case FSM.StateStep.Exec:
					{
						// Deactivates the battle reward chests once, but only if Idle had not
						// already run its intro setup since the last Reset.
						if (!introSentMessage)
						{
							List<GameObjectLayer.GameObjectData> gameObjectList = Scene2d.Active.GameObject2dList;
							for (int i = 0, iLen = gameObjectList.Count; i < iLen; ++i)
							{
								TreasureChest treasureChest = gameObjectList[i].gameObject as TreasureChest;
								if (treasureChest != null && treasureChest.ChestType == TreasureChest.ChestTypes.BattleRewardChest)
								{
									treasureChest.Active = false;
								}
							}
							introSentMessage = true;
						}
					}
					break;
			}
		}
	}
}
