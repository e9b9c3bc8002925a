// Engine stand-in: the base of every read-writer. The content loader picks one by the type its LinkedClass() names.
using System.Collections.Generic;
using System.IO;

namespace Paris.Engine
{
	public abstract class BinaryReadWriter
	{
		/// <summary>
		/// The full name of the type this read-writer reads and writes.
		/// </summary>
		public abstract string LinkedClass();

		/// <summary>
		/// The sources whose change makes content written by this read-writer stale.
		/// </summary>
		public virtual List<string> GetDendencies(object obj)
		{
			return new List<string>();
		}

		public virtual void Read(BinaryReader reader, ref object obj)
		{
		}

		public virtual void Write(BinaryWriter writer, object obj)
		{
		}
	}
}
