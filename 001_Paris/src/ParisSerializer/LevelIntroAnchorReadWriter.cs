/*
 * Moves a LevelIntroAnchor between a binary stream and memory after the Actor2dReadWriter data,
 * and lists the build dependencies it brings. Its own data is ten 4-byte floats, 40 bytes: three
 * beam spacings, two Vector3 offsets stored as X, Y and Z each, and a slide offset. Both branches
 * of the ParisObject.SerializingInstances test handle the same ten floats in the same order, so
 * the layout is the same either way. Read must mirror Write exactly, since the stream carries no
 * field names.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Paris;
using Paris.Engine;
using System.IO;
using Paris.Game.Actor.Objects;
using BinaryReader = System.IO.BinaryReader;
using BinaryWriter = System.IO.BinaryWriter;
using Paris.Game;
using Paris.Game.Actor.Objects;

namespace ParisSerializer
{
    /// <summary>
    /// Inherits the base read, write and dependency steps and runs them before its own, so the
    /// parent's fields come first in the stream.
    /// </summary>
    public class LevelIntroAnchorReadWriter : Actor2dReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.LevelIntroAnchor"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // A null obj means a new LevelIntroAnchor is built from the stream; a non-null one is
            // filled in place and must already be a LevelIntroAnchor, or the cast after the base
            // read throws.
            if (obj == null)
            {
                obj = new LevelIntroAnchor();
            }

            base.Read(reader, ref obj);

            LevelIntroAnchor casted = (LevelIntroAnchor)obj;

            if (ParisObject.SerializingInstances)
            {
                casted.BeamEndSpacingAbove = reader.ReadSingle();
                casted.BeamMidSpacingAbove = reader.ReadSingle();
                casted.BeamStartSpacingAbove = reader.ReadSingle();
                float _X = reader.ReadSingle();
                float _Y = reader.ReadSingle();
                float _Z = reader.ReadSingle();
                // Vector3 is a struct, so the three floats are read into locals and the whole
                // offset is assigned at once; e.g. stored values 1, 2 and 0 become (1, 2, 0).
                casted.IntroDismountAnchorOffset = new Vector3(_X, _Y, _Z);
                float _X2 = reader.ReadSingle();
                float _Y2 = reader.ReadSingle();
                float _Z2 = reader.ReadSingle();
                casted.OutroRideAnchorOffset = new Vector3(_X2, _Y2, _Z2);
                casted.PlayerSlideOffset = reader.ReadSingle();
            }

            else
            {
                casted.BeamEndSpacingAbove = reader.ReadSingle();
                casted.BeamMidSpacingAbove = reader.ReadSingle();
                casted.BeamStartSpacingAbove = reader.ReadSingle();
                float _X3 = reader.ReadSingle();
                float _Y3 = reader.ReadSingle();
                float _Z3 = reader.ReadSingle();
                casted.IntroDismountAnchorOffset = new Vector3(_X3, _Y3, _Z3);
                float _X4 = reader.ReadSingle();
                float _Y4 = reader.ReadSingle();
                float _Z4 = reader.ReadSingle();
                casted.OutroRideAnchorOffset = new Vector3(_X4, _Y4, _Z4);
                casted.PlayerSlideOffset = reader.ReadSingle();
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            LevelIntroAnchor casted = (LevelIntroAnchor)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(casted.BeamEndSpacingAbove);
                writer.Write(casted.BeamMidSpacingAbove);
                writer.Write(casted.BeamStartSpacingAbove);
                // Each vector is written as its X, Y and Z parts, the order in which Read takes
                // them back.
                writer.Write(casted.IntroDismountAnchorOffset.X);
                writer.Write(casted.IntroDismountAnchorOffset.Y);
                writer.Write(casted.IntroDismountAnchorOffset.Z);
                writer.Write(casted.OutroRideAnchorOffset.X);
                writer.Write(casted.OutroRideAnchorOffset.Y);
                writer.Write(casted.OutroRideAnchorOffset.Z);
                writer.Write(casted.PlayerSlideOffset);
            }

            else
            {
                writer.Write(casted.BeamEndSpacingAbove);
                writer.Write(casted.BeamMidSpacingAbove);
                writer.Write(casted.BeamStartSpacingAbove);
                writer.Write(casted.IntroDismountAnchorOffset.X);
                writer.Write(casted.IntroDismountAnchorOffset.Y);
                writer.Write(casted.IntroDismountAnchorOffset.Z);
                writer.Write(casted.OutroRideAnchorOffset.X);
                writer.Write(casted.OutroRideAnchorOffset.Y);
                writer.Write(casted.OutroRideAnchorOffset.Z);
                writer.Write(casted.PlayerSlideOffset);
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            LevelIntroAnchor casted = (LevelIntroAnchor)obj;
            List<string> toReturn;

            // Entries from the base are kept, and this reader's name and source path are added
            // after them.
            toReturn = base.GetDendencies(obj);

            toReturn.Add("ParisSerializer.LevelIntroAnchorReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\LevelIntroAnchorSerializer.cs");

            return toReturn;
        }
    }
}
