/*
 * Converts Platform objects to and from a binary stream and lists the names and asset paths they
 * depend on. Read and Write each call Actor2dReadWriter first and then handle Platform's own
 * fields in one fixed order, so the two methods must list the same fields in the same sequence for
 * a stream to round-trip. The static ParisObject.SerializingInstances flag chooses between two
 * layouts. The full layout adds activation, movement-zone, orbit, direction and spike settings,
 * and the shorter one leaves them out. The flag must hold the same value when a stream is written
 * and when it is read back.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    /// <summary>
    /// Serializer for the Platform type.
    /// </summary>
    public class PlatformReadWriter : Actor2dReadWriter
    {
        /// <summary>
        /// Default Platform constructor.
        /// </summary>
        public PlatformReadWriter()
            : base() { }

        /// <summary>
        /// Returns the full name of the class this serializer handles, as a string rather than a
        /// Type.
        /// </summary>
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.Platform"; }

        /// <summary>
        /// Fills obj from the stream, and creates a new Platform when obj is null, handing it back
        /// through the ref parameter. Subclasses such as RockWagonReadWriter create their own type
        /// before calling this method, so for them this null check is skipped and the cast below
        /// still succeeds.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Platform();
            }

            // The base fields come before Platform's in the stream, so this call must run before
            // any read below.
            base.Read(reader, ref obj);

            Platform platform = (Platform)obj;

            // This is the instance layout. Each field is read at the position where Write puts it,
            // so inserting or reordering one field shifts every later value.
            if (ParisObject.SerializingInstances == true)
            {
                // Enums are stored as Int32 values, and the cast accepts any integer, including
                // one that is not a named member.
                platform.ActivationColor = (Platform.ActivationColors)reader.ReadInt32();
                // ReadString expects the length-prefixed form that BinaryWriter.Write(string)
                // produces. A null name was written as "", so it comes back as an empty string
                // rather than null.
                platform.BeamAnimationSet = reader.ReadString();
                platform.BeamEndSpacingAbove = reader.ReadSingle();
                platform.BeamEndSpacingBelow = reader.ReadSingle();
                platform.BeamMidSpacing = reader.ReadSingle();
                platform.BeamOffsetAbove = reader.ReadSingle();
                platform.BeamOffsetBelow = reader.ReadSingle();
                platform.BeamStartSpacingAbove = reader.ReadSingle();
                platform.BeamStartSpacingBelow = reader.ReadSingle();
                platform.BeamVisual = (Platform.BeamVisuals)reader.ReadInt32();
                platform.ChainEndOffset = reader.ReadSingle();
                platform.ContactDamage = reader.ReadSingle();
                platform.FallingWeight = reader.ReadInt32();
                platform.FallPattern = (Platform.FallPatterns)reader.ReadInt32();
                platform.JumpThrough = reader.ReadBoolean();
                platform.MovePattern = (Platform.MovingPatterns)reader.ReadInt32();
                platform.MoveSpeed = reader.ReadSingle();
                // The four integers are X, Y, Width and Height, in the order Write emits them and
                // in the order the Rectangle constructor takes them. For example, 10, 20, 64, 32
                // becomes a 64-by-32 zone with its corner at (10, 20).
                int tempValue1 = reader.ReadInt32();
                int tempValue2 = reader.ReadInt32();
                int tempValue3 = reader.ReadInt32();
                int tempValue4 = reader.ReadInt32();
                platform.MovingZone = new Rectangle(tempValue1, tempValue2, tempValue3, tempValue4);
                platform.OrbitAngleStart = reader.ReadSingle();
                platform.OrbitHideChains = reader.ReadBoolean();
                platform.OrbitHideOrigin = reader.ReadBoolean();
                platform.PauseDuration = reader.ReadSingle();
                platform.PlatformType = (Platform.PlatformTypes)reader.ReadInt32();
                platform.ReverseDirection = reader.ReadBoolean();
                platform.SpawnerAnimationSet = reader.ReadString();
                platform.SpikeBottom = reader.ReadBoolean();
                platform.SpikeLeft = reader.ReadBoolean();
                platform.SpikeRight = reader.ReadBoolean();
                platform.SpikeTop = reader.ReadBoolean();
                platform.Visual = (Platform.PlatformVisuals)reader.ReadInt32();
            }
            else
            {
                // This shorter layout keeps the instance branch's relative order but drops
                // ActivationColor, BeamVisual, MovePattern, MovingZone, the orbit settings,
                // ReverseDirection and the four spike flags. Those properties keep whatever value
                // the object already had.
                platform.BeamAnimationSet = reader.ReadString();
                platform.BeamEndSpacingAbove = reader.ReadSingle();
                platform.BeamEndSpacingBelow = reader.ReadSingle();
                platform.BeamMidSpacing = reader.ReadSingle();
                platform.BeamOffsetAbove = reader.ReadSingle();
                platform.BeamOffsetBelow = reader.ReadSingle();
                platform.BeamStartSpacingAbove = reader.ReadSingle();
                platform.BeamStartSpacingBelow = reader.ReadSingle();
                platform.ChainEndOffset = reader.ReadSingle();
                platform.ContactDamage = reader.ReadSingle();
                platform.FallingWeight = reader.ReadInt32();
                platform.FallPattern = (Platform.FallPatterns)reader.ReadInt32();
                platform.JumpThrough = reader.ReadBoolean();
                platform.MoveSpeed = reader.ReadSingle();
                platform.PauseDuration = reader.ReadSingle();
                platform.PlatformType = (Platform.PlatformTypes)reader.ReadInt32();
                platform.SpawnerAnimationSet = reader.ReadString();
                platform.Visual = (Platform.PlatformVisuals)reader.ReadInt32();
            }
        }

        /// <summary>
        /// Mirrors Read: the base fields go first, then the Platform fields in exactly the order
        /// Read consumes them, under the same SerializingInstances branch.
        /// </summary>
        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            Platform platform = (Platform)obj;

            if (ParisObject.SerializingInstances == true)
            {
                writer.Write((int)platform.ActivationColor);
                // BinaryWriter.Write(string) throws on null, so a missing name is written as an
                // empty string instead.
                writer.Write(platform.BeamAnimationSet == null ? "" : platform.BeamAnimationSet);
                writer.Write(platform.BeamEndSpacingAbove);
                writer.Write(platform.BeamEndSpacingBelow);
                writer.Write(platform.BeamMidSpacing);
                writer.Write(platform.BeamOffsetAbove);
                writer.Write(platform.BeamOffsetBelow);
                writer.Write(platform.BeamStartSpacingAbove);
                writer.Write(platform.BeamStartSpacingBelow);
                writer.Write((int)platform.BeamVisual);
                writer.Write(platform.ChainEndOffset);
                writer.Write(platform.ContactDamage);
                writer.Write(platform.FallingWeight);
                writer.Write((int)platform.FallPattern);
                writer.Write(platform.JumpThrough);
                writer.Write((int)platform.MovePattern);
                writer.Write(platform.MoveSpeed);
                // The zone is stored as four separate Int32 values, 16 bytes, in the order Read
                // rebuilds it.
                writer.Write(platform.MovingZone.X);
                writer.Write(platform.MovingZone.Y);
                writer.Write(platform.MovingZone.Width);
                writer.Write(platform.MovingZone.Height);
                writer.Write(platform.OrbitAngleStart);
                writer.Write(platform.OrbitHideChains);
                writer.Write(platform.OrbitHideOrigin);
                writer.Write(platform.PauseDuration);
                writer.Write((int)platform.PlatformType);
                writer.Write(platform.ReverseDirection);
                writer.Write(platform.SpawnerAnimationSet == null ? "" : platform.SpawnerAnimationSet);
                writer.Write(platform.SpikeBottom);
                writer.Write(platform.SpikeLeft);
                writer.Write(platform.SpikeRight);
                writer.Write(platform.SpikeTop);
                writer.Write((int)platform.Visual);
            }
            else
            {
                // This is the non-instance layout, and it must stay in step with the else branch
                // of Read.
                writer.Write(platform.BeamAnimationSet == null ? "" : platform.BeamAnimationSet);
                writer.Write(platform.BeamEndSpacingAbove);
                writer.Write(platform.BeamEndSpacingBelow);
                writer.Write(platform.BeamMidSpacing);
                writer.Write(platform.BeamOffsetAbove);
                writer.Write(platform.BeamOffsetBelow);
                writer.Write(platform.BeamStartSpacingAbove);
                writer.Write(platform.BeamStartSpacingBelow);
                writer.Write(platform.ChainEndOffset);
                writer.Write(platform.ContactDamage);
                writer.Write(platform.FallingWeight);
                writer.Write((int)platform.FallPattern);
                writer.Write(platform.JumpThrough);
                writer.Write(platform.MoveSpeed);
                writer.Write(platform.PauseDuration);
                writer.Write((int)platform.PlatformType);
                writer.Write(platform.SpawnerAnimationSet == null ? "" : platform.SpawnerAnimationSet);
                writer.Write((int)platform.Visual);
            }
        }


        /// <summary>
        /// Extends the base list with this serializer's own entries. The cast is needed only to
        /// look at the two animation-set names.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            Platform platform = (Platform)obj;

            List<string> result = base.GetDendencies(obj);

            // Adds this serializer's class name and a source path as fixed strings.
            result.Add("ParisSerializer.PlatformReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\PlatformSerializer.cs");
            // An animation set is added as a path under Data\ only when its name is non-null and
            // non-empty. For example, "Beam01" yields Data\Beam01, while "" adds nothing.
            if (platform.BeamAnimationSet != null && platform.BeamAnimationSet.Length > 0) { result.Add(@"Data\" + platform.BeamAnimationSet); }
            // Nested enum types are named in the CLR form Outer+Inner.
            result.Add("Paris.Game.Actor.Objects.Platform+FallPatterns");
            result.Add("Paris.Game.Actor.Objects.Platform+PlatformTypes");
            result.Add("Paris.Game.Actor.Objects.Platform+PlatformVisuals");
            result.Add("Paris.Game.Actor.Objects.Platform+BeamVisuals");
            result.Add("Paris.Game.Actor.Objects.Platform+MovingPatterns");
            result.Add("Paris.Game.Actor.Objects.Platform+ActivationColors");
            if (platform.SpawnerAnimationSet != null && platform.SpawnerAnimationSet.Length > 0) { result.Add(@"Data\" + platform.SpawnerAnimationSet); }

            // Returns the same list object the base call produced, with these entries appended.
            return result;
        }
    }
}
