// Engine stand-in: ContextManager, the host loop: it drives the MonoGame Game's Update and Draw, switches contexts with fades and a loading screen, and loads content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Save;
using Paris.Engine.System.Networking;
using Paris.System.Input;

namespace Paris.Engine.Context
{
	/// <summary>
	/// Runs the current context. A host creates it (or the game's subclass) once the Game's
	/// graphics device exists, calls Init, switches to the first context, and calls Update and
	/// Draw from the Game's own.
	/// A context is named by a type name (plain or assembly-qualified, found by reflection in
	/// the loaded assemblies; GameConstants holds the main ones) or by a scene path.
	/// Content is read from the Content folder: textures (.png), sounds (.wav), music (.ogg),
	/// shaders (.mgfxo), compiled .xnb files, and binary data (.bin) read by the BinaryReadWriter
	/// whose LinkedClass() names the type asked for. What is not there is a blank placeholder.
	/// </summary>
	public class ContextManager
	{
		/// <summary>
		/// How much the pool manager has preloaded; the stand-in loads everything at once.
		/// </summary>
		[Flags]
		public enum PreloadingState
		{
			None = 0,
			All = 63,
		}

		private const float DEFAULT_FADE_DURATION = 0.5f;
		private const string BINARY_EXTENSION = ".bin";

		public static ContextManager Singleton { get; private set; }

		private static Dictionary<string, BinaryReadWriter> readWriters;
		private static Texture2D blankTexture;

		protected readonly Microsoft.Xna.Framework.Game game;
		protected AnimatedObject2d loadingAnimation = new AnimatedObject2d();
		protected AnimatedObject2d savingIcon = new AnimatedObject2d();
		/// <summary>
		/// Set to show the loading screen during the next switch; cleared when it ends.
		/// </summary>
		protected bool shouldRenderLoading;

		private readonly Fader fader = new Fader();
		private readonly Dictionary<string, object> globalContent = new Dictionary<string, object>();
		private Dictionary<string, object> contextContent = new Dictionary<string, object>();
		private readonly Dictionary<string, Context> preloaded = new Dictionary<string, Context>();
		private readonly Dictionary<string, KeyValuePair<string, float>> messages = new Dictionary<string, KeyValuePair<string, float>>();
		private string pendingContext;
		private bool pendingImmediate;
		private float pendingDuration;
		private bool exitRequested;

		public ContextManager(Microsoft.Xna.Framework.Game game)
		{
			Singleton = this;
			this.game = game;
			ContentRoot = FindContentRoot();
			// Without a game (a headless run, such as the tests) nothing is drawn.
			if (game != null)
			{
				game.Content.RootDirectory = ContentRoot;
				new Renderer(game);
			}
			new AudioManager();
		}

		/// <summary>
		/// The folder content is read from.
		/// </summary>
		public string ContentRoot { get; set; }

		public Context CurrentContext { get; private set; }

		public FadeState Fadestate
		{
			get { return fader.Fadestate; }
		}

		/// <summary>
		/// True while the editor runs the game; never in the stand-in.
		/// </summary>
		public bool EditorMode { get; set; }

		/// <summary>
		/// True while content is being written rather than played; never in the stand-in.
		/// </summary>
		public bool Serializing { get; set; }

		/// <summary>
		/// While set, content loaded is kept across context switches.
		/// </summary>
		public bool UseGlobalContentManager { get; set; }

		/// <summary>
		/// True while a context switch is under way.
		/// </summary>
		public bool Loading
		{
			get { return pendingContext != null || fader.Fadestate == FadeState.Shown || fader.Fadestate == FadeState.ShowingFull; }
		}

		public virtual void Init()
		{
			savingIcon.Init();
		}

		/// <summary>
		/// Called from the Game's Update.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
			InputManager.Singleton.Update(deltaTime);
			SaveSystemBase.Singleton.Update();
			NetworkManagerBase.Singleton.Update();
			Tick(deltaTime);
		}

		/// <summary>
		/// Called from the Game's Draw.
		/// </summary>
		public void Draw(GameTime gameTime)
		{
			Renderer renderer = Renderer.Singleton;
			renderer.BeginFrame(CurrentContext != null ? CurrentContext.ClearColor : Color.Black);
			renderer.Begin(false, Vector2.Zero);
			Render();
			renderer.EndFrame();
		}

