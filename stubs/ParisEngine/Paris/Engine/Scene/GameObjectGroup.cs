// Engine stand-in: GameObjectGroup, a group of a scene's objects that is activated as a whole (a wave of enemies, a set of obstacles).
using System.Collections.Generic;

namespace Paris.Engine.Scene
{
	/// <summary>
	/// Objects of a scene that are active together. A scene has groups of entities (waves) and of
	/// obstacles, and activates one group of each kind at a time (Scene2d.RequestGroupSwitch).
	/// </summary>
	public class GameObjectGroup
	{
		/// <summary>
		/// The kind of group an object goes in. Each meaning has one member; the other names the
		/// game uses for it are aliases.
		/// </summary>
		public enum GroupType
		{
			/// <summary>
			/// In no group: always there.
			/// </summary>
			None = 0,
			/// <summary>
			/// Enemies, in waves.
			/// </summary>
			Entity = 1,
			/// <summary>
			/// Hazards, platforms and breakables.
			/// </summary>
			Obstacle = 2,

			Object = None,
			Objects = None,
			BackgroundItem = None,
			Foreground = None,
			NonInteractable = None,
			InGame = None,
			Sketch = None,
			SENSOR = None,
			Logic = None,
			GroundSpawned = None,
			IgnoreRoomDistance = None,
			Projectile = None,
			Trigger = None,
			Enemy = Entity,
			HARMLESS_ENEMY = Entity,
			Hostile = Entity,
			Danger = Entity,
			Lethal = Entity,
			Hostile_Level_Object = Entity,
			Hazard = Obstacle,
			TwoPartHazards = Obstacle,
			Platform = Obstacle,
			BreakableObjects = Obstacle,
		}

		public GameObjectGroup()
		{
			Members = new Dictionary<int, GameObject2d>();
			ValidEnvironments = EnvironmentTypeFlags.All;
		}

		public GroupType Type { get; set; }

		/// <summary>
		/// The objects of the group by their Id.
		/// </summary>
		public Dictionary<int, GameObject2d> Members { get; private set; }

		/// <summary>
		/// How hard the group is; a room picks groups near its difficulty.
		/// </summary>
		public int Difficulty { get; set; }

		/// <summary>
		/// The environments the group may be used in.
		/// </summary>
		public EnvironmentTypeFlags ValidEnvironments { get; set; }
	}
}
