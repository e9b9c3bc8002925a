// Engine stand-in: Scene2d, a level or screen: its playfield, its game objects, their groups and its cameras.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;

namespace Paris.Engine.Scene
{
	/// <summary>
	/// A scene: the playfield with its layers and the game objects of its object layer, the
	/// collision manager that moves their bodies, the cameras that show it, and the groups of
	/// objects (enemy waves, obstacle sets) it activates one at a time. Tick runs the active
	/// objects, moves the bodies, meets attack boxes with vulnerability boxes (DoDamage and
	/// AttackBoxCollided), runs PostTick and ticks the cameras' HUDs; Render draws the active objects
	/// by render priority through the current camera, then the cameras' HUDs on the screen. The scene
	/// being played is Active.
	/// </summary>
	public class Scene2d
	{
		/// <summary>
		/// The kind of level a scene is.
		/// </summary>
		public enum LevelType
		{
			Normal,
			Editor,
			Horde,
			Trial,
			Supertrial,
			Revenge,
			Map2_GenerationRoom,
			Map3_Hardcore,
			Map4_FinalBattle,
		}

		private readonly Dictionary<GameObjectGroup.GroupType, int> pendingGroupSwitches = new Dictionary<GameObjectGroup.GroupType, int>();

		private readonly List<SpecialLayerType> specialLayerRequests = new List<SpecialLayerType>();

		private PlayfieldFlash flash;

		/// <summary>
		/// The objects of deactivated groups that are still leaving (IsDisappearingDone false).
		/// </summary>
		private readonly List<GameObject2d> disappearing = new List<GameObject2d>();

		/// <summary>
		/// The template paths of the elite version of objects, by the path of their normal one.
		/// </summary>
		public static Dictionary<string, string> NormalToEliteGameObjects { get; private set; }

		static Scene2d()
		{
			NormalToEliteGameObjects = new Dictionary<string, string>();
		}

		/// <summary>
		/// A scene with an empty playfield.
		/// </summary>
		public Scene2d()
			: this(new Playfield())
		{
		}

		public Scene2d(Playfield playfield)
		{
			Playfield = playfield;
			CollisionManager = new CollisionManager(playfield);
			GameCameras = new List<GameCamera2d>();
			EntityGroupList = new List<GameObjectGroup>();
			ObstacleGroupList = new List<GameObjectGroup>();
			EntityGroupIndex = -1;
			ObstacleGroupIndex = -1;
			DisappearingGameObjects = new List<int>();
			DmgDisplay = new DamageDisplay();
			SpeedRatio = 1f;
			BackgroundAmbientColor = Color.White;
			ForegroundAmbientColor = Color.White;
			TypeOfLevel = LevelType.Normal;
		}

		/// <summary>
		/// The scene being played.
		/// </summary>
		public static Scene2d Active { get; set; }

		public Playfield Playfield { get; private set; }

		/// <summary>
		/// The content path the playfield was loaded from.
		/// </summary>
		public string PlayfieldPath { get; set; }

		public CollisionManager CollisionManager { get; private set; }

		/// <summary>
		/// The objects of the scene, as its object layer holds them.
		/// </summary>
		public List<GameObjectLayer.GameObjectData> GameObject2dList
		{
			get { return Playfield.GOLayer.GameObjects; }
		}

		public List<GameCamera2d> GameCameras { get; private set; }

		/// <summary>
		/// The index in GameCameras of the camera the scene is shown through.
		/// </summary>
		public int CurrentCameraIndex { get; set; }

		public GameCamera2d CurrentCamera
		{
			get { return CurrentCameraIndex >= 0 && CurrentCameraIndex < GameCameras.Count ? GameCameras[CurrentCameraIndex] : null; }
		}

		/// <summary>
		/// The object that spawns and keeps the players.
		/// </summary>
		public GameObject2d PlayerSpawner { get; set; }

