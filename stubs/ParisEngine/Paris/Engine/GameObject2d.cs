// Engine stand-in: GameObject2d, an object placed in a scene: position, activity, drawing order, boxes and hits.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine.Physic;
using Paris.Engine.Scene;

namespace Paris.Engine
{
	/// <summary>
	/// An object of a scene. The scene ticks and renders the active ones; the pool manager spawns
	/// them from their templates (Reset, Load, JustSpawned). The boxes (attack, vulnerability) are
	/// relative to the position until GetAttackBox and the others place them in the world.
	/// </summary>
	public class GameObject2d : ParisObject
	{
		/// <summary>
		/// The id that means no object (or no player).
		/// </summary>
		public const byte INVALID_ID = 255;

		/// <summary>
		/// The message an attacker gets when its attack box reaches a vulnerability box, before
		/// the hit is dealt (a DamageExtraInfo with the damage and the object reached). The game's
		/// own messages are numbered after the engine's.
		/// </summary>
		public const int MESSAGE_DOING_DAMAGE = 1;

		/// <summary>
		/// The strings of a language were loaded.
		/// </summary>
		public const int MESSAGE_LOCALISED = 2;

		/// <summary>
		/// The strings of a language were let go.
		/// </summary>
		public const int MESSAGE_UNLOCALISED = 3;

		/// <summary>
		/// A scene was asked to load.
		/// </summary>
		public const int MESSAGE_SCENE_LOAD_REQUESTED = 4;

		private static int nextId;

		private readonly List<int> processedHits = new List<int>();

		private Vector3 position;

		private bool active;

		private float priorityOverride;

		/// <summary>
		/// The sector (the place of the scene's room in the level layout) the object is in; the
		/// stand-in plays one scene at a time, at sector zero.
		/// </summary>
		protected Vector2 sectorPos;

		/// <summary>
		/// The render priority UpdatePriority last computed.
		/// </summary>
		protected float priority;

		/// <summary>
		/// The damage this object's attack box does.
		/// </summary>
		protected DamageInfo attackBoxDmgInfo;

		private static readonly List<GameObject2d> NO_CHILDREN = new List<GameObject2d>();

		public GameObject2d()
		{
			Id = ++nextId;
			StartActive = true;
			ClassPriority = PrioritySettings.Priority.Neutral;
			InstancePriority = PrioritySettings.Priority.Neutral;
		}

		public int Id { get; private set; }

		public string Name { get; set; }

		/// <summary>
		/// The content file (template) the object was made from.
		/// </summary>
		public string Filename { get; set; }

		public virtual Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		public Vector2 Position2D
		{
			get { return new Vector2(Position.X, Position.Y); }
			set { Position = new Vector3(value, Position.Z); }
		}

		/// <summary>
		/// Where the object was placed or spawned; Reset puts it back there.
		/// </summary>
		public Vector3 InitialPosition { get; set; }

		public virtual bool Active
		{
			get { return active; }
			set { active = value; }
		}

		/// <summary>
		/// Whether Reset makes the object active.
		/// </summary>
		public bool StartActive { get; set; }

		/// <summary>
		/// Set while the object is back in its pool and free to be spawned again.
		/// </summary>
		public bool Disposed { get; set; }

		/// <summary>
		/// True while the object is selected in the editor.
		/// </summary>
		public bool Selected { get; set; }

		/// <summary>
		/// The object that spawned this one, if any.
		/// </summary>
		public GameObject2d Creator { get; set; }

		/// <summary>
		/// The object this one is attached to or works for, if any.
		/// </summary>
		public GameObject2d Link { get; set; }

		/// <summary>
		/// The objects this one holds (the controls of a group); none for most objects.
		/// </summary>
		public virtual List<GameObject2d> Children
		{
			get { return NO_CHILDREN; }
		}

		/// <summary>
		/// The id of the player the object belongs to, INVALID_ID for none.
		/// </summary>
		public virtual byte ObjectPlayerID
		{
			get { return INVALID_ID; }
		}

		/// <summary>
		/// Whether another machine of a network game drives the object.
		/// </summary>
		public virtual bool IsNetworkObject
		{
			get { return false; }
		}

		/// <summary>
		/// Whether the object ticks while its scene waits for the players to be ready. The
		/// stand-in's scene is ready from its first tick.
		/// </summary>
		public virtual bool IsTickedWhenNotReady
		{
			get { return false; }
		}

		/// <summary>
		/// Set while the object is active because its group was activated.
		/// </summary>
		protected bool WasActivatedByGroup { get; set; }

		/// <summary>
		/// Whether the object is done leaving with its deactivated group; the scene activates the
		/// next group of the kind once every leaving object is done.
		/// </summary>
		public virtual bool IsDisappearingDone
		{
			get { return true; }
		}

		/// <summary>
		/// Whether the object is ticked while its group leaves, even once inactive.
		/// </summary>
		public virtual bool NeedUpdateOnGroupDisappear
		{
			get { return false; }
		}

