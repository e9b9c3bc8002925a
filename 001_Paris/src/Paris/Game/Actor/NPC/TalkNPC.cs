/*
 * Drives an NPC that shows one line of dialog in a speech bubble when the player interacts with
 * it. On first Init, the code scans every LocID name and files each one under an NPC type by
 * matching its text prefix. These lists are static and shared by every instance. Reset picks the
 * next line through GetTip, which uses the host player's save when there is one and a random pick
 * otherwise. The interaction path runs Inactive into Talk, which shows the bubble. Talk ends
 * through a timeout, LeaveFocus or a scene suspend, each of which returns to Idle, and leaving
 * Talk hides the bubble.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Helper;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.System.FSM;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using System.Linq;

namespace Paris.Game.Actor.NPC
{
	public class TalkNPC : NPC
	{
		#region Constants
		public enum NPCTypes
		{
			Armory,
			CorsairMuseum,
			Explorer,
			Helm,
			Kitchen,
			Library,
			Shopkeeper,
			Tipsman,
			Gambler,
			Challenge,
			Executionner,
			Mick,
			Dom,
			Johan,
			Steph,
			Marion,
			Andy,
			Jeff,
			Jonathan,
			Olivier,
			Justin,
			Patrice,
			Jean,
			Yannick,
			TributeCode,
			Lucie,
			Juliette,
			[Browsable(false)]
			Count
		}
		protected enum TalkNPCStates
		{
			Talk = 2,
			TalkCustom = 3
		}

		/// <summary>
		/// Entries line up by index with NPCTypes, so entry i is the prefix for type value i. There
		/// are 27 entries, one per type before Count. Inserting a type without inserting its prefix
		/// at the same position shifts every later mapping.
		/// </summary>
		static readonly string[] NPC_PREFIX = new string[] { "npcArmory", "npcCorsair", "npcExplorer", "npcMap", "npcPantry", "npcLibrary", "npcShopkeeper", "tip", "npcGambler", "npcChallenge", "npcExecutioner", "npcCrewALine", "npcCrewBLine", "npcCrewCLine", "npcCrewDLine", "npcCrewELine", "npcCrewFLine", "npcCrewGLine", "npcCrewHLine", "npcCrewILine", "npcCrewJLine", "npcCrewKLine", "npcCrewLLine", "npcCrewMLine", "npcTributeCodeLine", "npcCrewNLine", "npcCrewOLine" };
		#endregion

		#region Folders
		#endregion

		#region Animations
		#endregion

		#region Audio
		#endregion

		#region VFX
		#endregion

		#region Fields
		#endregion

		#region Properties
		[Category("Class"), Description("Start of the speech bubble when left"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Vector2 LeftSpeechOffset { get; set; }
		[Category("Class"), Description("Start of the speech bubble when right"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Vector2 RightSpeechOffset { get; set; }
		/// <summary>
		/// Only Left and Right have configured offsets; any other bubble position places the bubble
		/// at the actor's own Position2D.
		/// </summary>
		Vector2 SpeechOffset
		{
			get
			{
				switch (BubblePosition)
				{
					case SpeechBubble.BubblePositions.Left:
						return LeftSpeechOffset;
					case SpeechBubble.BubblePositions.Right:
						return RightSpeechOffset;
				}
				return Vector2.Zero;
			}
		}
        [Category("Class"), Description("Type of talkactive NPC. Determine which list of dialogs to "), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public NPCTypes NPCType { get; set; }
		[Category("Class"), Description("Max size of the speech bubble"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Vector2 BoxSize { get { return bubble.BoxSize; } set { bubble.BoxSize = value; } }
		[Category("Class"), Description("Inner offset (margin) inside the bubble"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public Vector2 BoxInnerOffset { get { return bubble.BoxInnerOffset; } set { bubble.BoxInnerOffset = value; } }
		[Category("Instance"), Description("Start of the speech bubble"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Base)]
		public SpeechBubble.BubblePositions BubblePosition { get { return bubble.BubblePosition; } set { bubble.BubblePosition = value; } }
		[Category("Class"), Description("Max time the speech bubble should be visible. 0 = Infinite"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public float TalkMaxTime { get; set; }
        [Category("Class"), Description("Start Animation for the NPC"),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public int StartAnimation { get; set; }
		[Category("Class"), Description("Use random frame for the animation"),
		GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
		public bool UseRandomFrame { get; set; }
		#endregion

		#region Members
		/// <summary>
		/// Static and built only once, by the first Init that finds it null. Each list holds the
		/// LocIDs whose names begin with that type's prefix.
		/// </summary>
		static List<LocID>[] DialogPerNPC = null;

		SpeechBubble bubble = new SpeechBubble();
		LocID currentLoc;
		float talkTime = 0;
		#endregion

		#region Methods
		public TalkNPC() : base()
		{
			LeftSpeechOffset = new Vector2(8, -64);
			RightSpeechOffset = new Vector2(8, -64);
			BoxSize = new Vector2(160f, 80f);
			BoxInnerOffset = new Vector2(8f, 8f);
		}
		#endregion

		#region Init
		public override void Init()
		{
			base.Init();
			bubble.Init();

			// A LocID name counts only if it starts with "tip" or "npc". It is then added to every
			// type whose prefix it starts with, so a name matching two prefixes lands in both
			// lists.
			if (DialogPerNPC == null)
			{
				DialogPerNPC = new List<LocID>[(int)NPCTypes.Count];
				for (int i = 0; i < DialogPerNPC.Length; i++)
				{
					DialogPerNPC[i] = new List<LocID>();
				}

				foreach (var x in Enum.GetNames(typeof(LocID)))
				{
					if (x.StartsWith("tip") || x.StartsWith("npc"))
					{
						foreach (var npcType in Enum.GetValues(typeof(NPCTypes)))
						{
							// The Count member is skipped here, because it has no prefix entry and
							// no list.
							if ((int)npcType == (int)NPCTypes.Count)
							{
								break;
							}

							if (x.StartsWith(NPC_PREFIX[(int)npcType]))
							{
								DialogPerNPC[(int)npcType].Add((LocID)Enum.Parse(typeof(LocID), x));
							}
						}
					}
				}
			}
		}

		protected override void AddStates()
		{
			base.AddStates();
			fsm.AddState(new FSM.State(StateTalk));
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.InGame;
		}
		#endregion

		#region Reset
		public override void Reset()
		{
			base.Reset();
			bubble.Reset();
			bubble.SetPosition(Position2D + SpeechOffset);
			// The line is chosen once per Reset, so talking again before the next Reset repeats
			// the same line.
			currentLoc = GetTip();

			// Resetting while in Talk leaves through Talk's OUT step, which hides the bubble.
			fsm.ChangeState((byte)States.Idle);
		}
		#endregion

		public override void OnSuspendScene()
		{
			base.OnSuspendScene();
			bubble.Hide();
			fsm.ChangeState((byte)States.Idle);
		}

		#region Tick

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			bubble.Tick(deltaTime);
		}
		#endregion

		#region Talk
		LocID GetTip()
		{
			// The list is the static one built in Init, so Init must have run before this is
			// called.
			List<LocID> refDialog = TalkNPC.DialogPerNPC[(int)NPCType];
			SaveGame sg = null;

			if (PlayerManager.Singleton.HostPlayer != null && PlayerManager.Singleton.HostPlayer.Save != null)
			{
				sg = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
			}

			// LocID.Count marks "no line chosen"; StateTalk only shows the bubble when currentLoc
			// differs from it.
			LocID dialog = LocID.Count;
			if (sg != null)
			{				
				// The save keeps a shuffled copy of the type's lines plus a cursor into it. A list
				// whose size differs from the current reference list is rebuilt and reshuffled
				// with GameInfo's RunRandom.
				var refDialogIndices = sg.NpcDialogs[(byte)NPCType];

				// new dialog
				if (refDialogIndices.Count == 0 || refDialogIndices.Count != refDialog.Count)
				{
					// update dialogs if files tools change
					refDialogIndices.Clear();
					refDialogIndices.AddRange(refDialog);
					Helpers.Shuffle<LocID>(refDialogIndices, GameInfo.Singleton.RunRandom);
					sg.NpcDialogIndices[(byte)NPCType] = 0;
				}

				// [DEBUG] crash because tips.txt and dialogLevels are not synced
				// fix without saveData damage -> check if other tips are missing
				if (sg.NpcDialogIndices[(byte)NPCType] >= refDialogIndices.Count)
				{
					sg.NpcDialogIndices[(byte)NPCType] = 0;
				}

				// The line at the cursor is returned and then the cursor advances. For example,
				// with 4 lines and a cursor of 3, item 3 is returned, the cursor becomes 4, and
				// the list is reshuffled with the default stream and the cursor reset to 0.
				dialog = refDialogIndices[sg.NpcDialogIndices[(byte)NPCType]];

				sg.NpcDialogIndices[(byte)NPCType]++;

				// reshuffle, if all have been played, and we played the last one
				if (sg.NpcDialogIndices[(byte)NPCType] >= refDialogIndices.Count)
				{
					Helpers.Shuffle(refDialogIndices, ParisMath.GetDefaultRandomStream());
					sg.NpcDialogIndices[(byte)NPCType] = 0;
				}
			}
			else
			{
				// Without a save, lines are drawn at random with nothing recorded, so repeats are
				// possible.
				dialog = refDialog[ParisMath.GetRandom(ParisMath.GetDefaultRandomStream(), 0, refDialog.Count - 1)];
			}
			return dialog;
		}

		public override void RenderOverlay()
		{
			base.RenderOverlay();
			bubble.Render();
		}
		#endregion

		#region Editor
		public override void RenderEditor()
		{
			bubble.SetPosition(Position2D + SpeechOffset);
			// The editor always previews LocID.tipChoosePerks, whatever the NPC type, to show the
			// bubble's size and placement.
			bubble.ShowText(LocID.tipChoosePerks);

			base.RenderEditor();
			// The start animation is re-applied on every editor frame. When the object is
			// selected, a magenta dot marks where the action indicator sits.
			Animator.CurrentAnimation = StartAnimation;
			if(Selected)
            {
				Renderer.Singleton.DrawCircle(Position2D + ActionIndicatorOffset, 1f, Color.Magenta);
			}
		}

		public override void LeaveFocus()
		{
			base.LeaveFocus();
			fsm.ChangeState((byte)States.Idle);
		}
		#endregion

		#region State Machine
		#region State Idle
		public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateIdle(stateStep, deltaTime);

			switch (stateStep)
			{
				case FSM.StateStep.IN:
	
					// Tipsman never gets StartAnimation here; its animation is managed on each
					// tick instead. The random starting frame still applies to every type whose
					// animation differs from StartAnimation.
					if (Animator.CurrentAnimation != StartAnimation)
					{
						if (NPCType != NPCTypes.Tipsman)
						{
							Animator.CurrentAnimation = StartAnimation;
						}
							
						if (UseRandomFrame == true)
						{
							Animator.CurrentFrameID = ParisMath.GetRandom(0, Animator.CurrentAnimationFrameCount - 1);
						}
					}
					break;
				case FSM.StateStep.TICK:
					// For Tipsman, animation 2 (started during Talk) plays once and then falls
					// back to 0; any animation other than 0 or 2 is forced to 0.
					if (NPCType == NPCTypes.Tipsman)
					{
						if (Animator.CurrentAnimation == 2 && Animator.Finished)
						{
							Animator.CurrentAnimation = 0;
						}
						else if (Animator.CurrentAnimation != 0 && Animator.CurrentAnimation != 2)
						{
							Animator.CurrentAnimation = 0;
						}
					}
					break;

				case FSM.StateStep.OUT:
					break;
			}
		}
		#endregion
		#region State Inactive

		public override void StateInactive(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateInactive(stateStep, deltaTime);

			if (stateStep == FSM.StateStep.IN)
			{
				// Entering Inactive immediately switches to Talk, which makes Inactive the entry
				// point of a conversation.
				fsm.ChangeState((byte)TalkNPCStates.Talk);
			}
		}
		#endregion
		#region StateTalk
		public void StateTalk(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.IN:
					// The action indicator loses focus while the bubble is up.
					// UpdateFocusDetection keeps running during Talk ticks.
					actionIndicator.Focused = false;
					if (currentLoc != LocID.Count)
						bubble.ShowText(currentLoc);

					if (NPCType == NPCTypes.Challenge)
					{
						Animator.CurrentAnimation = 3;
					}

					talkTime = 0;
					break;

				case FSM.StateStep.TICK:
					// A TalkMaxTime of 0 or less never times out; the bubble then stays until
					// LeaveFocus, a scene suspend or a Reset moves the NPC to Idle.
					if (TalkMaxTime > 0)
					{
						talkTime += deltaTime;
						if (talkTime >= TalkMaxTime)
						{
							// Timing out goes back to Idle, and leaving Talk hides the bubble.
							fsm.ChangeState((byte)States.Idle);
							return;
						}
					}
					// Tipsman switches to animation 2 only once its current animation has
					// finished, so that animation is never cut short.
					if (NPCType == NPCTypes.Tipsman && Animator.CurrentAnimation != 2 && Animator.Finished)
					{
						Animator.CurrentAnimation = 2;
					}
					UpdateFocusDetection(deltaTime);
					break;

				case FSM.StateStep.OUT:
					bubble.Hide();
					break;
			}
		}
		#endregion
		#endregion
	}
}
