/*
 * Serializes a PageWidgetControl, whose only own field is the IconCount integer, stored after the
 * base MenuObjectReadWriter data while ParisObject.SerializingInstances is true.
 */
using System;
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
    public class PageWidgetControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.PageWidgetControl";
        }

        /// <summary>
        /// When obj is null, a new PageWidgetControl is created and passed back through ref; the
        /// base step fills it first.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new PageWidgetControl();
            }

            base.Read(reader, ref obj);
            PageWidgetControl pagewidgetControl = (PageWidgetControl)obj;
            if (ParisObject.SerializingInstances)
            {
                pagewidgetControl.IconCount = reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            PageWidgetControl pagewidgetControl = (PageWidgetControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // IconCount is written as a 4-byte Int32, so Read must take it with ReadInt32
                // right after the base data.
                writer.Write((Int32)pagewidgetControl.IconCount);
            }
        }

        /// <summary>
        /// Adds this read-writer and its serializer source path to the base entries.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            PageWidgetControl pagewidgetControl = (PageWidgetControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.PageWidgetControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\PageWidgetControlSerializer.cs");
            return list;
        }

    }

}
