using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.Steam;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Networking;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Pickups;
using Paris.System.Input;

namespace Paris.Tests
{
	/// <summary>
	/// The game's own host, ParisGame, started through MonoGame's RunOneFrame on a thread of its
	/// own (MonoGame draws only on the thread that made its device) the first time a test runs
	/// on it, once per run; it needs a display (xvfb-run). Its singletons are kept apart from
	/// those of the headless tests: Run swaps them in around each test. The leaderboards are
	/// shared, as the bounties index them.
	/// </summary>
	public sealed class GameHost : IDisposable
	{
		private static readonly Type[] SINGLETONS =
		{
			typeof(AchievementManager), typeof(AudioManager), typeof(CheatManager), typeof(ContextManager), typeof(DropManager),
			typeof(EnemyManager), typeof(GameInfo), typeof(GameObjectPoolManager), typeof(InputManager), typeof(LocManager),
			typeof(MessageSystem), typeof(NetworkManagerBase), typeof(PlayerManager), typeof(Renderer), typeof(SaveSystemBase),
			typeof(StatsManagerBase), typeof(SteamWorks), typeof(SettingsSaveGame), typeof(ParisGame), typeof(Scene2d),
		};

		public const float FRAME = 1f / 60f;

		private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
		private Thread thread;
		private Dictionary<FieldInfo, object> world;
		private string root;

		public ParisGame Game { get; private set; }

		/// <summary>
		/// Runs test on the game's thread, with the game's singletons in place.
		/// </summary>
		public void Run(Action test)
		{
			if (thread == null)
			{
				thread = new Thread(() =>
				{
					foreach (Action action in work.GetConsumingEnumerable())
					{
						action();
					}
				});
				thread.IsBackground = true;
				thread.Start();
				Call(Start);
			}
			Call(() =>
			{
				Dictionary<FieldInfo, object> tests = Capture();
				Restore(world);
				try
				{
					test();
				}
				finally
				{
					world = Capture();
					Restore(tests);
				}
			});
		}

		/// <summary>
		/// Ticks the context manager a frame at a time until done or limit seconds; gives the
		/// seconds ticked.
		/// </summary>
		public static float TickUntil(Func<bool> done, float limit)
		{
			float time = 0f;
			for (; !done() && time < limit; time += FRAME)
			{
				ContextManager.Singleton.Tick(FRAME);
			}
			return time;
		}

		/// <summary>
		/// Has the input manager, and the button prompts for the keys a screen maps to them, read
		/// keys as pressed this frame and not the last, as their updates do from the keyboard; no
		/// keys releases them. The tests tick the game without Update, so the keys stay so until
		/// the next call.
		/// </summary>
		public static void Press(params Keys[] keys)
		{
			foreach (object reader in new object[] { InputManager.Singleton, Renderer.Singleton.ButtonRender })
			{
				reader.GetType().GetField("keyboard", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reader, new KeyboardState(keys));
				reader.GetType().GetField("previousKeyboard", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reader, new KeyboardState());
			}
		}

		public void Dispose()
		{
			if (thread != null)
			{
				Run(() => Game.Dispose());
				work.CompleteAdding();
				if (Directory.Exists(root))
				{
					Directory.Delete(root, true);
				}
			}
		}

		/// <summary>
		/// Starts the game as its Main does, with the saves in a folder of their own and no seed
		/// server.
		/// </summary>
		private void Start()
		{
			Dictionary<FieldInfo, object> tests = Capture();
			string scores = LeaderboardManagerBase.Singleton.ScoresFile;
			foreach (FieldInfo field in tests.Keys)
			{
				if (field.FieldType == field.DeclaringType)
				{
					field.SetValue(null, null);
				}
			}
			// GameInfo, made once a process, adds its elite table to the scenes' one.
			typeof(Scene2d).GetProperty("NormalToEliteGameObjects").SetValue(null, new Dictionary<string, string>());
			root = Path.Combine(Path.GetTempPath(), "ParisHost" + Guid.NewGuid().ToString("N"));
			SaveSystemBase.Singleton.Folder = root;
			GameInfo.RANDOM_URL = "http://localhost:9/";
			try
			{
				Game = new ParisGame(new[] { "-windowed", "-nosound" });
				Game.RunOneFrame();
			}
			finally
			{
				world = Capture();
				Restore(tests);
				LeaderboardManagerBase.Singleton.ScoresFile = scores;
			}
		}

		private void Call(Action action)
		{
			ExceptionDispatchInfo failure = null;
			using (ManualResetEventSlim done = new ManualResetEventSlim())
			{
				work.Add(() =>
				{
					try
					{
						action();
					}
					catch (Exception e)
					{
						failure = ExceptionDispatchInfo.Capture(e);
					}
					finally
					{
						done.Set();
					}
				});
				done.Wait();
			}
			if (failure != null)
			{
				failure.Throw();
			}
		}

		private static Dictionary<FieldInfo, object> Capture()
		{
			Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
			foreach (Type type in SINGLETONS)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsInitOnly && !field.IsLiteral)
					{
						values[field] = field.GetValue(null);
					}
				}
			}
			return values;
		}

		private static void Restore(Dictionary<FieldInfo, object> values)
		{
			foreach (KeyValuePair<FieldInfo, object> value in values)
			{
				value.Key.SetValue(null, value.Value);
			}
		}
	}
}
