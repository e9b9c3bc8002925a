// Engine stand-in: GameObjectPoolManager, which makes game objects from their templates in pools and spawns them.
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine.Context;

namespace Paris.Engine.Scene
{
	/// <summary>
	/// Keeps, for each template, a pool of objects made from it, put in the active scene. A
	/// template is a content file (the template path with ".bin") holding the full name of the
	/// object's class, then the object as its read-writer writes a template. Spawning takes a
	/// free object of the pool (one not active), places it and starts it again; a pool that has
	/// no free object gives null. There is no network session in the stand-in, so a spawn meant
	/// for the network is made here only.
	/// </summary>
	public class GameObjectPoolManager
	{
		public const string TEMPLATE_EXTENSION = ".bin";

		private static GameObjectPoolManager singleton;

		private readonly Dictionary<string, List<GameObject2d>> pools = new Dictionary<string, List<GameObject2d>>();

		private string contentRoot;

		public static GameObjectPoolManager Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new GameObjectPoolManager();
				}
				return singleton;
			}
		}

		/// <summary>
		/// The folder templates are read from: the content folder unless set.
		/// </summary>
		public string ContentRoot
		{
			get
			{
				if (contentRoot == null && ContextManager.Singleton != null)
				{
					return ContextManager.Singleton.ContentRoot;
				}
				return contentRoot;
			}
			set { contentRoot = value; }
		}

		/// <summary>
		/// Makes sure the pool of the template holds at least count objects.
		/// </summary>
		public void AddPool(string template, int count = 1)
		{
			List<GameObject2d> pool = GetPool(template);
			while (pool.Count < count)
			{
				GameObject2d gameObject = CreateFromTemplate(template);
				if (gameObject == null)
				{
					return;
				}
				pool.Add(gameObject);
			}
		}

		/// <summary>
		/// Whether the pool of the template has a free object.
		/// </summary>
		public bool ObjectAvailable(string template)
		{
			return FindFree(template) != null;
		}

		public GameObject2d SpawnObject(string template, Vector3 position)
		{
			return SpawnObject(template, position, false, false);
		}

		public GameObject2d SpawnObject(string template, Vector3 position, bool sendOverNetwork)
		{
			return SpawnObject(template, position, sendOverNetwork, false);
		}

		/// <summary>
		/// Spawns an object that another player's machine made, known by its network id.
		/// </summary>
		public GameObject2d SpawnObject(string template, Vector3 position, global::System.Guid networkId)
		{
			return SpawnObject(template, position, false, false);
		}

		/// <summary>
		/// Takes a free object of the template's pool (making the pool if there is none), places
		/// it at position and starts it: Init if its scene ended, Reset, Load, JustSpawned. Null
		/// when none is free.
		/// </summary>
		public GameObject2d SpawnObject(string template, Vector3 position, bool sendOverNetwork, bool reliable)
		{
			if (!pools.ContainsKey(template))
			{
				AddPool(template);
			}
			GameObject2d gameObject = FindFree(template);
			if (gameObject == null)
			{
				return null;
			}
			if (Scene2d.Active != null && !Scene2d.Active.GameObject2dList.Exists(d => d.gameObject == gameObject))
			{
				Scene2d.Active.AddGameObject(gameObject, true);
			}
			// An object whose scene has ended was uninitialised with it.
			if (!gameObject.Initialized)
			{
				gameObject.Init();
			}
			gameObject.Disposed = false;
			gameObject.InitialPosition = position;
			gameObject.Reset();
			gameObject.Load();
			gameObject.JustSpawned();
			gameObject.Creator = null;
			return gameObject;
		}

		private List<GameObject2d> GetPool(string template)
		{
			List<GameObject2d> pool;
			if (!pools.TryGetValue(template, out pool))
			{
				pool = new List<GameObject2d>();
				pools[template] = pool;
			}
			return pool;
		}

		private GameObject2d FindFree(string template)
		{
			List<GameObject2d> pool;
			if (!pools.TryGetValue(template, out pool))
			{
				return null;
			}
			foreach (GameObject2d gameObject in pool)
			{
				if (gameObject.Disposed || !gameObject.Active)
				{
					return gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Reads a new object from the template file, through the read-writer of the class the file
		/// names first; null when the template is not in the content.
		/// </summary>
		public GameObject2d ReadTemplate(string template)
		{
			string root = ContentRoot;
			if (root == null)
			{
				return null;
			}
			string file = Path.Combine(root, template.Replace('\\', '/').TrimStart('/')) + TEMPLATE_EXTENSION;
			if (!File.Exists(file))
			{
				return null;
			}
			bool instances = ParisObject.SerializingInstances;
			ParisObject.SerializingInstances = false;
			try
			{
				using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
				{
					global::System.Type type = ContextManager.FindType(reader.ReadString());
					BinaryReadWriter readWriter = type != null ? ContextManager.GetReadWriter(type) : null;
					if (readWriter == null)
					{
						return null;
					}
					object obj = global::System.Activator.CreateInstance(type);
					readWriter.Read(reader, ref obj);
					return obj as GameObject2d;
				}
			}
			finally
			{
				ParisObject.SerializingInstances = instances;
			}
		}

		/// <summary>
		/// Reads a new object from the template file, initialises it and puts it in the active
		/// scene as a free pool object; null when the template is not in the content.
		/// </summary>
		private GameObject2d CreateFromTemplate(string template)
		{
			GameObject2d gameObject = ReadTemplate(template);
			if (gameObject == null)
			{
				return null;
			}
			gameObject.Filename = template;
			gameObject.Init();
			gameObject.Active = false;
			gameObject.Disposed = true;
			if (Scene2d.Active != null)
			{
				Scene2d.Active.AddGameObject(gameObject, true);
			}
			return gameObject;
		}
	}
}
