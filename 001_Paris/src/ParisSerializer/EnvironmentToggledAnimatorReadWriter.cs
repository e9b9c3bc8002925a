/*
 * Serializes an EnvironmentToggledAnimator on top of the animated-object base read-writer, adding
 * only its environment type and only when ParisObject.SerializingInstances is set; otherwise the
 * record holds nothing past the base fields. The type's name and the EnvironmentTypes enum are
 * reported as dependencies.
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
    public class EnvironmentToggledAnimatorReadWriter : ParisSerializer.AnimatedGameObjectReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Deco.EnvironmentToggledAnimator";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new EnvironmentToggledAnimator();
            }
            base.Read(reader, ref obj);

            EnvironmentToggledAnimator obj1 = (EnvironmentToggledAnimator)obj;

            if (ParisObject.SerializingInstances)
            {
                // The enum travels as a 4-byte Int32; the cast back accepts any integer, including
                // values with no named member.
                obj1.EnvironmentType = (Paris.Engine.Scene.EnvironmentTypes)reader.ReadInt32();
            }
        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            EnvironmentToggledAnimator obj1 = (EnvironmentToggledAnimator)obj;

            if (ParisObject.SerializingInstances)
            {
                // Mirror of the read in Read; with the flag clear neither side touches the field,
                // so both must run under the same flag.
                writer.Write((Int32)obj1.EnvironmentType);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            EnvironmentToggledAnimator obj1 = (EnvironmentToggledAnimator)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.EnvironmentToggledAnimatorReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Deco\\EnvironmentToggledAnimatorSerializer.cs");
            // Listed because the stored field is of this enum type.
            deps.Add("Paris.Engine.Scene.EnvironmentTypes");
            return deps;
        }
        #endregion
    }
}
