/*
 * Reads and writes a KeeperKidnapping cutscene actor as binary, adding its own fields after those
 * handled by the Actor2d base read-writer, and reports its dependency names. After the base data
 * the layout is a float, a length-prefixed string, three floats for a Vector3, then two more
 * floats. Read must consume exactly what Write emitted, in the same order. Both methods pick their
 * branch from the static ParisObject.SerializingInstances flag.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class KeeperKidnappingReadWriter : Actor2dReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.InGameCutscene.KeeperKidnapping"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // Passing null creates a new KeeperKidnapping; otherwise the given object is
            // overwritten field by field.
            if (obj == null)
            {
                obj = new KeeperKidnapping();
            }

			// The base fields sit first in the stream, so this call must come before the reads
			// below or every value would be shifted.
			base.Read(reader, ref obj); 

			KeeperKidnapping keeperkidnapping = (KeeperKidnapping)obj; 

			if(ParisObject.SerializingInstances)
			{
				keeperkidnapping.AppearDelay = reader.ReadSingle(); 
				keeperkidnapping.GwarlockAnimationSet = reader.ReadString(); 
				// The offset is stored as separate X, Y and Z floats, so an offset of (1, 2, 3)
				// takes 12 bytes in that order and is rebuilt into a Vector3 on the next line.
				float GwarlockOffsetX = reader.ReadSingle(); float GwarlockOffsetY = reader.ReadSingle(); float GwarlockOffsetZ = reader.ReadSingle(); 
				keeperkidnapping.GwarlockOffset = new Microsoft.Xna.Framework.Vector3(GwarlockOffsetX, GwarlockOffsetY, GwarlockOffsetZ); 
				keeperkidnapping.KidnapDelay = reader.ReadSingle(); 
				keeperkidnapping.PostKidnapWaitDuration = reader.ReadSingle(); 
			} 
			else 
			{
				keeperkidnapping.AppearDelay = reader.ReadSingle(); 
				keeperkidnapping.GwarlockAnimationSet = reader.ReadString(); 
				float GwarlockOffsetX = reader.ReadSingle(); float GwarlockOffsetY = reader.ReadSingle(); float GwarlockOffsetZ = reader.ReadSingle(); 
				keeperkidnapping.GwarlockOffset = new Microsoft.Xna.Framework.Vector3(GwarlockOffsetX, GwarlockOffsetY, GwarlockOffsetZ); 
				keeperkidnapping.KidnapDelay = reader.ReadSingle(); 
				keeperkidnapping.PostKidnapWaitDuration = reader.ReadSingle(); 
			} 
		} 

		public override void Write(BinaryWriter writer, object obj)
        {
			base.Write(writer, obj);

            KeeperKidnapping keeperkidnapping = (KeeperKidnapping)obj; 

			if(ParisObject.SerializingInstances)
			{
				writer.Write(keeperkidnapping.AppearDelay); 
				// BinaryWriter.Write(string) does not accept null, so a missing animation set is
				// stored as an empty string and reads back as "" rather than null.
				writer.Write(keeperkidnapping.GwarlockAnimationSet == null ? "" : keeperkidnapping.GwarlockAnimationSet); 
				writer.Write(keeperkidnapping.GwarlockOffset.X); writer.Write(keeperkidnapping.GwarlockOffset.Y); writer.Write(keeperkidnapping.GwarlockOffset.Z); 
				writer.Write(keeperkidnapping.KidnapDelay); 
				writer.Write(keeperkidnapping.PostKidnapWaitDuration); 
			} 
			else 
			{
				writer.Write(keeperkidnapping.AppearDelay); 
				writer.Write(keeperkidnapping.GwarlockAnimationSet == null ? "" : keeperkidnapping.GwarlockAnimationSet); 
				writer.Write(keeperkidnapping.GwarlockOffset.X); writer.Write(keeperkidnapping.GwarlockOffset.Y); writer.Write(keeperkidnapping.GwarlockOffset.Z); 
				writer.Write(keeperkidnapping.KidnapDelay); 
				writer.Write(keeperkidnapping.PostKidnapWaitDuration); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			KeeperKidnapping keeperkidnapping = (KeeperKidnapping)obj; 
			// Starts from the base list and appends this read-writer's type name and a source
			// path.
			List<string> dependencies = base.GetDendencies(obj); 
			
			dependencies.Add("ParisSerializer.KeeperKidnappingReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\KeeperKidnappingSerializer.cs");
			return dependencies; 
		} 
	} 
} 
