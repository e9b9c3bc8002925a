// Engine stand-in: GameObjectAttributes, the attribute that marks a property as edited and serialized, and where.
namespace Paris.Engine
{
	/// <summary>
	/// Marks a property of a game object as one the editor shows and the read-writers store, for
	/// the class (its template), for each placed instance, or for both.
	/// </summary>
	[global::System.AttributeUsage(global::System.AttributeTargets.Property | global::System.AttributeTargets.Field)]
	public class GameObjectAttributes : global::System.Attribute
	{
		/// <summary>
		/// Where a property is set. Each meaning has one member; the other names the game uses
		/// for it are aliases.
		/// </summary>
		[global::System.Flags]
		public enum PropertyScope
		{
			/// <summary>
			/// Set on the class's template, shared by its instances.
			/// </summary>
			Class = 1,
			/// <summary>
			/// Set on each placed instance.
			/// </summary>
			Instance = 2,
			All = Class | Instance,

			CLASS = Class,
			ClassOnly = Class,
			ClassTypeOnly = Class,
			Template = Class,
			ScopeTemplate = Class,
			ActorTemplate = Class,
			Prototype = Class,
			Definition = Class,
			Design = Class,
			Prefab = Class,
			Archetype = Class,
			Shared = Class,
			Base = Class,
			Sprite = Class,
			Default = Class,
			Serialize = Class,
			Single = Class,
			Editor = Class,
			EditorVisible = Class,
			Editable = Class,
			FromEditorOnly = Class,
			ConstructorProperty = Class,
			CopyToClone = Class,

			INSTANCE = Instance,
			InstanceOnly = Instance,
			INDIVIDUAL = Instance,
			Local = Instance,
			Level = Instance,
			LevelEditor = Instance,
			kLevelDisplayed = Instance,
			Current = Instance,
			Contextual = Instance,
			SpawnParameter = Instance,
			Selectable = Instance,
			AllActorInstances = Instance,

			Both = All,
			Global = All,
			OnlyGlobal = All,
			Universal = All,
			AnyObject = All,
		}

		public GameObjectAttributes()
			: this(PropertyScope.All)
		{
		}

		public GameObjectAttributes(PropertyScope scope)
		{
			Scope = scope;
		}

		public PropertyScope Scope { get; private set; }
	}
}