		/// <summary>
		/// What the game keeps about the scene (a room).
		/// </summary>
		public SceneUserdata UserdataContext { get; set; }

		/// <summary>
		/// The heads-up display drawn over the scene.
		/// </summary>
		public GameObject2d HUD { get; set; }

		public DamageDisplay DmgDisplay { get; private set; }

		public EnvironmentTypes EnvironmentType { get; set; }

		public LevelType TypeOfLevel { get; set; }

		/// <summary>
		/// True once the scene was ticked.
		/// </summary>
		public bool Started { get; private set; }

		/// <summary>
		/// Set to ask that the scene be started again.
		/// </summary>
		public bool ShouldReset { get; set; }

		/// <summary>
		/// How fast the scene's time goes (below 1 in slow motion).
		/// </summary>
		public float SpeedRatio { get; set; }

		/// <summary>
		/// Seconds the scene's objects stay frozen (the pause that marks a heavy hit).
		/// </summary>
		public float DramaticPauseDuration { get; set; }

		public bool DisableCameraShake { get; set; }

		public bool DisableShaderGlow { get; set; }

		/// <summary>
		/// How strongly the scene's shader effect (slow motion) shows, 0 to 1.
		/// </summary>
		public float ShaderIntensity { get; set; }

		public float ShaderColorIntensity { get; set; }

		public Color BackgroundAmbientColor { get; set; }

		public Color ForegroundAmbientColor { get; set; }

		public bool FreezeTileAnimations { get; set; }

		public bool FreezeTileSpeedModifiers { get; set; }

		/// <summary>
		/// A texture whose alpha masks the scene while set, sampled in AlphaMaskSampleRegion.
		/// </summary>
		public Texture2D AlphaMaskTexture { get; set; }

		public Rectangle AlphaMaskSampleRegion { get; set; }

		public string CustomRoomMusic { get; set; }

		public string CustomBattleMusic { get; set; }

		public bool NoRoomMusic { get; set; }

		public bool NoBattleClearMusic { get; set; }

		/// <summary>
		/// The Ids of the objects that left the scene for good (they are not spawned again).
		/// </summary>
		public List<int> DisappearingGameObjects { get; private set; }

		public List<GameObjectGroup> EntityGroupList { get; private set; }

		public List<GameObjectGroup> ObstacleGroupList { get; private set; }

		public int EntityGroupIndex { get; private set; }

		public int ObstacleGroupIndex { get; private set; }

		public GameObjectGroup EntityGroup
		{
			get { return EntityGroupIndex >= 0 && EntityGroupIndex < EntityGroupList.Count ? EntityGroupList[EntityGroupIndex] : null; }
		}

		public GameObjectGroup ObstacleGroup
		{
			get { return ObstacleGroupIndex >= 0 && ObstacleGroupIndex < ObstacleGroupList.Count ? ObstacleGroupList[ObstacleGroupIndex] : null; }
		}

		/// <summary>
		/// Set while one group is shown on its own to try it out.
		/// </summary>
		public bool DebugGroupEnabled { get; set; }

		/// <summary>
		/// The area of the world the playfield covers.
		/// </summary>
		public Rectangle PlayfieldBounds
		{
			get
			{
				CollisionLayer layer = Playfield.CollisionLayer;
				return new Rectangle(0, 0, layer.Width * layer.TileScale, layer.Height * layer.TileScale);
			}
		}

		/// <summary>
		/// Makes the scene the active one and initialises its objects.
		/// </summary>
		public void Init()
		{
			Active = this;
			foreach (GameObject2d gameObject in GameObject2dList.Select(d => d.gameObject).ToList())
			{
				if (!gameObject.Initialized)
				{
					gameObject.Init();
				}
			}
		}

