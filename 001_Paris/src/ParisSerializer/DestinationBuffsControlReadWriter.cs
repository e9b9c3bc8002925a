/*
 * Serializes a DestinationBuffsControl, whose only own field is the CondensedView flag. The flag
 * follows the base MenuObjectReadWriter data and is exchanged only while
 * ParisObject.SerializingInstances is true.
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
    public class DestinationBuffsControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.DestinationBuffsControl";
        }

        /// <summary>
        /// When obj is null, a fresh control is made and returned through ref. The base data is
        /// read first because Write emits it first.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new DestinationBuffsControl();
            }

            base.Read(reader, ref obj);
            DestinationBuffsControl destinationbuffscontrolControl = (DestinationBuffsControl)obj;
            if (ParisObject.SerializingInstances)
            {
                destinationbuffscontrolControl.CondensedView = reader.ReadBoolean();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            DestinationBuffsControl destinationbuffscontrolControl = (DestinationBuffsControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // The flag is a single byte, so this type adds exactly one byte after the base
                // data.
                writer.Write(destinationbuffscontrolControl.CondensedView);
            }
        }

        /// <summary>
        /// Returns the base list plus this read-writer's name and a serializer source path; the
        /// control names no assets or enums.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            DestinationBuffsControl destinationbuffscontrolControl = (DestinationBuffsControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.DestinationBuffsControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\DestinationBuffsControlSerializer.cs");
            return list;
        }

    }

}