		public virtual void Tick(float deltaTime)
		{
			switch (fader.Fadestate)
			{
				case FadeState.ShowingFull:
					SwitchNow();
					fader.Hold(FadeState.Shown);
					return;
				case FadeState.Shown:
					if (loadingAnimation.AnimationData == null)
					{
						loadingAnimation.Init();
					}
					loadingAnimation.Tick(deltaTime);
					if (TickCutsceneFinished(deltaTime))
					{
						shouldRenderLoading = false;
						fader.Hold(FadeState.FadedIn);
						fader.StopFade(pendingDuration);
					}
					return;
			}

			if (pendingContext != null && (pendingImmediate || fader.Fadestate == FadeState.FadedIn))
			{
				if (exitRequested)
				{
					game.Exit();
					return;
				}
				if (!pendingImmediate && shouldRenderLoading)
				{
					fader.Hold(FadeState.ShowingFull);
					return;
				}
				bool covered = fader.Fadestate == FadeState.FadedIn;
				SwitchNow();
				if (covered)
				{
					fader.StopFade(pendingDuration);
				}
			}

			if (CurrentContext != null)
			{
				CurrentContext.Tick(deltaTime);
			}
			fader.Tick(deltaTime);

			foreach (string key in messages.Keys.ToList())
			{
				KeyValuePair<string, float> message = messages[key];
				if (message.Value - deltaTime <= 0f)
				{
					messages.Remove(key);
				}
				else
				{
					messages[key] = new KeyValuePair<string, float>(message.Key, message.Value - deltaTime);
				}
			}
		}

		/// <summary>
		/// Tells whether the loading screen may end; called each tick while it shows. It ends
		/// when the loading animation has played through, or at once when it is hidden.
		/// </summary>
		public virtual bool TickCutsceneFinished(float deltaTime)
		{
			return !loadingAnimation.Visible || loadingAnimation.Finished;
		}

		public virtual void Render()
		{
			if (fader.Fadestate == FadeState.Shown || fader.Fadestate == FadeState.ShowingFull)
			{
				RenderLoading();
			}
			else
			{
				if (CurrentContext != null)
				{
					CurrentContext.Render();
				}
				fader.Render();
			}

			Renderer renderer = Renderer.Singleton;
			float y = 10f;
			foreach (KeyValuePair<string, float> message in messages.Values)
			{
				renderer.DrawTextAligned(0, new Vector2(4f, y), message.Key, Color.White, Color.Black, Renderer.Alignment.TopLeft);
				y += renderer.MeasureString(0, message.Key).Y + 2f;
			}
		}

		/// <summary>
		/// Draws the loading screen: the fade colour over the whole screen and the loading
		/// animation.
		/// </summary>
		protected virtual void RenderLoading()
		{
			Renderer renderer = Renderer.Singleton;
			renderer.DrawBox(new Rectangle(0, 0, (int)renderer.ScreenSize.X, (int)renderer.ScreenSize.Y), fader.Color);
			if (loadingAnimation.Visible)
			{
				loadingAnimation.Render();
			}
		}

		/// <summary>
		/// Fades the view back in from the fade colour.
		/// </summary>
		public void RequestFadeIn(float duration)
		{
			fader.StopFade(duration);
		}

		/// <summary>
		/// Fades the view out to color.
		/// </summary>
		public void RequestFadeOut(float duration, Color color)
		{
			fader.StartFade(duration, color);
		}

		public void SwitchToContext(string name)
		{
			SwitchToContext(name, DEFAULT_FADE_DURATION, Color.Black);
		}

		/// <summary>
		/// Fades out to color over duration, switches to the context, and fades back in.
		/// </summary>
		public void SwitchToContext(string name, float duration, Color color)
		{
			pendingContext = name;
			pendingImmediate = false;
			pendingDuration = duration;
			fader.StartFade(duration, color);
		}

		/// <summary>
		/// Switches to the context on the next tick, with no fade of its own.
		/// </summary>
		public void SwitchToContextImmediately(string name)
		{
			pendingContext = name;
			pendingImmediate = true;
			pendingDuration = DEFAULT_FADE_DURATION;
		}

