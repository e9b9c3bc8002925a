using System;
using System.IO;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game;

namespace Paris.Tests
{
	/// <summary>
	/// A content folder of its own for a test: a headless context manager reads from it, and the
	/// test writes into it through the game's read-writers. Deleted on Dispose.
	/// </summary>
	public sealed class ContentFolder : IDisposable
	{
		public ContentFolder()
		{
			Root = Path.Combine(Path.GetTempPath(), "paris-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Root);
			new GameContextManager(null).ContentRoot = Root;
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

		public void Dispose()
		{
			GameObjectPoolManager.Singleton.ContentRoot = null;
			Scene2d.Active = null;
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
