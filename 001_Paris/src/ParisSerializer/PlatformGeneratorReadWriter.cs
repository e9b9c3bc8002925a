/*
 * Converts a PlatformGenerator to and from a binary stream and lists the types and data files a
 * build needs to load it. After the Actor2dReadWriter data, Read and Write walk the same fields in
 * the same order. Which fields they walk depends on ParisObject.SerializingInstances. When it is
 * true there are 27: twenty floats, four ints, two strings and a bool. When it is false there are
 * 23, without ActivationColor, Direction, InitialDelay and SpawnRange. A stream written under one
 * value of that flag can therefore be read only under the same value. GetDendencies also adds the
 * enum types used and the two referenced data paths when they are set.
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
    /// Its data sits on top of Actor2dReadWriter's, and every method calls the base first so the
    /// parent's fields lead the stream.
    /// </summary>
    public class PlatformGeneratorReadWriter : Actor2dReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.PlatformGenerator"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Existing objects are filled in place; only a null obj causes a fresh
            // PlatformGenerator to be built.
            if (obj == null)
            {
                obj = new PlatformGenerator();
            }

            base.Read(reader, ref obj);

            PlatformGenerator casted = (PlatformGenerator)obj;

            if (ParisObject.SerializingInstances)
            {
                // Enums are stored as their int value and cast back with no range check, so any
                // int in the stream is accepted as an ActivationColors value.
                casted.ActivationColor = (Platform.ActivationColors)reader.ReadInt32();
                // Strings come back length-prefixed, as BinaryWriter stored them; a null value was
                // written as "", so it reads back as an empty string, not null.
                casted.BeamAnimationSet = reader.ReadString();
                casted.BeamMidSpacing = reader.ReadSingle();
                casted.BeamOffsetConnectedLeftRightA = reader.ReadSingle();
                casted.BeamOffsetConnectedLeftRightB = reader.ReadSingle();
                casted.BeamOffsetConnectedUpDownA = reader.ReadSingle();
                casted.BeamOffsetConnectedUpDownB = reader.ReadSingle();
                casted.BeamOffsetFromStartLeftRightA = reader.ReadSingle();
                casted.BeamOffsetFromStartLeftRightB = reader.ReadSingle();
                casted.BeamOffsetFromStartUpDownA = reader.ReadSingle();
                casted.BeamOffsetFromStartUpDownB = reader.ReadSingle();
                casted.BeamOffsetToEndLeftRightA = reader.ReadSingle();
                casted.BeamOffsetToEndLeftRightB = reader.ReadSingle();
                casted.BeamOffsetToEndUpDownA = reader.ReadSingle();
                casted.BeamOffsetToEndUpDownB = reader.ReadSingle();
                // Direction is read here, between the beam offsets and DownPostSpacing, and must
                // stay at this spot to match Write.
                casted.Direction = (PathDirections)reader.ReadInt32();
                casted.DownPostSpacing = reader.ReadSingle();
                casted.InitialDelay = reader.ReadSingle();
                casted.LeftPostSpacing = reader.ReadSingle();
                casted.PlatformTemplatePath = reader.ReadString();
                casted.RightPostSpacing = reader.ReadSingle();
                casted.ShouldDrawPosts = reader.ReadBoolean();
                casted.SpawnerSize = (PlatformGenerator.SpawnerSizes)reader.ReadInt32();
                casted.SpawnInterval = reader.ReadSingle();
                casted.SpawnOffset = reader.ReadSingle();
                // SpawnRange is an int, not a float, so it takes 4 bytes read with ReadInt32 just
                // before the last float, UpPostSpacing.
                casted.SpawnRange = reader.ReadInt32();
                casted.UpPostSpacing = reader.ReadSingle();
            }

            else
            {
                // In this branch the block starts straight at BeamAnimationSet, because
                // ActivationColor, Direction, InitialDelay and SpawnRange are neither read nor
                // written without the flag; this method does not set them.
                casted.BeamAnimationSet = reader.ReadString();
                casted.BeamMidSpacing = reader.ReadSingle();
                casted.BeamOffsetConnectedLeftRightA = reader.ReadSingle();
                casted.BeamOffsetConnectedLeftRightB = reader.ReadSingle();
                casted.BeamOffsetConnectedUpDownA = reader.ReadSingle();
                casted.BeamOffsetConnectedUpDownB = reader.ReadSingle();
                casted.BeamOffsetFromStartLeftRightA = reader.ReadSingle();
                casted.BeamOffsetFromStartLeftRightB = reader.ReadSingle();
                casted.BeamOffsetFromStartUpDownA = reader.ReadSingle();
                casted.BeamOffsetFromStartUpDownB = reader.ReadSingle();
                casted.BeamOffsetToEndLeftRightA = reader.ReadSingle();
                casted.BeamOffsetToEndLeftRightB = reader.ReadSingle();
                casted.BeamOffsetToEndUpDownA = reader.ReadSingle();
                casted.BeamOffsetToEndUpDownB = reader.ReadSingle();
                casted.DownPostSpacing = reader.ReadSingle();
                casted.LeftPostSpacing = reader.ReadSingle();
                casted.PlatformTemplatePath = reader.ReadString();
                casted.RightPostSpacing = reader.ReadSingle();
                casted.ShouldDrawPosts = reader.ReadBoolean();
                // SpawnerSize is stored as an int in both branches, so its place and size do not
                // depend on the flag.
                casted.SpawnerSize = (PlatformGenerator.SpawnerSizes)reader.ReadInt32();
                casted.SpawnInterval = reader.ReadSingle();
                casted.SpawnOffset = reader.ReadSingle();
                casted.UpPostSpacing = reader.ReadSingle();
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            PlatformGenerator casted = (PlatformGenerator)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write((int)casted.ActivationColor);
                // BinaryWriter.Write throws on a null string, so a null value is written as ""
                // instead; this keeps the stream readable but turns null into empty on load.
                writer.Write(casted.BeamAnimationSet == null ? "" : casted.BeamAnimationSet);
                writer.Write(casted.BeamMidSpacing);
                writer.Write(casted.BeamOffsetConnectedLeftRightA);
                writer.Write(casted.BeamOffsetConnectedLeftRightB);
                writer.Write(casted.BeamOffsetConnectedUpDownA);
                writer.Write(casted.BeamOffsetConnectedUpDownB);
                writer.Write(casted.BeamOffsetFromStartLeftRightA);
                writer.Write(casted.BeamOffsetFromStartLeftRightB);
                writer.Write(casted.BeamOffsetFromStartUpDownA);
                writer.Write(casted.BeamOffsetFromStartUpDownB);
                writer.Write(casted.BeamOffsetToEndLeftRightA);
                writer.Write(casted.BeamOffsetToEndLeftRightB);
                writer.Write(casted.BeamOffsetToEndUpDownA);
                writer.Write(casted.BeamOffsetToEndUpDownB);
                // Direction is cast to int to match the ReadInt32 and the cast back in Read.
                writer.Write((int)casted.Direction);
                writer.Write(casted.DownPostSpacing);
                writer.Write(casted.InitialDelay);
                writer.Write(casted.LeftPostSpacing);
                writer.Write(casted.PlatformTemplatePath == null ? "" : casted.PlatformTemplatePath);
                writer.Write(casted.RightPostSpacing);
                writer.Write(casted.ShouldDrawPosts);
                writer.Write((int)casted.SpawnerSize);
                writer.Write(casted.SpawnInterval);
                writer.Write(casted.SpawnOffset);
                writer.Write(casted.SpawnRange);
                writer.Write(casted.UpPostSpacing);
            }

            else
            {
                // This branch writes the same 23 fields, in the same order, that the false branch
                // of Read takes back.
                writer.Write(casted.BeamAnimationSet == null ? "" : casted.BeamAnimationSet);
                writer.Write(casted.BeamMidSpacing);
                writer.Write(casted.BeamOffsetConnectedLeftRightA);
                writer.Write(casted.BeamOffsetConnectedLeftRightB);
                writer.Write(casted.BeamOffsetConnectedUpDownA);
                writer.Write(casted.BeamOffsetConnectedUpDownB);
                writer.Write(casted.BeamOffsetFromStartLeftRightA);
                writer.Write(casted.BeamOffsetFromStartLeftRightB);
                writer.Write(casted.BeamOffsetFromStartUpDownA);
                writer.Write(casted.BeamOffsetFromStartUpDownB);
                writer.Write(casted.BeamOffsetToEndLeftRightA);
                writer.Write(casted.BeamOffsetToEndLeftRightB);
                writer.Write(casted.BeamOffsetToEndUpDownA);
                writer.Write(casted.BeamOffsetToEndUpDownB);
                writer.Write(casted.DownPostSpacing);
                writer.Write(casted.LeftPostSpacing);
                writer.Write(casted.PlatformTemplatePath == null ? "" : casted.PlatformTemplatePath);
                writer.Write(casted.RightPostSpacing);
                writer.Write(casted.ShouldDrawPosts);
                writer.Write((int)casted.SpawnerSize);
                writer.Write(casted.SpawnInterval);
                writer.Write(casted.SpawnOffset);
                writer.Write(casted.UpPostSpacing);
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            PlatformGenerator casted = (PlatformGenerator)obj;
            List<string> toReturn;

            toReturn = base.GetDendencies(obj);

            toReturn.Add("ParisSerializer.PlatformGeneratorReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\PlatformGeneratorSerializer.cs");

            // The nested enum's full name uses '+', the form .NET gives a nested type's name, and
            // it is added whatever the value of SerializingInstances.
            toReturn.Add("Paris.Game.Actor.Objects.PlatformGenerator+SpawnerSizes");
            // A data path is added only when it is set and non-empty; e.g. a BeamAnimationSet of
            // "X" adds Data\X, while null or "" adds nothing.
            if ((casted.BeamAnimationSet != null) && (casted.BeamAnimationSet.Length > 0))
            {
                toReturn.Add("Data\\" + casted.BeamAnimationSet);
            }

            if ((casted.PlatformTemplatePath != null) && (casted.PlatformTemplatePath.Length > 0))
            {
                toReturn.Add("Data\\" + casted.PlatformTemplatePath);
            }

            // These enum types are listed whatever the flag, though Direction and ActivationColor
            // are written to the stream only when SerializingInstances is true.
            toReturn.Add("Paris.PathDirections");
            toReturn.Add("Paris.Game.Actor.Objects.Platform+ActivationColors");
            return toReturn;
        }
    }
}
