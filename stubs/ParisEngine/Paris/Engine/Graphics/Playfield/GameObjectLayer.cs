// Engine stand-in: GameObjectLayer, the layer of a playfield that holds its game objects.
using System.Collections.Generic;
using Paris.Engine.Scene;

namespace Paris.Engine.Graphics.Playfield
{
	/// <summary>
	/// The layer of the playfield's game objects, each held in a GameObjectData.
	/// </summary>
	public class GameObjectLayer : Layer
	{
		/// <summary>
		/// One game object of the layer and how the scene keeps it.
		/// </summary>
		public class GameObjectData
		{
			public GameObject2d gameObject;

			/// <summary>
			/// The object belongs to a pool and is reused, not placed by the level.
			/// </summary>
			public bool poolObject;

			/// <summary>
			/// The object is written when the scene is saved.
			/// </summary>
			public bool saveable;

			public GameObjectData(GameObject2d gameObject)
			{
				this.gameObject = gameObject;
				saveable = true;
			}

			/// <summary>
			/// An object read from the template at path; init calls its Init.
			/// </summary>
			public GameObjectData(string path, bool init)
				: this(GameObjectPoolManager.Singleton.ReadTemplate(path))
			{
				if (init)
				{
					gameObject.Init();
				}
			}
		}

		public List<GameObjectData> GameObjects { get; private set; }

		public GameObjectLayer()
		{
			GameObjects = new List<GameObjectData>();
		}

		public GameObjectData AddGameObject(GameObject2d gameObject)
		{
			GameObjectData data = new GameObjectData(gameObject);
			GameObjects.Add(data);
			return data;
		}
	}
}
