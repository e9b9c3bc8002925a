/*
 * Serializes a MidCutsceneFlinthook cutscene actor to and from binary after the Actor2d base
 * read-writer's data, and lists its dependency names. The class's own layout is one float, three
 * Vector3 values (CameraPosition, CurveControlOffset, HiddenOffset) each stored as X, Y, Z floats,
 * and three more floats: 4 + 36 + 12 = 52 bytes. Both ParisObject.SerializingInstances branches
 * use this same layout. Read consumes exactly the sequence Write produces, after the base has
 * consumed its part.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class MidCutsceneFlinthookReadWriter : Actor2dReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.InGameCutscene.MidCutsceneFlinthook"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // The caller may pass null to have a new MidCutsceneFlinthook created; a supplied
            // object is written into directly.
            if (obj == null)
            {
                obj = new MidCutsceneFlinthook();
            }

			// Base fields must be read first because Write emits them first; reversing the calls
			// would misalign the whole record.
			base.Read(reader, ref obj); 
            
            MidCutsceneFlinthook midcutsceneflinthook = (MidCutsceneFlinthook)obj;

			if(ParisObject.SerializingInstances)
			{
				// AppearDuration is the first value after the base data.
				midcutsceneflinthook.AppearDuration = reader.ReadSingle(); 
				// Each Vector3 takes 12 bytes. A camera position of (10, 0, 3) appears as three
				// floats 10, 0, 3 in X, Y, Z order and is rebuilt on the next line.
				float CameraPositionX = reader.ReadSingle(); float CameraPositionY = reader.ReadSingle(); float CameraPositionZ = reader.ReadSingle(); 
				midcutsceneflinthook.CameraPosition = new Microsoft.Xna.Framework.Vector3(CameraPositionX, CameraPositionY, CameraPositionZ); 
				float CurveControlOffsetX = reader.ReadSingle(); float CurveControlOffsetY = reader.ReadSingle(); float CurveControlOffsetZ = reader.ReadSingle(); 
				midcutsceneflinthook.CurveControlOffset = new Microsoft.Xna.Framework.Vector3(CurveControlOffsetX, CurveControlOffsetY, CurveControlOffsetZ); 
				float HiddenOffsetX = reader.ReadSingle(); float HiddenOffsetY = reader.ReadSingle(); float HiddenOffsetZ = reader.ReadSingle(); 
				midcutsceneflinthook.HiddenOffset = new Microsoft.Xna.Framework.Vector3(HiddenOffsetX, HiddenOffsetY, HiddenOffsetZ); 
				// The three durations follow the vectors in this fixed order:
				// WaitForSurpriseDuration, WaitToAppearDuration, WaitToLaunchCutsceneDuration.
				midcutsceneflinthook.WaitForSurpriseDuration = reader.ReadSingle(); 
				midcutsceneflinthook.WaitToAppearDuration = reader.ReadSingle(); 
				midcutsceneflinthook.WaitToLaunchCutsceneDuration = reader.ReadSingle(); 
			} 
			else 
			{
				// Same 52-byte sequence as the instance branch.
				midcutsceneflinthook.AppearDuration = reader.ReadSingle(); 
				float CameraPositionX = reader.ReadSingle(); float CameraPositionY = reader.ReadSingle(); float CameraPositionZ = reader.ReadSingle(); 
				midcutsceneflinthook.CameraPosition = new Microsoft.Xna.Framework.Vector3(CameraPositionX, CameraPositionY, CameraPositionZ); 
				float CurveControlOffsetX = reader.ReadSingle(); float CurveControlOffsetY = reader.ReadSingle(); float CurveControlOffsetZ = reader.ReadSingle(); 
				midcutsceneflinthook.CurveControlOffset = new Microsoft.Xna.Framework.Vector3(CurveControlOffsetX, CurveControlOffsetY, CurveControlOffsetZ); 
				float HiddenOffsetX = reader.ReadSingle(); float HiddenOffsetY = reader.ReadSingle(); float HiddenOffsetZ = reader.ReadSingle(); 
				midcutsceneflinthook.HiddenOffset = new Microsoft.Xna.Framework.Vector3(HiddenOffsetX, HiddenOffsetY, HiddenOffsetZ); 
				midcutsceneflinthook.WaitForSurpriseDuration = reader.ReadSingle(); 
				midcutsceneflinthook.WaitToAppearDuration = reader.ReadSingle(); 
				midcutsceneflinthook.WaitToLaunchCutsceneDuration = reader.ReadSingle(); 
			} 
        }

		public override void Write(BinaryWriter writer, object obj)
        {
			base.Write(writer, obj); 

            MidCutsceneFlinthook midcutsceneflinthook = (MidCutsceneFlinthook)obj; 

			// Writes the same sequence Read expects: AppearDuration, three vectors and three
			// durations.
			if(ParisObject.SerializingInstances)
			{
				writer.Write(midcutsceneflinthook.AppearDuration); 
				// Vector components go out one float at a time, so the stream holds no Vector3
				// marker, only the raw X, Y, Z values.
				writer.Write(midcutsceneflinthook.CameraPosition.X); writer.Write(midcutsceneflinthook.CameraPosition.Y); writer.Write(midcutsceneflinthook.CameraPosition.Z); 
				writer.Write(midcutsceneflinthook.CurveControlOffset.X); writer.Write(midcutsceneflinthook.CurveControlOffset.Y); writer.Write(midcutsceneflinthook.CurveControlOffset.Z); 
				writer.Write(midcutsceneflinthook.HiddenOffset.X); writer.Write(midcutsceneflinthook.HiddenOffset.Y); writer.Write(midcutsceneflinthook.HiddenOffset.Z); 
				writer.Write(midcutsceneflinthook.WaitForSurpriseDuration); 
				writer.Write(midcutsceneflinthook.WaitToAppearDuration); 
				writer.Write(midcutsceneflinthook.WaitToLaunchCutsceneDuration); 
			} 
			else 
			{
				writer.Write(midcutsceneflinthook.AppearDuration); 
				writer.Write(midcutsceneflinthook.CameraPosition.X); writer.Write(midcutsceneflinthook.CameraPosition.Y); writer.Write(midcutsceneflinthook.CameraPosition.Z); 
				writer.Write(midcutsceneflinthook.CurveControlOffset.X); writer.Write(midcutsceneflinthook.CurveControlOffset.Y); writer.Write(midcutsceneflinthook.CurveControlOffset.Z); 
				writer.Write(midcutsceneflinthook.HiddenOffset.X); writer.Write(midcutsceneflinthook.HiddenOffset.Y); writer.Write(midcutsceneflinthook.HiddenOffset.Z); 
				writer.Write(midcutsceneflinthook.WaitForSurpriseDuration); 
				writer.Write(midcutsceneflinthook.WaitToAppearDuration); 
				writer.Write(midcutsceneflinthook.WaitToLaunchCutsceneDuration); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			MidCutsceneFlinthook midcutsceneflinthook = (MidCutsceneFlinthook)obj; 
			// Appends this read-writer's name and a source path to whatever the base reported.
			List<string> dependencies = base.GetDendencies(obj); 
			
			dependencies.Add("ParisSerializer.MidCutsceneFlinthookReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\MidCutsceneFlinthookSerializer.cs");
			return dependencies; 
		} 
	} 
} 
