// Engine stand-in: AnimatedObjectControlReadWriter, a menu animation's set and first animation.
using System.IO;
using Paris.Engine.Menu.Control;

namespace ParisSerializer
{
	public class AnimatedObjectControlReadWriter : MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.Menu.Control.AnimatedObjectControl";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new AnimatedObjectControl();
			}
			base.Read(reader, ref obj);
			AnimatedObjectControl control = (AnimatedObjectControl)obj;
			control.AnimationPath = reader.ReadString();
			control.StartAnimation = reader.ReadInt32();
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			AnimatedObjectControl control = (AnimatedObjectControl)obj;
			writer.Write(control.AnimationPath == null ? "" : control.AnimationPath);
			writer.Write(control.StartAnimation);
		}
	}
}
