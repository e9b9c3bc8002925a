/*
 * Serializes FlyingSpinner enemies after the EnemyReadWriter base data: six float hover and timing
 * settings, then the TimeShieldCollisionBox rectangle. The Rectangle is stored as four 32-bit
 * integers, X, Y, Width and Height, and rebuilt on read through the Rectangle constructor. Read
 * and Write each branch on the static ParisObject.SerializingInstances flag, with identical field
 * lists in both branches. GetDendencies adds this read-writer's name and a source path to the base
 * list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Game;
using Paris.Game.Actor;

namespace ParisSerializer
{
    public class FlyingSpinnerReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            // Full class name as a literal string. It is not tied to the type that Read
            // constructs.
            return "Paris.Game.Actor.FlyingSpinner";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                // Only a null obj gets a new FlyingSpinner. A supplied object is filled in place.
                obj = new FlyingSpinner();
            }

            base.Read(reader, ref obj);

            FlyingSpinner newObj = (FlyingSpinner)obj;

            // Each branch consumes 6*4 + 4*4 = 40 bytes after the base data.
            if (ParisObject.SerializingInstances)
            {
                newObj.HoverAccel = reader.ReadSingle();

                newObj.HoverPauseDuration = reader.ReadSingle();

                newObj.HoverReverseDuration = reader.ReadSingle();

                newObj.HoverSpeed = reader.ReadSingle();

                newObj.InitialDelay = reader.ReadSingle();

                newObj.ShootDelay = reader.ReadSingle();

                // The rectangle's parts are read as Int32 in X, Y, Width, Height order, the same
                // order Write uses.
                var TimeShieldCollisionBoxx = reader.ReadInt32();

                var TimeShieldCollisionBoxy = reader.ReadInt32();

                var TimeShieldCollisionBoxwidth = reader.ReadInt32();

                var TimeShieldCollisionBoxheight = reader.ReadInt32();

                // The constructor takes position and then size, so a box written as X=-8, Y=-16,
                // Width=16, Height=32 comes back as the same rectangle. Reading the parts in
                // another order would swap position and size.
                newObj.TimeShieldCollisionBox = new Microsoft.Xna.Framework.Rectangle(TimeShieldCollisionBoxx, TimeShieldCollisionBoxy, TimeShieldCollisionBoxwidth, TimeShieldCollisionBoxheight);
            }
            else
            {
                newObj.HoverAccel = reader.ReadSingle();

                newObj.HoverPauseDuration = reader.ReadSingle();

                newObj.HoverReverseDuration = reader.ReadSingle();

                newObj.HoverSpeed = reader.ReadSingle();

                newObj.InitialDelay = reader.ReadSingle();

                newObj.ShootDelay = reader.ReadSingle();

                // Same four integers as the instance branch. The local names can repeat because
                // each branch is its own scope.
                var TimeShieldCollisionBoxx = reader.ReadInt32();

                var TimeShieldCollisionBoxy = reader.ReadInt32();

                var TimeShieldCollisionBoxwidth = reader.ReadInt32();

                var TimeShieldCollisionBoxheight = reader.ReadInt32();

                newObj.TimeShieldCollisionBox = new Microsoft.Xna.Framework.Rectangle(TimeShieldCollisionBoxx, TimeShieldCollisionBoxy, TimeShieldCollisionBoxwidth, TimeShieldCollisionBoxheight);
            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FlyingSpinner castedObj = (FlyingSpinner)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.HoverAccel);

                writer.Write(castedObj.HoverPauseDuration);

                writer.Write(castedObj.HoverReverseDuration);

                writer.Write(castedObj.HoverSpeed);

                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.ShootDelay);

                // XNA Rectangle fields are ints, so each of these four writes emits 4 bytes,
                // matching the ReadInt32 calls in Read.
                writer.Write(castedObj.TimeShieldCollisionBox.X);

                writer.Write(castedObj.TimeShieldCollisionBox.Y);

                writer.Write(castedObj.TimeShieldCollisionBox.Width);

                writer.Write(castedObj.TimeShieldCollisionBox.Height);
            }
            else 
            {
                writer.Write(castedObj.HoverAccel);

                writer.Write(castedObj.HoverPauseDuration);

                writer.Write(castedObj.HoverReverseDuration);

                writer.Write(castedObj.HoverSpeed);

                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.ShootDelay);

                writer.Write(castedObj.TimeShieldCollisionBox.X);

                writer.Write(castedObj.TimeShieldCollisionBox.Y);

                writer.Write(castedObj.TimeShieldCollisionBox.Width);

                writer.Write(castedObj.TimeShieldCollisionBox.Height);
            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            // The cast throws InvalidCastException for another type before the base list is
            // requested.
            FlyingSpinner castedObj = (FlyingSpinner)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FlyingSpinnerReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingSpinnerSerializer.cs");

            return dependancies;
        }
    }
}
