using Microsoft.Xna.Framework;
using Paris.Game.Data;

namespace Paris.Game.Actor.Projectiles
{
    /// <summary>
    /// The Electrocutioneer's bullet: it is shot still and sent off along one of eight directions.
    /// </summary>
    public class ElectroBullet : Projectile
    {
        /// <summary>
        /// Eighth turns clockwise from the right; the even ones are straight, the odd ones diagonal.
        /// </summary>
        public enum Directions
        {
            Right,
            DownRight,
            Down,
            DownLeft,
            Left,
            UpLeft,
            Up,
            UpRight,
            Count
        }

        private Directions direction;

        /// <summary>
        /// Setting the direction sends the bullet that way at the Electrocutioneer bullet speed.
        /// </summary>
        public Directions Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                Vector3 speed = ParisMath.Vector3FromAngle((int)value * MathHelper.PiOver4) * BulletData.GetInfo(ProjectileSettingType.Electrocutioneer).Speed;
                if (BodyComponent != null)
                {
                    BodyComponent.Displacement.Speed = speed;
                    BodyComponent.Displacement.MaxSpeed = speed;
                }
            }
        }
    }
}