		/// <summary>
		/// The drawing layer of the object's class.
		/// </summary>
		public PrioritySettings.Priority ClassPriority { get; set; }

		/// <summary>
		/// The drawing layer of this instance; Neutral leaves the class's.
		/// </summary>
		public PrioritySettings.Priority InstancePriority { get; set; }

		public virtual PrioritySettings.Priority ObjectPriority
		{
			get { return InstancePriority != PrioritySettings.Priority.Neutral ? InstancePriority : ClassPriority; }
		}

		/// <summary>
		/// The place of the object within its layer.
		/// </summary>
		public virtual GameRenderPriority.GamePriority GamePriority
		{
			get { return GameRenderPriority.GamePriority.None; }
		}

		/// <summary>
		/// Whether the boxes change from frame to frame (so they are read again each frame).
		/// </summary>
		public virtual bool HasDynamicBoxes
		{
			get { return false; }
		}

		/// <summary>
		/// Where objects linked to this one (carried, attached) are placed.
		/// </summary>
		public virtual Vector3 ChildAttachmentPosition
		{
			get { return Position; }
		}

		/// <summary>
		/// Whether the object's visibility zone is in the view of the scene's camera.
		/// </summary>
		public bool IsVisibleOnScreen
		{
			get
			{
				Scene2d scene = Scene2d.Active;
				if (scene == null || scene.CurrentCamera == null)
				{
					return true;
				}
				return scene.CurrentCamera.ViewZone.Intersects(GetVisibilityZone());
			}
		}

		public override void Init()
		{
			base.Init();
			UpdatePriority();
		}

		/// <summary>
		/// Starts the object again: back at its initial position, active if it starts active,
		/// with no hit remembered.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			Position = InitialPosition;
			Active = StartActive;
			processedHits.Clear();
			priorityOverride = 0f;
			UpdatePriority();
		}

		/// <summary>
		/// Loads what the object draws with; the pool manager calls it after Reset on each spawn.
		/// </summary>
		public virtual void Load()
		{
		}

		/// <summary>
		/// Called once an object was spawned from its pool and placed.
		/// </summary>
		public virtual void JustSpawned()
		{
		}

		public virtual void Tick(float deltaTime)
		{
		}

		/// <summary>
		/// Called after every object of the scene was ticked and the bodies were moved.
		/// </summary>
		public virtual void PostTick(float deltaTime)
		{
		}

		public virtual void Render()
		{
		}

		/// <summary>
		/// Draws over the scene, after every object was rendered.
		/// </summary>
		public virtual void RenderOverlay()
		{
		}

		/// <summary>
		/// Draws what only the editor shows.
		/// </summary>
		public virtual void RenderEditor()
		{
		}

		/// <summary>
		/// Draws the boxes when the debug view is on.
		/// </summary>
		public virtual void RenderDebug()
		{
			Graphics.Renderer.Singleton.DrawRectangle(GetAttackBox(), Color.Red);
			Graphics.Renderer.Singleton.DrawRectangle(GetVulnerabilityBox(), Color.Blue);
		}

		/// <summary>
		/// Draws the object on the minimap, whose area is given, at the given scale.
		/// </summary>
		public virtual void RenderMinimap(Rectangle minimapArea, float scale)
		{
		}

		/// <summary>
		/// The object's position on a minimap drawn at the given scale of the world.
		/// </summary>
		protected Vector2 GetMinimapConvertedPos(float scale)
		{
			return Position2D * scale;
		}

		/// <summary>
		/// The scene was suspended (left for another one) while the object was in it.
		/// </summary>
		public virtual void OnSuspendScene()
		{
		}

		public virtual void OnEnterScene()
		{
		}

		public virtual void OnLanguageChanged()
		{
		}

		/// <summary>
		/// Whether the object keeps ticking when out of the players' reach. The stand-in's scene
		/// ticks every active object, reach is not modelled.
		/// </summary>
		public virtual bool ShouldTick
		{
			get { return false; }
		}

		/// <summary>
		/// The area the editor selects the object in, in the world.
		/// </summary>
		public virtual Rectangle GetSelectionZone()
		{
			return new Rectangle((int)Position.X - 8, (int)Position.Y - 8, 16, 16);
		}

		/// <summary>
		/// The area the object draws in, in the world.
		/// </summary>
		public virtual Rectangle GetVisibilityZone()
		{
			return GetSelectionZone();
		}

		/// <summary>
		/// The icon the editor draws for an object with no art.
		/// </summary>
		public virtual string GetEditorTexture()
		{
			return null;
		}

