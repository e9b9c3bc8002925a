/*
 * Reads and writes a MidCutsceneGwarlock cutscene actor as binary after the Actor2d base data, and
 * lists its dependencies, including an animation set file when one is named. Its own layout is a
 * length-prefixed string followed by two 4-byte floats. Both ParisObject.SerializingInstances
 * branches use this same layout.
 */
using System.Collections.Generic;
using System.IO;

using Paris.Engine;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Actor;
using Paris.Game;




namespace ParisSerializer 
{ 
	public class MidCutsceneGwarlockReadWriter : Actor2dReadWriter 
    { 
		public override string LinkedClass() { return "Paris.Game.Actor.InGameCutscene.MidCutsceneGwarlock"; } 

		public override void Read(BinaryReader reader, ref object obj)
        {
            // Null obj produces a new MidCutsceneGwarlock. Otherwise the passed object receives
            // the values.
            if (obj == null)
            {
                obj = new MidCutsceneGwarlock();
            }

            // The base read must come first to match Write's ordering.
            base.Read(reader, ref obj);
            MidCutsceneGwarlock midcutscenegwarlock = (MidCutsceneGwarlock)obj;

            if (ParisObject.SerializingInstances)
			{
				// Reads back an empty string where Write stored null, so the property is never
				// null after a round trip.
				midcutscenegwarlock.UnhoodedAnimationSet = reader.ReadString(); 
				midcutscenegwarlock.WaitToLaughUnhoodedDuration = reader.ReadSingle(); 
				midcutscenegwarlock.WaitToRemoveHoodDuration = reader.ReadSingle(); 
			} 
			else 
			{
				midcutscenegwarlock.UnhoodedAnimationSet = reader.ReadString(); 
				midcutscenegwarlock.WaitToLaughUnhoodedDuration = reader.ReadSingle(); 
				midcutscenegwarlock.WaitToRemoveHoodDuration = reader.ReadSingle(); 
			} 
		} 

		public override void Write(BinaryWriter writer, object obj)
        {
			base.Write(writer, obj);

            MidCutsceneGwarlock midcutscenegwarlock = (MidCutsceneGwarlock)obj; 

			if(ParisObject.SerializingInstances)
			{
  				// BinaryWriter.Write(string) does not accept null, so null is written as an empty
  				// string.
  				writer.Write(midcutscenegwarlock.UnhoodedAnimationSet == null ? "" : midcutscenegwarlock.UnhoodedAnimationSet); 
				writer.Write(midcutscenegwarlock.WaitToLaughUnhoodedDuration); 
				writer.Write(midcutscenegwarlock.WaitToRemoveHoodDuration); 
			} 
			else 
			{
  				writer.Write(midcutscenegwarlock.UnhoodedAnimationSet == null ? "" : midcutscenegwarlock.UnhoodedAnimationSet); 
				writer.Write(midcutscenegwarlock.WaitToLaughUnhoodedDuration); 
				writer.Write(midcutscenegwarlock.WaitToRemoveHoodDuration); 
			} 
		} 

		public override List<string> GetDendencies(object obj) 
        { 
			MidCutsceneGwarlock midcutscenegwarlock = (MidCutsceneGwarlock)obj; 
			List<string> dependencies = base.GetDendencies(obj); 
			
			dependencies.Add("ParisSerializer.MidCutsceneGwarlockReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\MidCutsceneGwarlockSerializer.cs");
			// Both null and empty names are skipped. A set named "Anim\\Hood" adds
			// "Data\\Anim\\Hood".
			if(midcutscenegwarlock.UnhoodedAnimationSet != null && midcutscenegwarlock.UnhoodedAnimationSet.Length > 0) dependencies.Add("Data\\" + midcutscenegwarlock.UnhoodedAnimationSet);
			return dependencies; 
		} 
	} 
} 
