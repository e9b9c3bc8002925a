using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.HUD;

namespace Paris
{
	/// <summary>
	/// The context a mission is played in (GameInfo.LEVEL_CONTEXT). It lays the mission's rooms out
	/// on a grid, loads the scene of the room the player is in with the HUD over it, and counts the
	/// time spent in the mission. Only missions with a fixed layout in LevelLayoutData have more
	/// than their start room.
	/// </summary>
	public class SPGameContext : Context
	{
		/// <summary>
		/// Folder of the room scenes; a room's LevelInfo.Path is relative to it.
		/// </summary>
		public const string SCENE_ROOT = "2d\\Level\\Scene2d\\";

		/// <summary>
		/// The rooms of the mission by grid cell; y grows downward.
		/// </summary>
		public Dictionary<Vector2, Room> RoomGrid
		{
			get { return roomGrid; }
		}

		public Vector2 ActiveRoomPosition { get; private set; }

		/// <summary>
		/// Seconds played in this mission, counted while the HUD lets game time run.
		/// </summary>
		public float TotalMissionTime { get; private set; }

		public bool RevealMapCheat
		{
			get { return CheatManager.Singleton.IsActive(GameCheats.RevealMap); }
		}

		public override void Init()
		{
			base.Init();
			hud = new MainHUD();
			hud.Init();
			BuildRoomGrid(GameInfo.Singleton.CurrentMission);
		}

		public override void Reset()
		{
			base.Reset();
			TotalMissionTime = 0f;
			finalRoomSwitchTimer = -1f;
			LoadRoom(startPosition, PathDirections.None);
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			if (scene != null && hud.Paused)
			{
				// The pause menus stop the room: only the players' HUDs run.
				foreach (GameCamera2d camera in scene.GameCameras)
				{
					if (camera.HUD != null)
					{
						camera.HUD.Tick(deltaTime);
					}
				}
			}
			else if (scene != null)
			{
				scene.Tick(deltaTime);
			}
			hud.Tick(deltaTime);
			if (hud.ShouldUpdateGameTime)
			{
				TotalMissionTime += deltaTime;
			}

			if (finalRoomSwitchTimer >= 0f)
			{
				finalRoomSwitchTimer -= deltaTime;
				if (finalRoomSwitchTimer < 0f)
				{
					SwitchToFinalRoom();
				}
			}

			if (roomSwitchDirection != PathDirections.None)
			{
				PathDirections travel = roomSwitchDirection;
				roomSwitchDirection = PathDirections.None;
				LoadRoom(ActiveRoomPosition + Offset(travel), travel);
			}
		}

		public override void Render()
		{
			base.Render();
			if (scene != null)
			{
				scene.Render();
			}
		}

		public override void Uninit()
		{
			base.Uninit();
			UnloadRoom();
			hud.Uninit();
		}

		/// <summary>
		/// After delay seconds, moves the players to the mission's last room: the last boss room,
		/// else the end room.
		/// </summary>
		public void RequestFinalRoomSwitch(float delay)
		{
			finalRoomSwitchTimer = Math.Max(delay, 0f);
		}

		/// <summary>
		/// Once the room's frame is over, moves the players through the active room's door on that
		/// side into the neighbouring room.
		/// </summary>
		public void RequestRoomSwitch(PathDirections direction)
		{
			roomSwitchDirection = direction;
		}

		/// <summary>
		/// The active room's secret stash was broken open: the stash room beyond it shows on the
		/// map.
		/// </summary>
		public void RevealStash()
		{
			Room room = ActiveRoom;
			if (room == null || room.StashDirection == PathDirections.None)
			{
				return;
			}
			room.StashDiscovered = true;
			Room stash;
			if (roomGrid.TryGetValue(ActiveRoomPosition + Offset(room.StashDirection), out stash) && stash.Discovery == DiscoveryState.Hidden)
			{
				stash.Discovery = DiscoveryState.UnknownUnvisited;
			}
		}

		/// <summary>
		/// The locked door of the active room on that side was opened with a key.
		/// </summary>
		public void UnlockDoor(PathDirections direction)
		{
			Room room = ActiveRoom;
			if (room != null && room.LockDirection == direction)
			{
				room.LockDirection = PathDirections.None;
			}
			Room neighbour;
			if (roomGrid.TryGetValue(ActiveRoomPosition + Offset(direction), out neighbour) && neighbour.LockDirection == Opposite(direction))
			{
				neighbour.LockDirection = PathDirections.None;
			}
		}

