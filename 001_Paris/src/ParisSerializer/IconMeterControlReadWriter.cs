/*
 * Serializes an IconMeterControl. The base MenuObjectReadWriter handles the shared menu-object
 * data, then four sprite paths, two edge offsets and three integers follow in a fixed order, only
 * while ParisObject.SerializingInstances is true. Write and Read must list these in the same
 * order. GetDendencies turns every non-empty path into a Data\ asset entry.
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
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
    public class IconMeterControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.IconMeterControl";
        }

        /// <summary>
        /// When obj is null, a new IconMeterControl is made and handed back through ref; the base
        /// step fills it first.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new IconMeterControl();
            }

            base.Read(reader, ref obj);
            IconMeterControl iconmeterControl = (IconMeterControl)obj;
            if (ParisObject.SerializingInstances)
            {
                iconmeterControl.EmptySheetPath = reader.ReadString();
                iconmeterControl.FullIconPath = reader.ReadString();
                // LeftEdgeOffset sits between the first two paths and LeftEdgePath, so paths and
                // offsets alternate; an offset of (-4, 0) is read as the floats -4.0 then 0.0.
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                iconmeterControl.LeftEdgeOffset = new Vector2(x, y);
                iconmeterControl.LeftEdgePath = reader.ReadString();
                // MaxValue, Spacing and Value are 4-byte integers, unlike the float offsets.
                iconmeterControl.MaxValue = reader.ReadInt32();
                float x2 = reader.ReadSingle();
                float y2 = reader.ReadSingle();
                iconmeterControl.RightEdgeOffset = new Vector2(x2, y2);
                iconmeterControl.RightEdgePath = reader.ReadString();
                iconmeterControl.Spacing = reader.ReadInt32();
                iconmeterControl.Value = reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            IconMeterControl iconmeterControl = (IconMeterControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // Each path is written as "" when null, because BinaryWriter cannot write a null
                // string, so these paths never read back as null.
                writer.Write(iconmeterControl.EmptySheetPath == null ? "" : iconmeterControl.EmptySheetPath);
                writer.Write(iconmeterControl.FullIconPath == null ? "" : iconmeterControl.FullIconPath);
                writer.Write((Single)iconmeterControl.LeftEdgeOffset.X);
                writer.Write((Single)iconmeterControl.LeftEdgeOffset.Y);
                writer.Write(iconmeterControl.LeftEdgePath == null ? "" : iconmeterControl.LeftEdgePath);
                writer.Write((Int32)iconmeterControl.MaxValue);
                writer.Write((Single)iconmeterControl.RightEdgeOffset.X);
                writer.Write((Single)iconmeterControl.RightEdgeOffset.Y);
                writer.Write(iconmeterControl.RightEdgePath == null ? "" : iconmeterControl.RightEdgePath);
                writer.Write((Int32)iconmeterControl.Spacing);
                writer.Write((Int32)iconmeterControl.Value);
            }
        }

        /// <summary>
        /// Checks each of the four paths for null or empty before adding it with the Data\ prefix;
        /// with only FullIconPath and EmptySheetPath set, two asset entries are added.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            IconMeterControl iconmeterControl = (IconMeterControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.IconMeterControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\IconMeterControlSerializer.cs");
            if (iconmeterControl.LeftEdgePath != null && iconmeterControl.LeftEdgePath.Length > 0) { list.Add("Data\\" + iconmeterControl.LeftEdgePath); }
            if (iconmeterControl.EmptySheetPath != null && iconmeterControl.EmptySheetPath.Length > 0) { list.Add("Data\\" + iconmeterControl.EmptySheetPath); }
            if (iconmeterControl.FullIconPath != null && iconmeterControl.FullIconPath.Length > 0) { list.Add("Data\\" + iconmeterControl.FullIconPath); }
            if (iconmeterControl.RightEdgePath != null && iconmeterControl.RightEdgePath.Length > 0) { list.Add("Data\\" + iconmeterControl.RightEdgePath); }
            return list;
        }

    }

}
