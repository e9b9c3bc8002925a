using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Paris.Game.Actor;
using Paris.Engine;
using ParisSerializer;
using Paris;

namespace ParisSerializer
{
    /// <summary>
    /// Hopper adds no fields of its own, so its stream data is exactly what EnemyReadWriter writes.
    /// </summary>
    public class HopperReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Hopper";
        }

        /// <summary>
        /// Creates a Hopper when obj is null; all reading is left to the base class.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.Hopper();
            }

            base.Read(reader, ref obj);

            Paris.Game.Actor.Hopper tObj = (Paris.Game.Actor.Hopper)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                 // No first class or second class Properties and variables to read from the stream

            }
            else
            {

                 // No first class or second class Properties and variables to read from the stream

            }
        }

        /// <summary>
        /// Writes only the base fields, so any field later added here must be added to Read in the
        /// same order.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.Hopper tObj = (Paris.Game.Actor.Hopper)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                 // No first class or second class Properties and variables to write on the stream

            }
            else
            {

                 // No first class or second class Properties and variables to write on the stream

            }
        }

		/// <summary>
		/// Lists this read-writer and its source file in addition to the base dependencies.
		/// </summary>
		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.Hopper tObj = (Paris.Game.Actor.Hopper)obj;
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.HopperReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\HopperSerializer.cs");
			return depList;
        }
    }
}