		/// <summary>
		/// Bounds of the room grid in cells; with knownOnly, of the rooms that are not hidden (and
		/// of the small treasure rooms when revealSmallTreasures is set).
		/// </summary>
		public Rectangle ComputeWorldBounds(bool knownOnly, bool revealSmallTreasures)
		{
			int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
			foreach (KeyValuePair<Vector2, Room> kv in roomGrid)
			{
				Room room = kv.Value;
				bool smallTreasure = room.Type == LevelType.TreasureBasic || room.Type == LevelType.TreasureTough || room.Type == LevelType.Cargo;
				if (knownOnly && room.Discovery == DiscoveryState.Hidden && !(revealSmallTreasures && smallTreasure))
				{
					continue;
				}
				left = Math.Min(left, (int)kv.Key.X);
				top = Math.Min(top, (int)kv.Key.Y);
				right = Math.Max(right, (int)kv.Key.X);
				bottom = Math.Max(bottom, (int)kv.Key.Y);
			}
			if (left > right)
			{
				return new Rectangle((int)ActiveRoomPosition.X, (int)ActiveRoomPosition.Y, 1, 1);
			}
			return new Rectangle(left, top, right - left + 1, bottom - top + 1);
		}

		private Room ActiveRoom
		{
			get
			{
				Room room;
				return roomGrid.TryGetValue(ActiveRoomPosition, out room) ? room : null;
			}
		}

		/// <summary>
		/// Lays out the fixed rooms of the mission's type; any other mission gets a start room of
		/// the level catalogue.
		/// </summary>
		private void BuildRoomGrid(Mission mission)
		{
			roomGrid.Clear();
			startPosition = Vector2.Zero;

			LevelLayoutEntry[] layout = null;
			if (mission != null && mission.Info != null)
			{
				LAYOUTS.TryGetValue(mission.Info.Type, out layout);
			}

			if (layout != null)
			{
				foreach (LevelLayoutEntry entry in layout)
				{
					Room room = new Room(entry.Level.AvailableDirections, entry.Level.LevelType, 0, 0);
					room.Level = entry.Level;
					room.StashDirection = entry.SecretStashDirection;
					room.StashDiscovered = entry.StashDiscovered;
					room.SwitchLockedDoorDirections = entry.SwitchLockedDirections;
					roomGrid[entry.Position] = room;
					if (entry.Level.LevelType == LevelType.Start)
					{
						startPosition = entry.Position;
					}
				}
			}
			else
			{
				Room room = new Room(DirectionFlags.Right, LevelType.Start, 0, 0);
				room.Level = FindStartLevel();
				roomGrid[startPosition] = room;
			}
			SetDepths();
		}

