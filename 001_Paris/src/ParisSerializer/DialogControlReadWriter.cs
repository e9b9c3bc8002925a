/*
 * Serializes a DialogControl. Sizes and offsets travel as float pairs, colours as four bytes, two
 * asset paths as strings, and the enum-typed text, font and sound settings as integers. Read
 * creates the control if none is passed, lets the base MenuObjectReadWriter read the shared
 * menu-object data, then reads its own fields only while ParisObject.SerializingInstances is true.
 * Write emits the same sequence, and the two lists must stay in step field by field because the
 * stream carries no tags or separators.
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
    public class DialogControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.DialogControl";
        }

        /// <summary>
        /// obj comes by ref, so a new DialogControl made for a null argument is the one the caller
        /// gets back.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new DialogControl();
            }

            base.Read(reader, ref obj);
            DialogControl dialogControl = (DialogControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // BoxSize is the first own field, stored as X then Y in 4-byte floats, mirroring
                // the first two writes in Write.
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                dialogControl.BoxSize = new Vector2(x, y);
                dialogControl.BoxTexturePath = reader.ReadString();
                dialogControl.CenterText = reader.ReadBoolean();
                // DropShadowColor takes four bytes in R, G, B, A order; an opaque black shadow is
                // 0, 0, 0, 255.
                byte r = reader.ReadByte();
                byte g = reader.ReadByte();
                byte b = reader.ReadByte();
                byte a = reader.ReadByte();
                dialogControl.DropShadowColor = new Color((int)r, (int)g, (int)b, (int)a);
                float x2 = reader.ReadSingle();
                float y2 = reader.ReadSingle();
                dialogControl.DropShadowOffset = new Vector2(x2, y2);
                float x3 = reader.ReadSingle();
                float y3 = reader.ReadSingle();
                dialogControl.LineOffset = new Vector2(x3, y3);
                dialogControl.MoreArrowPath = reader.ReadString();
                float x4 = reader.ReadSingle();
                float y4 = reader.ReadSingle();
                dialogControl.Offset = new Vector2(x4, y4);
                dialogControl.Text = (LocID)reader.ReadInt32();
                // TextColor sits after the Text integer and before TextFont; reading the colour
                // bytes one step early would take them from the LocID integer instead.
                byte r2 = reader.ReadByte();
                byte g2 = reader.ReadByte();
                byte b2 = reader.ReadByte();
                byte a2 = reader.ReadByte();
                dialogControl.TextColor = new Color((int)r2, (int)g2, (int)b2, (int)a2);
                dialogControl.TextFont = (FontData.FontType)reader.ReadInt32();
                float x5 = reader.ReadSingle();
                float y5 = reader.ReadSingle();
                dialogControl.TextOffset = new Vector2(x5, y5);
                // TextSound and TextSpeed close the record: an Int32 enum followed by a float, 8
                // bytes in total.
                dialogControl.TextSound = (SndID)reader.ReadInt32();
                dialogControl.TextSpeed = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            DialogControl dialogControl = (DialogControl)obj;
            if (ParisObject.SerializingInstances)
            {
                writer.Write((Single)dialogControl.BoxSize.X);
                writer.Write((Single)dialogControl.BoxSize.Y);
                // Null asset paths are written as empty strings because BinaryWriter rejects null,
                // so they read back as "" rather than null.
                writer.Write(dialogControl.BoxTexturePath == null ? "" : dialogControl.BoxTexturePath);
                writer.Write(dialogControl.CenterText);
                writer.Write((Byte)dialogControl.DropShadowColor.R);
                writer.Write((Byte)dialogControl.DropShadowColor.G);
                writer.Write((Byte)dialogControl.DropShadowColor.B);
                writer.Write((Byte)dialogControl.DropShadowColor.A);
                writer.Write((Single)dialogControl.DropShadowOffset.X);
                writer.Write((Single)dialogControl.DropShadowOffset.Y);
                writer.Write((Single)dialogControl.LineOffset.X);
                writer.Write((Single)dialogControl.LineOffset.Y);
                writer.Write(dialogControl.MoreArrowPath == null ? "" : dialogControl.MoreArrowPath);
                writer.Write((Single)dialogControl.Offset.X);
                writer.Write((Single)dialogControl.Offset.Y);
                writer.Write((Int32)dialogControl.Text);
                writer.Write((Byte)dialogControl.TextColor.R);
                writer.Write((Byte)dialogControl.TextColor.G);
                writer.Write((Byte)dialogControl.TextColor.B);
                writer.Write((Byte)dialogControl.TextColor.A);
                writer.Write((Int32)dialogControl.TextFont);
                writer.Write((Single)dialogControl.TextOffset.X);
                writer.Write((Single)dialogControl.TextOffset.Y);
                writer.Write((Int32)dialogControl.TextSound);
                writer.Write((Single)dialogControl.TextSpeed);
            }
        }

        /// <summary>
        /// Adds entries for the sound, font and text enums stored as integers, then a Data\ entry
        /// for each asset path that is non-empty. If a box texture is set and the more-arrow path
        /// is "", only one asset entry is added.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            DialogControl dialogControl = (DialogControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.DialogControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\DialogControlSerializer.cs");
            list.Add("Paris.Game.Data.SndID");
            list.Add("Paris.FontData+FontType");
            list.Add("Paris.Game.Data.LocID");
            if (dialogControl.BoxTexturePath != null && dialogControl.BoxTexturePath.Length > 0) { list.Add("Data\\" + dialogControl.BoxTexturePath); }
            if (dialogControl.MoreArrowPath != null && dialogControl.MoreArrowPath.Length > 0) { list.Add("Data\\" + dialogControl.MoreArrowPath); }
            return list;
        }

    }

}