		/// <summary>
		/// Makes and initialises the context ahead, so switching to it later does not load.
		/// </summary>
		public void Preload(string name, bool blocking)
		{
			if (!preloaded.ContainsKey(name) && (CurrentContext == null || CurrentContext.Name != name))
			{
				Context context = CreateContext(name);
				context.Init();
				preloaded[name] = context;
			}
		}

		/// <summary>
		/// The stand-in preloads nothing in the background, so this returns at once.
		/// </summary>
		public void WaitUntilPoolManagerIsInitialized(PreloadingState state)
		{
		}

		public void Exit()
		{
			game.Exit();
		}

		/// <summary>
		/// Fades out to color, then ends the game.
		/// </summary>
		public void Exit(float duration, Color color)
		{
			exitRequested = true;
			SwitchToContext("", duration, color);
		}

		/// <summary>
		/// Shows text on screen for some seconds; a message with the same key replaces it.
		/// </summary>
		public void DisplayMessage(string key, string text, float seconds)
		{
			messages[key] = new KeyValuePair<string, float>(text, seconds);
		}

		private void SwitchNow()
		{
			string name = pendingContext;
			pendingContext = null;
			if (CurrentContext != null)
			{
				CurrentContext.Uninit();
			}
			contextContent = new Dictionary<string, object>();
			Context context;
			if (preloaded.TryGetValue(name, out context))
			{
				preloaded.Remove(name);
				context.PreloadedInit();
			}
			else
			{
				context = CreateContext(name);
				context.Init();
			}
			CurrentContext = context;
			context.Reset();
		}

		private Context CreateContext(string name)
		{
			Type type = FindType(name);
			Context context = type != null && typeof(Context).IsAssignableFrom(type) ? (Context)Activator.CreateInstance(type, true) : new SceneContext(name);
			context.Name = name;
			return context;
		}

