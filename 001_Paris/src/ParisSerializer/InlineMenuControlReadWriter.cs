/*
 * Serializes an InlineMenuControl, whose one own field is the MenuPath string. It is written after
 * the base MenuObjectReadWriter data and only while ParisObject.SerializingInstances is true.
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
    public class InlineMenuControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.InlineMenuControl";
        }

        /// <summary>
        /// A null obj gets a new InlineMenuControl returned through ref. The base data is consumed
        /// before MenuPath because Write puts it first.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new InlineMenuControl();
            }

            base.Read(reader, ref obj);
            InlineMenuControl inlinemenuControl = (InlineMenuControl)obj;
            if (ParisObject.SerializingInstances)
            {
                inlinemenuControl.MenuPath = reader.ReadString();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            InlineMenuControl inlinemenuControl = (InlineMenuControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // A null MenuPath is stored as an empty string, since BinaryWriter rejects null,
                // and it reads back as "".
                writer.Write(inlinemenuControl.MenuPath == null ? "" : inlinemenuControl.MenuPath);
            }
        }

        /// <summary>
        /// Adds the menu path as a Data\ asset only when it is non-empty, so an unset path adds
        /// nothing beyond the fixed entries.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            InlineMenuControl inlinemenuControl = (InlineMenuControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.InlineMenuControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\InlineMenuControlSerializer.cs");
            if (inlinemenuControl.MenuPath != null && inlinemenuControl.MenuPath.Length > 0) { list.Add("Data\\" + inlinemenuControl.MenuPath); }
            return list;
        }

    }

}