		/// <summary>
		/// Starts the scene again: its placed objects are reset, the pool objects go back to their
		/// pools, no group is active.
		/// </summary>
		public void Reset()
		{
			Started = false;
			ShouldReset = false;
			DramaticPauseDuration = 0f;
			SpeedRatio = 1f;
			pendingGroupSwitches.Clear();
			disappearing.Clear();
			EntityGroupIndex = -1;
			ObstacleGroupIndex = -1;
			ClearFlash();
			foreach (GameObjectLayer.GameObjectData data in GameObject2dList.ToList())
			{
				if (data.poolObject)
				{
					data.gameObject.Active = false;
					data.gameObject.Disposed = true;
				}
				else
				{
					data.gameObject.Reset();
				}
			}
			if (UserdataContext != null)
			{
				UserdataContext.Reset();
			}
		}

		/// <summary>
		/// Ends the scene: its objects are uninitialised, the pool objects go back to their pools;
		/// it stops being the active one.
		/// </summary>
		public void Uninit()
		{
			foreach (GameObjectLayer.GameObjectData data in GameObject2dList.ToList())
			{
				if (data.gameObject.Initialized)
				{
					data.gameObject.Uninit();
				}
				data.gameObject.Disposed |= data.poolObject;
			}
			if (Active == this)
			{
				Active = null;
			}
		}

		/// <summary>
		/// Puts an object in the scene's object layer; a pool object is reused, not placed by the level.
		/// </summary>
		public GameObjectLayer.GameObjectData AddGameObject(GameObject2d gameObject, bool poolObject)
		{
			GameObjectLayer.GameObjectData data = Playfield.GOLayer.AddGameObject(gameObject);
			data.poolObject = poolObject;
			data.saveable = !poolObject;
			GameCamera2d camera = gameObject as GameCamera2d;
			if (camera != null && !GameCameras.Contains(camera))
			{
				GameCameras.Add(camera);
			}
			return data;
		}

		/// <summary>
		/// Whether the object is in the scene's play: there, active and not back in its pool.
		/// </summary>
		public bool ShouldProcessGameObject(GameObject2d gameObject)
		{
			return gameObject != null && gameObject.Active && !gameObject.Disposed;
		}

		public IEnumerable<T> GetGameObjectsOfType<T>() where T : GameObject2d
		{
			return GameObject2dList.Select(d => d.gameObject).OfType<T>().ToList();
		}

		/// <summary>
		/// Whether a world rectangle is in the view of the current camera.
		/// </summary>
		public bool IsVisibleOnScreen(Rectangle rectangle)
		{
			GameCamera2d camera = CurrentCamera;
			return camera == null || camera.ViewZone.Intersects(rectangle);
		}

		/// <summary>
		/// Shakes every camera by up to amount for duration seconds.
		/// </summary>
		public void ApplyGeneralCameraShake(Vector2 amount, float duration)
		{
			if (DisableCameraShake)
			{
				return;
			}
			foreach (GameCamera2d camera in GameCameras)
			{
				camera.Shake(amount, duration);
			}
		}

		/// <summary>
		/// Shakes the cameras whose view's centre is within range of position.
		/// </summary>
		public void ApplyGeneralCameraShakeInRange(Vector2 position, float range, Vector2 amount, float duration)
		{
			if (DisableCameraShake)
			{
				return;
			}
			foreach (GameCamera2d camera in GameCameras)
			{
				Point center = camera.ViewZone.Center;
				if (Vector2.Distance(new Vector2(center.X, center.Y), position) <= range)
				{
					camera.Shake(amount, duration);
				}
			}
		}

		/// <summary>
		/// Tints the given layers of the playfield: from startColor to endColor over blendDelay
		/// seconds, at opacity, for duration seconds.
		/// </summary>
		public void ApplyPlayfieldFlash(Playfield.FlashLayers layers, Color startColor, Color endColor, float blendDelay, float opacity, float duration)
		{
			ClearFlash();
			flash = new PlayfieldFlash
			{
				Layers = layers,
				StartColor = startColor,
				EndColor = endColor,
				BlendDelay = blendDelay,
				Opacity = opacity,
				Duration = duration,
			};
			UpdateFlash(0f);
		}

