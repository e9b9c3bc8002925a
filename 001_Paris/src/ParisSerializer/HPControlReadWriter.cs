/*
 * Serializes an HPControl. After the base MenuObjectReadWriter data, Read and Write exchange three
 * texture paths and three integer values, only while ParisObject.SerializingInstances is true.
 * GetDendencies reports each non-empty path as a Data\ asset.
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
    public class HPControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.HPControl";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new HPControl();
            }

            base.Read(reader, ref obj);
            HPControl hpControl = (HPControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // Strings and integers are interleaved rather than grouped, in the order Empty,
                // Fill, MaxValue, Old, OldValue, Value, and Read must follow exactly this pattern.
                hpControl.EmptyTexturePath = reader.ReadString();
                hpControl.FillTexturePath = reader.ReadString();
                hpControl.MaxValue = reader.ReadInt32();
                hpControl.OldTexturePath = reader.ReadString();
                hpControl.OldValue = reader.ReadInt32();
                hpControl.Value = reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            HPControl hpControl = (HPControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // A null path is stored as "" because BinaryWriter cannot write null, so after a
                // round trip such a path is empty rather than null.
                writer.Write(hpControl.EmptyTexturePath == null ? "" : hpControl.EmptyTexturePath);
                writer.Write(hpControl.FillTexturePath == null ? "" : hpControl.FillTexturePath);
                writer.Write((Int32)hpControl.MaxValue);
                writer.Write(hpControl.OldTexturePath == null ? "" : hpControl.OldTexturePath);
                writer.Write((Int32)hpControl.OldValue);
                writer.Write((Int32)hpControl.Value);
            }
        }

        /// <summary>
        /// Lists the paths in the order empty, old, fill, which is not the stream order. Only
        /// non-empty paths are added, so an HPControl with all three set yields three Data\
        /// entries.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            HPControl hpControl = (HPControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.HPControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\HPControlSerializer.cs");
            if (hpControl.EmptyTexturePath != null && hpControl.EmptyTexturePath.Length > 0) { list.Add("Data\\" + hpControl.EmptyTexturePath); }
            if (hpControl.OldTexturePath != null && hpControl.OldTexturePath.Length > 0) { list.Add("Data\\" + hpControl.OldTexturePath); }
            if (hpControl.FillTexturePath != null && hpControl.FillTexturePath.Length > 0) { list.Add("Data\\" + hpControl.FillTexturePath); }
            return list;
        }

    }

}
