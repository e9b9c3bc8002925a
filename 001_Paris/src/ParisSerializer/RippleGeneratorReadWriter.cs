/*
 * Converts Paris.Game.Actor.RippleGenerator to and from a binary stream, building on
 * GameObject2dReadWriter rather than an enemy reader-writer. After the base fields come seven
 * floats, the three components of SplashSpawnOffset and the int WaveSpacing. The int Width follows
 * only when ParisObject.SerializingInstances is set. Read rebuilds the Vector3 from three
 * separately read floats, while Write splits it into X, Y and Z in the same order.
 */
#region Using Statements

using System.Collections.Generic;

using System.IO;
using System.Linq.Expressions;

using Microsoft.Xna.Framework;

using Paris;
#endregion

namespace ParisSerializer
{
    public class RippleGeneratorReadWriter : GameObject2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.RippleGenerator";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new Paris.Game.Actor.RippleGenerator();

            // Base object fields come first in the stream, matching the base.Write call at the
            // start of Write.
            base.Read(reader, ref obj);

            Paris.Game.Actor.RippleGenerator objTyped = (Paris.Game.Actor.RippleGenerator)obj;

            // Temporaries for SplashSpawnOffset. The three floats are read into them in X, Y, Z
            // order and then combined into one Vector3, mirroring the order Write uses.
            float splashSpawnOffsetX    , splashSpawnOffsetY, splashSpawnOffsetZ;
            // With the flag set there are seven floats, three offset floats, WaveSpacing and
            // Width: twelve 4-byte values, or 48 bytes.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                objTyped.AdjacentWaveTolerance = reader.ReadSingle();
                objTyped.Damping = reader.ReadSingle();
                objTyped.LargeSplashCooldown = reader.ReadSingle();
                objTyped.LargeSplashHeightRequirement = reader.ReadSingle();
                objTyped.SmallSplashCooldown = reader.ReadSingle();
                objTyped.SmallSplashHeightRequirement = reader.ReadSingle();
                objTyped.SplashInitialIntensity = reader.ReadSingle();

                splashSpawnOffsetX    = reader.ReadSingle();
                splashSpawnOffsetY    = reader.ReadSingle();
                splashSpawnOffsetZ    = reader.ReadSingle();
                objTyped.SplashSpawnOffset = new Vector3(splashSpawnOffsetX, splashSpawnOffsetY, splashSpawnOffsetZ);
                objTyped.WaveSpacing = reader.ReadInt32();
                objTyped.Width = reader.ReadInt32();
            }
            else
            {
                // Without the flag, Width is neither read nor written, which gives 44 bytes. The
                // object's existing Width is left as it was.
                objTyped.AdjacentWaveTolerance = reader.ReadSingle();
                objTyped.Damping = reader.ReadSingle();
                objTyped.LargeSplashCooldown = reader.ReadSingle();
                objTyped.LargeSplashHeightRequirement = reader.ReadSingle();
                objTyped.SmallSplashCooldown = reader.ReadSingle();
                objTyped.SmallSplashHeightRequirement = reader.ReadSingle();
                objTyped.SplashInitialIntensity = reader.ReadSingle();

                splashSpawnOffsetX    = reader.ReadSingle();
                splashSpawnOffsetY    = reader.ReadSingle();
                splashSpawnOffsetZ    = reader.ReadSingle();
                objTyped.SplashSpawnOffset = new Vector3(splashSpawnOffsetX, splashSpawnOffsetY, splashSpawnOffsetZ);
                objTyped.WaveSpacing = reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Paris.Game.Actor.RippleGenerator objTyped = (Paris.Game.Actor.RippleGenerator)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(objTyped.AdjacentWaveTolerance);
                writer.Write(objTyped.Damping);
                writer.Write(objTyped.LargeSplashCooldown);
                writer.Write(objTyped.LargeSplashHeightRequirement);
                writer.Write(objTyped.SmallSplashCooldown);
                writer.Write(objTyped.SmallSplashHeightRequirement);
                writer.Write(objTyped.SplashInitialIntensity);
                // The Vector3 is written component by component, so Read must take three floats in
                // the same X, Y, Z order.
                writer.Write(objTyped.SplashSpawnOffset.X);
                writer.Write(objTyped.SplashSpawnOffset.Y);
                writer.Write(objTyped.SplashSpawnOffset.Z);
                writer.Write(objTyped.WaveSpacing);
                // Width is the only field whose presence depends on the flag. Moving it into or
                // out of a branch must be done in Read and Write together.
                writer.Write(objTyped.Width);
            }
            else
            {
                writer.Write(objTyped.AdjacentWaveTolerance);
                writer.Write(objTyped.Damping);
                writer.Write(objTyped.LargeSplashCooldown);
                writer.Write(objTyped.LargeSplashHeightRequirement);
                writer.Write(objTyped.SmallSplashCooldown);
                writer.Write(objTyped.SmallSplashHeightRequirement);
                writer.Write(objTyped.SplashInitialIntensity);
                writer.Write(objTyped.SplashSpawnOffset.X);
                writer.Write(objTyped.SplashSpawnOffset.Y);
                writer.Write(objTyped.SplashSpawnOffset.Z);
                writer.Write(objTyped.WaveSpacing);
            }
        }

        /// <summary>
        /// Returns the base list plus this reader-writer's name and serializer source path. No enum
        /// is stored here, so only these two entries are added.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.RippleGenerator objTyped = (Paris.Game.Actor.RippleGenerator)obj;

            List<string> ret = base.GetDendencies(obj);
            ret.Add("ParisSerializer.RippleGeneratorReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\RippleGeneratorSerializer.cs");
            return ret;
        }
   }
}