		private static LevelInfo FindStartLevel()
		{
			List<LevelInfo> levels = GameInfo.Singleton.Levels;
			if (levels == null)
			{
				return null;
			}
			foreach (LevelInfo level in levels)
			{
				if (level.LevelType == LevelType.Start)
				{
					return level;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth of each room: the number of doors between it and the start room.
		/// </summary>
		private void SetDepths()
		{
			Queue<Vector2> queue = new Queue<Vector2>();
			HashSet<Vector2> seen = new HashSet<Vector2>();
			queue.Enqueue(startPosition);
			seen.Add(startPosition);
			while (queue.Count > 0)
			{
				Vector2 position = queue.Dequeue();
				Room room = roomGrid[position];
				foreach (PathDirections direction in DIRECTIONS)
				{
					Room neighbour;
					Vector2 next = position + Offset(direction);
					if (HasDoor(room, direction) && roomGrid.TryGetValue(next, out neighbour) && seen.Add(next))
					{
						neighbour.Depth = room.Depth + 1;
						queue.Enqueue(next);
					}
				}
			}
		}

		/// <summary>
		/// Unloads the room scene and loads the one at position; the players come in through the
		/// door on the side opposite to the way they travelled.
		/// </summary>
		private void LoadRoom(Vector2 position, PathDirections travel)
		{
			UnloadRoom();
			ActiveRoomPosition = position;
			Room room = ActiveRoom;

			string path = (room != null && room.Level != null) ? SCENE_ROOT + room.Level.Path : null;
			scene = path != null ? ContextManager.Singleton.LoadContent<Scene2d>(path) : null;
			if (scene == null)
			{
				scene = new Scene2d();
			}
			scene.UserdataContext = room;
			scene.HUD = hud;
			scene.Init();
			// The HUD is reset before the scene spawns the players into it.
			hud.Reset();
			scene.Reset();

			if (room != null)
			{
				Visit(position, room);
			}
			if (travel != PathDirections.None && scene.PlayerSpawner != null)
			{
				((PlayerSpawner)scene.PlayerSpawner).TeleportTo(travel);
			}
		}

		private void UnloadRoom()
		{
			if (scene != null)
			{
				scene.Uninit();
				scene = null;
			}
		}

		/// <summary>
		/// Marks the room visited and the rooms behind its doors known; a secret stash stays hidden
		/// until its wall is broken.
		/// </summary>
		private void Visit(Vector2 position, Room room)
		{
			room.Visited = true;
			room.Discovery = DiscoveryState.Visited;
			foreach (PathDirections direction in DIRECTIONS)
			{
				Room neighbour;
				if (HasDoor(room, direction) && roomGrid.TryGetValue(position + Offset(direction), out neighbour) && neighbour.Discovery == DiscoveryState.Hidden)
				{
					if (direction != room.StashDirection || room.StashDiscovered)
					{
						neighbour.Discovery = DiscoveryState.UnknownUnvisited;
					}
				}
			}
		}

		private void SwitchToFinalRoom()
		{
			finalRoomSwitchTimer = -1f;
			Vector2? final = null;
			foreach (KeyValuePair<Vector2, Room> kv in roomGrid)
			{
				if (kv.Value.Type == LevelType.LastBoss)
				{
					final = kv.Key;
					break;
				}
				if (kv.Value.Type == LevelType.End && !final.HasValue)
				{
					final = kv.Key;
				}
			}
			if (final.HasValue)
			{
				LoadRoom(final.Value, PathDirections.None);
			}
		}

		private static bool HasDoor(Room room, PathDirections direction)
		{
			return (room.Directions & (DirectionFlags)(1 << (int)direction)) != 0;
		}

		private static Vector2 Offset(PathDirections direction)
		{
			switch (direction)
			{
				case PathDirections.Right: return Vector2.UnitX;
				case PathDirections.Left: return -Vector2.UnitX;
				case PathDirections.Up: return -Vector2.UnitY;
				case PathDirections.Down: return Vector2.UnitY;
			}
			return Vector2.Zero;
		}

		private static PathDirections Opposite(PathDirections direction)
		{
			switch (direction)
			{
				case PathDirections.Right: return PathDirections.Left;
				case PathDirections.Left: return PathDirections.Right;
				case PathDirections.Up: return PathDirections.Down;
				case PathDirections.Down: return PathDirections.Up;
			}
			return PathDirections.None;
		}

		private static readonly PathDirections[] DIRECTIONS = new PathDirections[]
		{
			PathDirections.Right,
			PathDirections.Left,
			PathDirections.Up,
			PathDirections.Down,
		};

		/// <summary>
		/// The fixed room layouts by mission type.
		/// </summary>
		private static readonly Dictionary<MissionTypes, LevelLayoutEntry[]> LAYOUTS = new Dictionary<MissionTypes, LevelLayoutEntry[]>
		{
			{ MissionTypes.Tutorial, LevelLayoutData.TUTORIAL },
			{ MissionTypes.BossBullseye, LevelLayoutData.BOSS_BULLSEYE },
			{ MissionTypes.BossVonGuu, LevelLayoutData.BOSS_VON_GUU },
			{ MissionTypes.BossMechanary, LevelLayoutData.BOSS_MECHANARY },
			{ MissionTypes.BossGwarlock, LevelLayoutData.BOSS_GWARLOCK },
			{ MissionTypes.BadEnding, LevelLayoutData.BOSS_GWARLOCK_FINAL_TREASURE_BAD },
			{ MissionTypes.GoodEnding, LevelLayoutData.BOSS_GWARLOCK_FINAL_TREASURE_GOOD },
			{ MissionTypes.Polygon, LevelLayoutData.POLYGON_LEVEL },
		};

		private Dictionary<Vector2, Room> roomGrid = new Dictionary<Vector2, Room>();
		private Vector2 startPosition;
		private Scene2d scene;
		private MainHUD hud;
		private float finalRoomSwitchTimer = -1f;
		private PathDirections roomSwitchDirection;
	}
}
