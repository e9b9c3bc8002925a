// Engine stand-in: GameObjectHandle, a reference to a game object of the scene by its Id.
namespace Paris.Engine.GameObject
{
	/// <summary>
	/// Names a game object by its Id, as links between placed objects are stored; Object finds it
	/// in the active scene. Two handles of the same Id are equal.
	/// </summary>
	public class GameObjectHandle
	{
		public GameObjectHandle(int id)
		{
			Id = id;
		}

		public GameObjectHandle(GameObject2d gameObject)
			: this(gameObject != null ? gameObject.Id : -1)
		{
		}

		public int Id { get; private set; }

		/// <summary>
		/// The object of the active scene with this Id, or null.
		/// </summary>
		public GameObject2d Object
		{
			get
			{
				Scene.Scene2d scene = Scene.Scene2d.Active;
				if (scene == null)
				{
					return null;
				}
				Graphics.Playfield.GameObjectLayer.GameObjectData data = scene.GameObject2dList.Find(d => d.gameObject.Id == Id);
				return data != null ? data.gameObject : null;
			}
		}

		public override bool Equals(object obj)
		{
			GameObjectHandle other = obj as GameObjectHandle;
			return other != null && other.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id;
		}
	}
}