		/// <summary>
		/// Asks for a special layer (lasers, spikes, particles, tiles) to be laid over the scene; the
		/// stand-in draws no special layers, so it only notes the request.
		/// </summary>
		public void QueueRequestSpecialLayer(SpecialLayerType layerType)
		{
			specialLayerRequests.Add(layerType);
		}

		/// <summary>
		/// Asks that the group at index (-1: none) become the active group of its kind; the switch
		/// happens at the start of the next Tick.
		/// </summary>
		public void RequestGroupSwitch(GameObjectGroup.GroupType groupType, int index)
		{
			pendingGroupSwitches[groupType] = index;
		}

		public void OnLanguageChanged()
		{
			foreach (GameObjectLayer.GameObjectData data in GameObject2dList.ToList())
			{
				data.gameObject.OnLanguageChanged();
			}
		}

		/// <summary>
		/// Runs the scene for deltaTime seconds (scaled by SpeedRatio).
		/// </summary>
		public void Tick(float deltaTime)
		{
			ApplyGroupSwitches();
			Started = true;
			UpdateFlash(deltaTime);
			foreach (GameCamera2d camera in GameCameras)
			{
				camera.TickShake(deltaTime);
			}
			if (DramaticPauseDuration > 0f)
			{
				DramaticPauseDuration -= deltaTime;
				return;
			}
			float sceneTime = deltaTime * SpeedRatio;
			List<GameObject2d> objects = GameObject2dList.Select(d => d.gameObject).ToList();
			foreach (GameObject2d gameObject in objects)
			{
				if (ShouldProcessGameObject(gameObject) || (disappearing.Contains(gameObject) && gameObject.NeedUpdateOnGroupDisappear))
				{
					gameObject.Tick(sceneTime);
				}
			}
			disappearing.RemoveAll(o => o.IsDisappearingDone);
			CollisionManager.Update(sceneTime);
			foreach (GameObject2d gameObject in objects)
			{
				if (ShouldProcessGameObject(gameObject))
				{
					gameObject.PostTick(sceneTime);
				}
			}
			DmgDisplay.Tick(deltaTime);
			foreach (GameCamera2d camera in GameCameras)
			{
				if (camera.HUD != null)
				{
					camera.HUD.Tick(deltaTime);
				}
			}
		}

		/// <summary>
		/// Draws the active objects through the current camera, back to front by render priority,
		/// then their overlays and the damage numbers.
		/// </summary>
		public void Render()
		{
			Renderer renderer = Renderer.Singleton;
			GameCamera2d camera = CurrentCamera;
			Vector2 cameraPosition = camera != null ? camera.ShakenPosition : Vector2.Zero;
			float zoom = camera != null && camera.Zoom > 0f ? camera.Zoom : 1f;
			renderer.CameraTransform = Matrix.CreateTranslation(-cameraPosition.X, -cameraPosition.Y, 0f) * Matrix.CreateScale(zoom);
			List<GameObject2d> objects = GameObject2dList.Select(d => d.gameObject).Where(ShouldProcessGameObject).OrderBy(o => o.GetRenderPriority()).ToList();
			renderer.Begin(true, Vector2.Zero, SpriteSortMode.FrontToBack, Renderer.INVALID_VIEWPORT, 1f);
			foreach (GameObject2d gameObject in objects)
			{
				gameObject.Render();
			}
			foreach (GameObject2d gameObject in objects)
			{
				gameObject.RenderOverlay();
			}
			DmgDisplay.Render();
			renderer.End();
			// Each camera's HUD is drawn over the world, on the screen, under the camera's fade.
			renderer.Begin(false, Vector2.Zero);
			foreach (GameCamera2d hudCamera in GameCameras)
			{
				if (hudCamera.HUD != null)
				{
					hudCamera.HUD.Render();
				}
			}
			renderer.End();
			if (camera != null)
			{
				camera.Fader.Render();
			}
		}

