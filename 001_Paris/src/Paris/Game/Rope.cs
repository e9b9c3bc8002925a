/*
 * A chain of 2D points simulated with Verlet integration. Each point's velocity is implied by its
 * current position minus its previous position. Init must run first, because it fills both lists
 * with pointCount entries; the other methods only index them. Reset and ApplyCurve place the
 * points and copy them into pointsOld, which leaves the rope at rest. Tick advances gravity and
 * then pulls neighbouring points back toward a link length of 2. Render draws each link as a
 * 2-pixel line.
 */
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;

using System;
using System.Collections.Generic;
using Paris.Game.Data;

namespace Paris.Game
{
    public class Rope
    {
        /// <summary>
        /// Current positions. pointsOld holds each point's previous position; the gap between the
        /// two is the point's velocity.
        /// </summary>
        public List<Vector2> points = new List<Vector2>();
        public List<Vector2> pointsOld = new List<Vector2>();

        int pointCount = 20;

        public Rope(int pointCount)
        {
            this.pointCount = pointCount;
        }

        /// <summary>
        /// Only X and Y are used by the integration.
        /// </summary>
        public Vector3 Gravity { get; set; }

        public void Init()
        {
            for (int i = 0; i < pointCount; ++i)
            {
                points.Add(new Vector2());
                pointsOld.Add(new Vector2());
            }
        }

        public void Reset()
        {
            Gravity = PlayerSettings.GRAVITY_MAX;

            Vector3 v = new Vector3(100, 100, 0);
            for (int i = 0; i < pointCount; ++i)
            {
                v.X += 5;
                points[i] = ParisMath.ToVector2(v);
                pointsOld[i] = points[i];
            }
        }

        /// <summary>
        /// Pins only the first and last points. The next Simulate moves them like any other point.
        /// </summary>
        public void SetPositions(Vector2 i_vStart, Vector2 i_vEnd)
        {
            points[0] = i_vStart;
            points[pointCount - 1] = i_vEnd;
        }

        public void ApplyCurve(Vector2 i_vStart, Vector2 i_vEnd, float i_fIntensity)
        {
            if (pointCount == 0)
            {
                return;
            }
            Vector2 direction = i_vEnd - i_vStart;

            // Links shorter than 24 px, or zero intensity, get evenly spaced points on a straight
            // line. For example, 3 points from (0,0) to (40,0) land at 0, 20 and 40.
            if (direction.Length() < 24 || i_fIntensity == 0)
            {
                for (int i = 0; i < pointCount; i++)
                {
                    float percent = i / (pointCount - 1.0f);
                    Vector2 pos = i_vStart + percent * direction;
                    pointsOld[i] = points[i] = pos;
                }
                return;
            }

            // Control points sit 60% and 40% along the link. Each is pushed sideways,
            // perpendicular to its line toward the end, by length × intensity. The side is flipped
            // when the rope runs left-to-right.
            Vector2 cp1 = i_vStart + direction * 0.6f;
            Vector2 v1 = Vector2.Normalize(ParisMath.Vector2FromAngle(ParisMath.Angle(i_vEnd - cp1) + MathHelper.PiOver2));
            if (i_vEnd.X > i_vStart.X)
            {
                v1 = -v1;
            }
            Vector2 p1 = cp1 + v1 * direction.Length() * i_fIntensity;

            Vector2 cp2 = i_vStart + direction * 0.4f;
            Vector2 v2 = Vector2.Normalize(ParisMath.Vector2FromAngle(ParisMath.Angle(i_vEnd - cp2) + MathHelper.PiOver2));
            if (i_vEnd.X > i_vStart.X)
            {
                v2 = -v2;
            }
            Vector2 p2 = cp2 + v2 * direction.Length() * i_fIntensity;

            for (int i = 0; i < pointCount; i++)
            {
                // The Catmull-Rom curve passes through the start at t = 0 and the end at t = 1. p1
                // and p2 only bend the curve between them.
                Vector2 pos = Vector2.CatmullRom(p1, i_vStart, i_vEnd, p2, (i / (pointCount - 1.0f)));
                pointsOld[i] = points[i] = pos;
            }
        }

