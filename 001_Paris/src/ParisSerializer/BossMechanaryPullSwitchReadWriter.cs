/*
 * Serializes a BossMechanaryPullSwitch's barrier animation set name and offset vector after the
 * Actor2dReadWriter base data. Read and Write share one order, which is a string followed by three
 * floats. A null name is written as empty. GetDendencies adds a data path for a non-empty name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris.Game.Actor;
using Paris;
using Paris.Engine;
using Microsoft.Xna.Framework;
using ParisSerializer;



namespace ParisSerializer
{
	public class BossMechanaryPullSwitchReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossMechanaryPullSwitch";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new BossMechanaryPullSwitch();
				
			base.Read(reader, ref obj);
			BossMechanaryPullSwitch _ParisObject = (BossMechanaryPullSwitch)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				// The length-prefixed string comes first, then BarrierOffset's X, Y and Z as 12
				// bytes. An empty name is one zero byte.
				_ParisObject.BarrierAnimationSet = reader.ReadString();
				{ float _x_BarrierOffset = reader.ReadSingle(); float _y_BarrierOffset = reader.ReadSingle(); float _z_BarrierOffset = reader.ReadSingle(); _ParisObject.BarrierOffset = new Vector3(_x_BarrierOffset, _y_BarrierOffset, _z_BarrierOffset);} 
			}else{
				
				_ParisObject.BarrierAnimationSet = reader.ReadString();
				{ float _x_BarrierOffset = reader.ReadSingle(); float _y_BarrierOffset = reader.ReadSingle(); float _z_BarrierOffset = reader.ReadSingle(); _ParisObject.BarrierOffset = new Vector3(_x_BarrierOffset, _y_BarrierOffset, _z_BarrierOffset);} 
			}
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			BossMechanaryPullSwitch _ParisObject = (BossMechanaryPullSwitch)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				// Null is replaced with an empty string because BinaryWriter.Write(string) rejects
				// null. Reading then yields an empty string, not null.
				writer.Write(_ParisObject.BarrierAnimationSet==null ? "" : _ParisObject.BarrierAnimationSet);
				writer.Write(_ParisObject.BarrierOffset.X);
				writer.Write(_ParisObject.BarrierOffset.Y);
				writer.Write(_ParisObject.BarrierOffset.Z);
			}else{
				
				writer.Write(_ParisObject.BarrierAnimationSet==null ? "" : _ParisObject.BarrierAnimationSet);
				writer.Write(_ParisObject.BarrierOffset.X);
				writer.Write(_ParisObject.BarrierOffset.Y);
				writer.Write(_ParisObject.BarrierOffset.Z);
			}
		}
		
		public override List<string> GetDendencies(object obj)
		{
            BossMechanaryPullSwitch _ParisObject = (BossMechanaryPullSwitch)obj;
            List<String> dependencies = base.GetDendencies(obj);

			
			dependencies.Add("ParisSerializer.BossMechanaryPullSwitchReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossMechanaryPullSwitchSerializer.cs");
			
			// Null and empty names both add nothing. A name "B" adds "Data\\B", with the prefix
			// joined directly.
			if(_ParisObject.BarrierAnimationSet != null && _ParisObject.BarrierAnimationSet.Length > 0)
				dependencies.Add("Data\\" + _ParisObject.BarrierAnimationSet);
			
			return dependencies;
		}
		
	}//End base
}//End Namespace
