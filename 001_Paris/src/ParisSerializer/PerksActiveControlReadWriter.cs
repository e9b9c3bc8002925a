/*
 * Pairs PerksActiveControl with a read-writer that adds no fields of its own. Read and Write defer
 * entirely to the base MenuObjectReadWriter, so the record holds only the shared menu-object data.
 */
using System.Collections.Generic;
using System.IO;

using Paris;
using Paris.System;
using Paris.Game;
using Paris.Game.Menu.Control;
using Paris.Engine.Graphics;
using Paris.Game.Data;
using Paris.Engine;

namespace ParisSerializer
{
    public class PerksActiveControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.PerksActiveControl";
        }

        /// <summary>
        /// Still instantiates the control for a null obj, so the caller gets an object back through
        /// ref.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new PerksActiveControl();
            }

            base.Read(reader, ref obj);
            PerksActiveControl perksactiveControl = (PerksActiveControl)obj;
            if (ParisObject.SerializingInstances)
            {
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            PerksActiveControl perksactiveControl = (PerksActiveControl)obj;
            if (ParisObject.SerializingInstances)
            {
            }
        }

        /// <summary>
        /// Adds this read-writer and its serializer source path to the base list; there are no
        /// assets to report.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            PerksActiveControl perksactiveControl = (PerksActiveControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.PerksActiveControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\PerksActiveControlSerializer.cs");
            return list;
        }

    }

}
