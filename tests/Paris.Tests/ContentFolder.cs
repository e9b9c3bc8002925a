using System;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Actor;
using ParisSerializer;

namespace Paris.Tests
{
	/// <summary>
	/// A content folder of its own for a test: the context manager (a headless one if there is
	/// none yet) and the pool manager read from it, and the test writes into it through the
	/// game's read-writers. Dispose ends the scene being played as the game ends a room, puts the
	/// folders back and deletes this one.
	/// </summary>
	public sealed class ContentFolder : IDisposable
	{
		private readonly string previousRoot;
		private readonly string previousPoolRoot;

		public ContentFolder()
		{
			Root = Path.Combine(Path.GetTempPath(), "paris-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Root);
			if (ContextManager.Singleton == null)
			{
				new GameContextManager(null);
			}
			previousRoot = ContextManager.Singleton.ContentRoot;
			previousPoolRoot = GameObjectPoolManager.Singleton.ContentRoot;
			ContextManager.Singleton.ContentRoot = Root;
			GameObjectPoolManager.Singleton.ContentRoot = Root;
		}

		public string Root { get; private set; }

		/// <summary>
		/// Writes obj as the content loader reads it: path + ".bin", through the read-writer.
		/// </summary>
		public void Write(string path, BinaryReadWriter readWriter, object obj)
		{
			using (BinaryWriter writer = Create(path))
			{
				readWriter.Write(writer, obj);
			}
		}

		/// <summary>
		/// Writes a template as the pool manager reads it: the class name, then the object in the
		/// template layout.
		/// </summary>
		public void WriteTemplate(string path, BinaryReadWriter readWriter, GameObject2d obj)
		{
			bool instances = ParisObject.SerializingInstances;
			ParisObject.SerializingInstances = false;
			try
			{
				using (BinaryWriter writer = Create(path))
				{
					writer.Write(obj.GetType().FullName);
					readWriter.Write(writer, obj);
				}
			}
			finally
			{
				ParisObject.SerializingInstances = instances;
			}
		}

		/// <summary>
		/// The explosion effect (FX\ExplosionFX) and its animations (a kamikaze plays the third):
		/// each a frame that hurts 32 x 32 around its centre for a second. Pools keep the objects
		/// made from a template, so every test writes this one.
		/// </summary>
		public void WriteExplosion()
		{
			AnimatedObject2dData explosion = new AnimatedObject2dData();
			for (int i = 0; i < 3; i++)
			{
				AnimatedObject2dData.Animation burst = new AnimatedObject2dData.Animation();
				burst.frame.Add(new AnimatedObject2dData.Frame { rect = new Rectangle(0, 0, 32, 32), pos = new Vector2(16, 16), frameDuration = 1f, AttackBox = new Rectangle(-16, -16, 32, 32) });
				explosion.AnimationList.Add(burst);
			}
			Write("2d\\FX\\Explosion", new AnimatedObject2dDataReadWriter(), explosion);
			WriteTemplate("FX\\ExplosionFX", new GameFXReadWriter(), new GameFX { AnimationSet = "2d\\FX\\Explosion", TimeLimit = 1f });
		}

		public void Dispose()
		{
			if (Scene2d.Active != null)
			{
				Scene2d.Active.Uninit();
			}
			Scene2d.Active = null;
			ContextManager.Singleton.ContentRoot = previousRoot;
			GameObjectPoolManager.Singleton.ContentRoot = previousPoolRoot;
			Directory.Delete(Root, true);
		}

		private BinaryWriter Create(string path)
		{
			string file = Path.Combine(Root, path.Replace('\\', '/')) + ".bin";
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			return new BinaryWriter(File.Create(file));
		}
	}
}