		/// <summary>
		/// Deactivates the groups asked to switch; once their objects are done leaving, activates
		/// the groups asked for.
		/// </summary>
		private void ApplyGroupSwitches()
		{
			if (pendingGroupSwitches.Count == 0)
			{
				return;
			}
			foreach (GameObjectGroup.GroupType groupType in pendingGroupSwitches.Keys)
			{
				GameObjectGroup current = groupType == GameObjectGroup.GroupType.Entity ? EntityGroup : ObstacleGroup;
				if (current != null)
				{
					foreach (GameObject2d member in current.Members.Values)
					{
						if (!member.ShouldPersistGroupSwitch())
						{
							member.OnGroupDeactivated();
							if (!member.IsDisappearingDone)
							{
								disappearing.Add(member);
							}
						}
					}
				}
				if (groupType == GameObjectGroup.GroupType.Entity)
				{
					EntityGroupIndex = -1;
				}
				else
				{
					ObstacleGroupIndex = -1;
				}
			}
			if (disappearing.Count > 0)
			{
				return;
			}
			foreach (KeyValuePair<GameObjectGroup.GroupType, int> request in pendingGroupSwitches)
			{
				List<GameObjectGroup> groups = request.Key == GameObjectGroup.GroupType.Entity ? EntityGroupList : ObstacleGroupList;
				int index = request.Value >= 0 && request.Value < groups.Count ? request.Value : -1;
				if (request.Key == GameObjectGroup.GroupType.Entity)
				{
					EntityGroupIndex = index;
				}
				else if (request.Key == GameObjectGroup.GroupType.Obstacle)
				{
					ObstacleGroupIndex = index;
				}
				if (index >= 0)
				{
					foreach (GameObject2d member in groups[index].Members.Values)
					{
						member.Reset();
						member.OnGroupActivated();
					}
				}
			}
			pendingGroupSwitches.Clear();
			foreach (GameObjectLayer.GameObjectData data in GameObject2dList.ToList())
			{
				data.gameObject.OnGroupRefresh();
			}
		}

		private void UpdateFlash(float deltaTime)
		{
			if (flash == null)
			{
				return;
			}
			flash.Time += deltaTime;
			if (flash.Time >= flash.Duration)
			{
				ClearFlash();
				return;
			}
			float blend = flash.BlendDelay > 0f ? MathHelper.Clamp(flash.Time / flash.BlendDelay, 0f, 1f) : 1f;
			Color tint = Color.Lerp(Color.White, Color.Lerp(flash.StartColor, flash.EndColor, blend), MathHelper.Clamp(flash.Opacity, 0f, 1f));
			foreach (Layer layer in FlashedLayers(flash.Layers))
			{
				layer.ForcedTint = tint;
			}
		}

		private void ClearFlash()
		{
			if (flash == null)
			{
				return;
			}
			foreach (Layer layer in FlashedLayers(flash.Layers))
			{
				layer.ForcedTint = null;
			}
			flash = null;
		}

		/// <summary>
		/// The layers behind the object layer are the background, it is the player's, the ones
		/// after it the foreground.
		/// </summary>
		private IEnumerable<Layer> FlashedLayers(Playfield.FlashLayers layers)
		{
			int objectLayer = Playfield.LayerList.IndexOf(Playfield.GOLayer);
			for (int i = 0; i < Playfield.LayerList.Count; i++)
			{
				Playfield.FlashLayers part = i < objectLayer ? Playfield.FlashLayers.Background : (i == objectLayer ? Playfield.FlashLayers.Player : Playfield.FlashLayers.Foreground);
				if ((layers & part) != 0)
				{
					yield return Playfield.LayerList[i];
				}
			}
		}

		private class PlayfieldFlash
		{
			public Playfield.FlashLayers Layers;
			public Color StartColor;
			public Color EndColor;
			public float BlendDelay;
			public float Opacity;
			public float Duration;
			public float Time;
		}
	}
}