		public virtual GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.None;
		}

		/// <summary>
		/// Whether the object stays active when the active group of the scene changes.
		/// </summary>
		public virtual bool ShouldPersistGroupSwitch()
		{
			return false;
		}

		/// <summary>
		/// The object's group became the active one: the object becomes active.
		/// </summary>
		public virtual void OnGroupActivated()
		{
			Active = true;
			WasActivatedByGroup = true;
		}

		/// <summary>
		/// The object's group stopped being the active one: the object becomes inactive. An object
		/// that leaves with an effect calls this once the effect is over.
		/// </summary>
		public virtual void OnGroupDeactivated()
		{
			Active = false;
			WasActivatedByGroup = false;
		}

		/// <summary>
		/// The groups of the scene were activated again.
		/// </summary>
		public virtual void OnGroupRefresh()
		{
		}

		public virtual float GetRenderPriority()
		{
			return priorityOverride != 0f ? priorityOverride : priority;
		}

		/// <summary>
		/// Draws the object at the given render priority instead of its own; 0 gives it back
		/// its own. Reset clears it.
		/// </summary>
		public void SetPriorityOverride(float renderPriority)
		{
			priorityOverride = renderPriority;
		}

		/// <summary>
		/// Computes the render priority from the object's layer and its place in it.
		/// </summary>
		public virtual void UpdatePriority()
		{
			priority = PrioritySettings.GetRenderPriority(ObjectPriority) + GameRenderPriority.GetRenderPriority(GamePriority);
		}

		/// <summary>
		/// The box this object hits with, in the world; empty when it does not hit.
		/// </summary>
		public virtual Rectangle GetAttackBox()
		{
			return Rectangle.Empty;
		}

		/// <summary>
		/// What the attack box hits.
		/// </summary>
		public virtual CollisionMask GetAttackBoxType()
		{
			return default(CollisionMask);
		}

		public virtual DamageInfo GetAttackBoxDamageInfo()
		{
			return attackBoxDmgInfo;
		}

		/// <summary>
		/// The box this object is hit in, in the world; empty when it cannot be hit.
		/// </summary>
		public virtual Rectangle GetVulnerabilityBox()
		{
			return Rectangle.Empty;
		}

		/// <summary>
		/// What hits the vulnerability box.
		/// </summary>
		public virtual CollisionMask GetVulnerabilityType()
		{
			return default(CollisionMask);
		}

		/// <summary>
		/// The attack box of the body at bodyIndex of an object with several bodies.
		/// </summary>
		public virtual Rectangle GetSecondaryAttackBox(int bodyIndex)
		{
			return Rectangle.Empty;
		}

		public virtual Rectangle GetSecondaryVulnerabilityBox(int bodyIndex)
		{
			return Rectangle.Empty;
		}

		public virtual DamageInfo GetSecondaryAttackBoxDamageInfo(int bodyIndex)
		{
			return GetAttackBoxDamageInfo();
		}

		/// <summary>
		/// Where a hook holds on the body at bodyIndex; zero when it has no hook point.
		/// </summary>
		public virtual Vector2 GetHookPoint(int bodyIndex)
		{
			return Vector2.Zero;
		}

		/// <summary>
		/// This object's attack box met the vulnerability box of attackee.
		/// </summary>
		public virtual void AttackBoxCollided(GameObject2d attackee)
		{
		}

		/// <summary>
		/// This object is hit by hurtFrom; returns whether the hit was taken. An object takes a
		/// hit that deals damage unless it took one with the same damage id already; the
		/// overrides record the ids of the hits they take.
		/// </summary>
		public virtual bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
		{
			return dmg != null && !HitAlreadyProcessed(dmg.DamageID);
		}

		/// <summary>
		/// One of this object's bodies (childBody) met otherBody; returns whether the collision
		/// is handled as a solid one.
		/// </summary>
		public virtual bool OnCollision(RigidBody childBody, RigidBody otherBody)
		{
			return false;
		}

		/// <summary>
		/// Called after the collision manager moved the body.
		/// </summary>
		public virtual void PostCollision(RigidBody body)
		{
		}

		/// <summary>
		/// The editor links linkedObject to the property at mousePos; returns whether the object
		/// took the link.
		/// </summary>
		public virtual bool EditProperty(string propertyName, Vector2 mousePos, GameObject.GameObjectHandle linkedObject)
		{
			return false;
		}

		/// <summary>
		/// Whether a hit with this damage id was already taken since the last Reset.
		/// </summary>
		public bool HitAlreadyProcessed(int damageID)
		{
			return processedHits.Contains(damageID);
		}

		public void AddHitToProcessed(int damageID)
		{
			if (!processedHits.Contains(damageID))
			{
				processedHits.Add(damageID);
			}
		}

		/// <summary>
		/// Whether the object is far out of the scene's playfield (lost, to be dropped).
		/// </summary>
		public bool IsWayOutsidePlayfield()
		{
			Scene2d scene = Scene2d.Active;
			if (scene == null)
			{
				return false;
			}
			Rectangle bounds = scene.PlayfieldBounds;
			if (bounds.IsEmpty)
			{
				return false;
			}
			bounds.Inflate(bounds.Width, bounds.Height);
			return !bounds.Contains((int)Position.X, (int)Position.Y);
		}
	}
}