		/// <summary>
		/// The assemblies loaded in the program.
		/// </summary>
		public static IEnumerable<Assembly> GetAssemblyList()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		/// <summary>
		/// Finds a type by its assembly-qualified or full name in the loaded assemblies.
		/// </summary>
		public static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			Type type = Type.GetType(name, false);
			if (type != null)
			{
				return type;
			}
			foreach (Assembly assembly in GetAssemblyList())
			{
				type = assembly.GetType(name, false);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		/// <summary>
		/// The name a read-writer's LinkedClass() gives for type: its full name, with the
		/// arguments of a generic type as [[Argument]].
		/// </summary>
		public static string GetLinkedName(Type type)
		{
			if (!type.IsGenericType)
			{
				return type.FullName;
			}
			return type.GetGenericTypeDefinition().FullName + "[[" + string.Join("],[", type.GetGenericArguments().Select(GetLinkedName)) + "]]";
		}

		/// <summary>
		/// The read-writer of type, or of its nearest base type that has one.
		/// </summary>
		public static BinaryReadWriter GetReadWriter(Type type)
		{
			if (readWriters == null)
			{
				readWriters = new Dictionary<string, BinaryReadWriter>();
				foreach (Assembly assembly in GetAssemblyList())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types.Where(t => t != null).ToArray();
					}
					foreach (Type candidate in types)
					{
						if (typeof(BinaryReadWriter).IsAssignableFrom(candidate) && !candidate.IsAbstract && candidate.GetConstructor(Type.EmptyTypes) != null)
						{
							BinaryReadWriter readWriter = (BinaryReadWriter)Activator.CreateInstance(candidate);
							readWriters[readWriter.LinkedClass()] = readWriter;
						}
					}
				}
			}
			for (Type current = type; current != null; current = current.BaseType)
			{
				BinaryReadWriter readWriter;
				if (readWriters.TryGetValue(GetLinkedName(current), out readWriter))
				{
					return readWriter;
				}
			}
			return null;
		}

		public T LoadContent<T>(string path)
		{
			return LoadContent<T>(path, UseGlobalContentManager);
		}

		/// <summary>
		/// Loads content at path under the content folder (without extension, either slash);
		/// with global it is kept across context switches. What is not there gives a blank
		/// placeholder.
		/// </summary>
		public T LoadContent<T>(string path, bool global)
		{
			object content = Load(typeof(T), path, global);
			if (content == null)
			{
				content = CreatePlaceholder(typeof(T));
			}
			return (T)content;
		}

		/// <summary>
		/// Loads content like LoadContent, or gives null when it is not in the content folder.
		/// </summary>
		internal T LoadContentIfPresent<T>(string path) where T : class
		{
			return Load(typeof(T), path, true) as T;
		}

		private object Load(Type type, string path, bool global)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			string normalized = path.Replace('\\', '/').TrimStart('/');
			string key = type.FullName + "|" + normalized.ToLowerInvariant();
			object content;
			if (globalContent.TryGetValue(key, out content) || contextContent.TryGetValue(key, out content))
			{
				return content;
			}
			content = ReadFile(type, normalized);
			if (content != null)
			{
				(global ? globalContent : contextContent)[key] = content;
			}
			return content;
		}

		private object ReadFile(Type type, string path)
		{
			string file = Path.Combine(ContentRoot, path);
			try
			{
				if (type == typeof(Texture2D))
				{
					foreach (string extension in new string[] { ".png", ".jpg" })
					{
						if (File.Exists(file + extension))
						{
							return Texture2D.FromFile(game.GraphicsDevice, file + extension);
						}
					}
				}
				else if (type == typeof(SoundEffect))
				{
					if (File.Exists(file + ".wav"))
					{
						return SoundEffect.FromFile(file + ".wav");
					}
				}
				else if (type == typeof(Song))
				{
					foreach (string extension in new string[] { ".ogg", ".mp3" })
					{
						if (File.Exists(file + extension))
						{
							return Song.FromUri(path, new Uri(Path.GetFullPath(file + extension)));
						}
					}
				}
				else if (type == typeof(Effect))
				{
					if (File.Exists(file + ".mgfxo"))
					{
						return new Effect(game.GraphicsDevice, File.ReadAllBytes(file + ".mgfxo"));
					}
				}
				else if (File.Exists(file + BINARY_EXTENSION))
				{
					BinaryReadWriter readWriter = GetReadWriter(type);
					if (readWriter != null)
					{
						using (BinaryReader reader = new BinaryReader(File.OpenRead(file + BINARY_EXTENSION)))
						{
							object obj = null;
							readWriter.Read(reader, ref obj);
							return obj;
						}
					}
				}

				if (File.Exists(file + ".xnb"))
				{
					MethodInfo load = typeof(Microsoft.Xna.Framework.Content.ContentManager).GetMethod("Load").MakeGenericMethod(type);
					return load.Invoke(game.Content, new object[] { path });
				}
			}
			catch (Exception e)
			{
				if (!(e is NoAudioHardwareException || e.InnerException is NoAudioHardwareException))
				{
					throw;
				}
			}
			return null;
		}

		/// <summary>
		/// The blank stand-in for missing content: an empty texture, a silent sound, blank
		/// animations, or an empty object of the type.
		/// </summary>
		private object CreatePlaceholder(Type type)
		{
			if (type == typeof(Texture2D))
			{
				if (blankTexture == null && game != null)
				{
					blankTexture = new Texture2D(game.GraphicsDevice, 1, 1);
					blankTexture.SetData(new Color[] { Color.Transparent });
				}
				return blankTexture;
			}
			if (type == typeof(SoundEffect))
			{
				try
				{
					return new SoundEffect(new byte[2], 22050, AudioChannels.Mono);
				}
				catch (Exception)
				{
					return null;
				}
			}
			if (type == typeof(AnimatedObject2dData))
			{
				return AnimatedObject2dData.CreatePlaceholder();
			}
			if (!type.IsAbstract && (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null) && type.Namespace != "Microsoft.Xna.Framework.Graphics" && type.Namespace != "Microsoft.Xna.Framework.Media")
			{
				return Activator.CreateInstance(type);
			}
			return null;
		}

		private static string FindContentRoot()
		{
			string[] candidates = new string[]
			{
				Path.Combine(AppContext.BaseDirectory, "Content"),
				Path.Combine(Directory.GetCurrentDirectory(), "001_Paris", "Content"),
				Path.Combine(Directory.GetCurrentDirectory(), "Content"),
			};
			foreach (string candidate in candidates)
			{
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			return candidates[0];
		}
	}
}
