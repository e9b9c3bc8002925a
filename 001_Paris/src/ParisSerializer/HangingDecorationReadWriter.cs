/*
 * Serializes a HangingDecoration's beam spacings, beam offsets and decoration type after the base
 * Actor2d fields, with extra height and preview fields only when ParisObject.SerializingInstances
 * is set. The instance layout is 14 floats and 3 Int32 values, 68 bytes; the other is 12 floats
 * and one Int32, 52 bytes, and is a prefix of the first. Read and Write must use the same flag and
 * keep the same order, since nothing in the bytes tells the layouts apart.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Game.Actor.Deco;
using Paris.Game;
using Paris.Game.Data;
using System.IO;

namespace ParisSerializer
{
    public class HangingDecorationReadWriter : ParisSerializer.Actor2dReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Deco.HangingDecoration";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new HangingDecoration();
            }
            // The base reads the Actor2d fields into the HangingDecoration created above; those
            // bytes come first.
            base.Read(reader, ref obj);

            HangingDecoration obj1 = (HangingDecoration)obj;

            if (ParisObject.SerializingInstances)
            {
                obj1.BeamEndSpacingAbove = reader.ReadSingle();
                obj1.BeamEndSpacingBelow = reader.ReadSingle();
                obj1.BeamMidSpacingAbove = reader.ReadSingle();
                obj1.BeamMidSpacingBelow = reader.ReadSingle();
                // A Vector3 is stored as three floats, X then Y then Z, 12 bytes; the locals are
                // assembled into the offset once all three are read.
                float _oftX = reader.ReadSingle();
                float _oftY = reader.ReadSingle();
                float _oftZ = reader.ReadSingle();

                obj1.BeamOffsetAbove = new Vector3(_oftX, _oftY, _oftZ);
                // BeamOffsetBelow is read the same way into a second set of locals, kept apart
                // from the first vector's locals in this scope.
                float _oftX2 = reader.ReadSingle();
                float _oftY2 = reader.ReadSingle();
                float _oftZ2 = reader.ReadSingle();

                obj1.BeamOffsetBelow = new Vector3(_oftX2, _oftY2, _oftZ2);
                obj1.BeamStartSpacingAbove = reader.ReadSingle();
                obj1.BeamStartSpacingBelow = reader.ReadSingle();
                // Decoration type as a 4-byte Int32; this is the last value both layouts share.
                obj1.DecorationType = (HangingDecoration.HangingDecorationTypes)reader.ReadInt32();
                // From here on only the instance layout: two floats, then bounty and mission as
                // Int32 values, 16 more bytes.
                obj1.HeightAbove = reader.ReadSingle();
                obj1.HeightBelow = reader.ReadSingle();
                obj1.PreviewBounty = (BountyTypes)reader.ReadInt32();
                obj1.PreviewMission = (MissionTypes)reader.ReadInt32();
            }
            else
            {
                obj1.BeamEndSpacingAbove = reader.ReadSingle();
                obj1.BeamEndSpacingBelow = reader.ReadSingle();
                obj1.BeamMidSpacingAbove = reader.ReadSingle();
                obj1.BeamMidSpacingBelow = reader.ReadSingle();
                float _oftX = reader.ReadSingle();
                float _oftY = reader.ReadSingle();
                float _oftZ = reader.ReadSingle();

                obj1.BeamOffsetAbove = new Vector3(_oftX, _oftY, _oftZ);
                float _oftX2 = reader.ReadSingle();
                float _oftY2 = reader.ReadSingle();
                float _oftZ2 = reader.ReadSingle();

                obj1.BeamOffsetBelow = new Vector3(_oftX2, _oftY2, _oftZ2);
                obj1.BeamStartSpacingAbove = reader.ReadSingle();
                obj1.BeamStartSpacingBelow = reader.ReadSingle();
                obj1.DecorationType = (HangingDecoration.HangingDecorationTypes)reader.ReadInt32();
            }

        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            HangingDecoration obj1 = (HangingDecoration)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(obj1.BeamEndSpacingAbove);
                writer.Write(obj1.BeamEndSpacingBelow);
                writer.Write(obj1.BeamMidSpacingAbove);
                writer.Write(obj1.BeamMidSpacingBelow);
                // Vector components go out one float at a time in X, Y, Z order to match the three
                // reads in Read.
                writer.Write(obj1.BeamOffsetAbove.X);
                writer.Write(obj1.BeamOffsetAbove.Y);
                writer.Write(obj1.BeamOffsetAbove.Z);
                writer.Write(obj1.BeamOffsetBelow.X);
                writer.Write(obj1.BeamOffsetBelow.Y);
                writer.Write(obj1.BeamOffsetBelow.Z);
                writer.Write(obj1.BeamStartSpacingAbove);
                writer.Write(obj1.BeamStartSpacingBelow);
                // Enum cast to Int32 so it takes the 4 bytes ReadInt32 expects.
                writer.Write((Int32)obj1.DecorationType);
                // Heights follow the decoration type here, so Read must read them after the type's
                // ReadInt32, not with the other floats.
                writer.Write(obj1.HeightAbove);
                writer.Write(obj1.HeightBelow);
                writer.Write((Int32)obj1.PreviewBounty);
                writer.Write((Int32)obj1.PreviewMission);
            }
            else
            {
                writer.Write(obj1.BeamEndSpacingAbove);
                writer.Write(obj1.BeamEndSpacingBelow);
                writer.Write(obj1.BeamMidSpacingAbove);
                writer.Write(obj1.BeamMidSpacingBelow);
                writer.Write(obj1.BeamOffsetAbove.X);
                writer.Write(obj1.BeamOffsetAbove.Y);
                writer.Write(obj1.BeamOffsetAbove.Z);
                writer.Write(obj1.BeamOffsetBelow.X);
                writer.Write(obj1.BeamOffsetBelow.Y);
                writer.Write(obj1.BeamOffsetBelow.Z);
                writer.Write(obj1.BeamStartSpacingAbove);
                writer.Write(obj1.BeamStartSpacingBelow);
                writer.Write((Int32)obj1.DecorationType);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            HangingDecoration obj1 = (HangingDecoration)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.HangingDecorationReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Deco\\HangingDecorationSerializer.cs");
            // The plus sign is the .NET full-name form for the enum nested in HangingDecoration.
            deps.Add("Paris.Game.Actor.Deco.HangingDecoration+HangingDecorationTypes");
            deps.Add("Paris.Game.Data.BountyTypes");
            deps.Add("Paris.Game.Data.MissionTypes");
            return deps;
        }
        #endregion
    }
}
