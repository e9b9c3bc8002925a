/*
 * Reads and writes a LighthouseTutorial cutscene actor as binary, after the data of the Actor2d
 * base read-writer, and reports dependency names. After the base come one float, three Vector3
 * values stored as X, Y, Z floats, and two more floats: 4 + 36 + 8 = 48 bytes. Both
 * ParisObject.SerializingInstances branches use this same layout. Read and Write must still keep
 * the same field order, and both must call the base first.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class LighthouseTutorialReadWriter : Actor2dReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.InGameCutscene.LighthouseTutorial"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // Null obj means a new LighthouseTutorial is created. Otherwise the existing one is
            // updated.
            if (obj == null)
            {
                obj = new LighthouseTutorial();
            }

			// Inherited fields precede this class's fields in the stream, so the base read must
			// run first.
			base.Read(reader, ref obj); 

			LighthouseTutorial lighthousetutorial = (LighthouseTutorial)obj; 

			if(ParisObject.SerializingInstances)
			{
				// GwarlockTauntLoopCount is stored as a 4-byte float, read with ReadSingle to
				// match what Write emits for it.
				lighthousetutorial.GwarlockTauntLoopCount = reader.ReadSingle(); 
				// Each offset is three consecutive floats. For example, (0, 5, -2) is read as X=0,
				// Y=5, Z=-2 and then packed into a Vector3.
				float GwarlockTauntOffsetX = reader.ReadSingle(); float GwarlockTauntOffsetY = reader.ReadSingle(); float GwarlockTauntOffsetZ = reader.ReadSingle(); 
				lighthousetutorial.GwarlockTauntOffset = new Microsoft.Xna.Framework.Vector3(GwarlockTauntOffsetX, GwarlockTauntOffsetY, GwarlockTauntOffsetZ); 
				float LightOffsetX = reader.ReadSingle(); float LightOffsetY = reader.ReadSingle(); float LightOffsetZ = reader.ReadSingle(); 
				lighthousetutorial.LightOffset = new Microsoft.Xna.Framework.Vector3(LightOffsetX, LightOffsetY, LightOffsetZ); 
				float ShipLaunchOffsetX = reader.ReadSingle(); float ShipLaunchOffsetY = reader.ReadSingle(); float ShipLaunchOffsetZ = reader.ReadSingle(); 
				lighthousetutorial.ShipLaunchOffset = new Microsoft.Xna.Framework.Vector3(ShipLaunchOffsetX, ShipLaunchOffsetY, ShipLaunchOffsetZ); 
				// The last two floats are ShipLaunchWaitDuration then StartDelay. Swapping them
				// here without swapping in Write would exchange the two values.
				lighthousetutorial.ShipLaunchWaitDuration = reader.ReadSingle(); 
				lighthousetutorial.StartDelay = reader.ReadSingle(); 
			} 
			else 
			{
				lighthousetutorial.GwarlockTauntLoopCount = reader.ReadSingle(); 
				float GwarlockTauntOffsetX = reader.ReadSingle(); float GwarlockTauntOffsetY = reader.ReadSingle(); float GwarlockTauntOffsetZ = reader.ReadSingle(); 
				lighthousetutorial.GwarlockTauntOffset = new Microsoft.Xna.Framework.Vector3(GwarlockTauntOffsetX, GwarlockTauntOffsetY, GwarlockTauntOffsetZ); 
				float LightOffsetX = reader.ReadSingle(); float LightOffsetY = reader.ReadSingle(); float LightOffsetZ = reader.ReadSingle(); 
				lighthousetutorial.LightOffset = new Microsoft.Xna.Framework.Vector3(LightOffsetX, LightOffsetY, LightOffsetZ); 
				float ShipLaunchOffsetX = reader.ReadSingle(); float ShipLaunchOffsetY = reader.ReadSingle(); float ShipLaunchOffsetZ = reader.ReadSingle(); 
				lighthousetutorial.ShipLaunchOffset = new Microsoft.Xna.Framework.Vector3(ShipLaunchOffsetX, ShipLaunchOffsetY, ShipLaunchOffsetZ); 
				lighthousetutorial.ShipLaunchWaitDuration = reader.ReadSingle(); 
				lighthousetutorial.StartDelay = reader.ReadSingle(); 
			} 
		} 

		public override void Write(BinaryWriter writer, object obj)
        {
			base.Write(writer, obj);

            LighthouseTutorial lighthousetutorial = (LighthouseTutorial)obj; 

			// Same 48-byte sequence in both branches, in the same order Read consumes it.
			if(ParisObject.SerializingInstances)
			{
				writer.Write(lighthousetutorial.GwarlockTauntLoopCount); 
				// Vector3 components are written individually as X, Y, Z, the order Read uses to
				// rebuild them.
				writer.Write(lighthousetutorial.GwarlockTauntOffset.X); writer.Write(lighthousetutorial.GwarlockTauntOffset.Y); writer.Write(lighthousetutorial.GwarlockTauntOffset.Z); 
				writer.Write(lighthousetutorial.LightOffset.X); writer.Write(lighthousetutorial.LightOffset.Y); writer.Write(lighthousetutorial.LightOffset.Z); 
				writer.Write(lighthousetutorial.ShipLaunchOffset.X); writer.Write(lighthousetutorial.ShipLaunchOffset.Y); writer.Write(lighthousetutorial.ShipLaunchOffset.Z); 
				writer.Write(lighthousetutorial.ShipLaunchWaitDuration); 
				writer.Write(lighthousetutorial.StartDelay); 
			} 
			else 
			{
				writer.Write(lighthousetutorial.GwarlockTauntLoopCount); 
				writer.Write(lighthousetutorial.GwarlockTauntOffset.X); writer.Write(lighthousetutorial.GwarlockTauntOffset.Y); writer.Write(lighthousetutorial.GwarlockTauntOffset.Z); 
				writer.Write(lighthousetutorial.LightOffset.X); writer.Write(lighthousetutorial.LightOffset.Y); writer.Write(lighthousetutorial.LightOffset.Z); 
				writer.Write(lighthousetutorial.ShipLaunchOffset.X); writer.Write(lighthousetutorial.ShipLaunchOffset.Y); writer.Write(lighthousetutorial.ShipLaunchOffset.Z); 
				writer.Write(lighthousetutorial.ShipLaunchWaitDuration); 
				writer.Write(lighthousetutorial.StartDelay); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			LighthouseTutorial lighthousetutorial = (LighthouseTutorial)obj; 
			// Only this read-writer's type name and source path are appended to the base list.
			List<string> dependencies = base.GetDendencies(obj); 
			
			dependencies.Add("ParisSerializer.LighthouseTutorialReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\LighthouseTutorialSerializer.cs");
			return dependencies; 
		} 
	} 
} 