        #region Verlet Integration methods

        /// <summary>
        /// Ten relaxation passes follow integration. The forward sweep pulls each point toward the
        /// one before it, leaving point 0 in place. The backward sweep pulls each point toward the
        /// one after it, leaving the last point in place. Running both directions spreads the
        /// correction along the whole rope.
        /// </summary>
        protected void Simulate(float deltaTime)
        {
            for (int i = 0; i < pointCount; i++)
            {
                Vector2 tmp = points[i];
                points[i] = ApplyUnitaryVerletIntegration(points[i], pointsOld[i], deltaTime);
                pointsOld[i] = tmp;
            }

            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < pointCount; j++)
                {
                    if (j > 0)
                    {
                        Vector2 u = points[j - 1];
                        points[j] = ApplyUnitaryDistanceRelaxation(points[j], u, 2);
                    }
                }
                for (int j = 0; j < pointCount; j++)
                {
                    if (j > 0)
                    {
                        Vector2 v = points[pointCount - j];
                        points[pointCount - 1 - j] = ApplyUnitaryDistanceRelaxation(points[pointCount - 1 - j], v, 2);
                    }
                }
            }
        }

        private Vector2 ApplyUnitaryVerletIntegration(Vector2 item, Vector2 old, float deltaTime)
        {
            // Verlet step x' = 2x − old + g·dt². There is no damping, so the motion is limited
            // only by the length constraint.
            item.X = 2*item.X - old.X + Gravity.X*deltaTime*deltaTime;
            item.Y = 2*item.Y - old.Y + Gravity.Y*deltaTime*deltaTime;
            return item;
        }

        /// <summary>
        /// Only the moved point shifts, by half the excess, and only when the link is stretched;
        /// compressed links are left alone. For example, distance 6 with target 2 moves it 2 toward
        /// the other point, leaving a gap of 4.
        /// </summary>
        private Vector2 ApplyUnitaryDistanceRelaxation(Vector2 item, Vector2 from, float targettedLength)
        {
            float dx = item.X - from.X;
            float dy = item.Y - from.Y;
            double dist = Math.Sqrt(dx * dx + dy * dy);
            if (dist > targettedLength && dist != 0)
            {
                item.X -= (float)((dist - targettedLength) * (dx / dist) * 0.5);
                item.Y -= (float)((dist - targettedLength) * (dy / dist) * 0.5);
            }
            return item;
        }

        #endregion

        #region Tick method

        public void Tick(float deltaTime)
        {
            Simulate(deltaTime);
        }

        #endregion

        /// <summary>
        /// Returns the current simulated position. The index must be in 0..pointCount−1.
        /// </summary>
        public Vector2 GetRopePosAtLink(int i_link)
        {
            return points[i_link];
        }

        #region Render Method

        public void Render(Color i_color)
        {
            Renderer renderer = Renderer.Singleton;
            for (int i = 0; i < pointCount - 1; ++i)
            {
                renderer.DrawBresenhamLine(points[i], points[i + 1], 2, i_color, 0);
            }
        }

        public void Render(Color i_color, float i_fRenderPriorityFirstHalf, float i_fRenderPrioritySecondHalf)
        {
            Renderer renderer = Renderer.Singleton;
            for (int i = 0; i < pointCount - 1; ++i)
            {
                // With 20 points, links 0–9 use the first priority and links 10–18 use the second.
                renderer.DrawBresenhamLine(points[i], points[i + 1], 2, i_color, i < pointCount/2 ?i_fRenderPriorityFirstHalf : i_fRenderPrioritySecondHalf);
            }
        }


        #endregion
    }
}
