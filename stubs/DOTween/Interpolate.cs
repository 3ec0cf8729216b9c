// Stand-in for DOTween's value plugins (DG.Tweening.Plugins.*Plugin): how each value type moves
// from a start to an end value at progress t (t may leave 0..1: overshooting eases, incremental
// loops).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Interpolate
    {
        internal static float FloatLerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Vector2Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Vector3 Vector3Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color ColorLerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Euler angles turning the short way round on each axis.</summary>
        internal static Vector3 EulerShortest(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Wrap(b.x - a.x) * t, a.y + Wrap(b.y - a.y) * t, a.z + Wrap(b.z - a.z) * t);
        }

        static float Wrap(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees <= -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }

        /// <summary>Spherical interpolation along the shorter arc.</summary>
        internal static Quaternion QuaternionSlerp(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            double sign = 1;
            if (dot < 0)
            {
                dot = -dot;
                sign = -1;
            }
            double wa;
            double wb;
            if (dot > 0.9995)
            {
                wa = 1 - t;
                wb = t * sign;
            }
            else
            {
                double angle = Math.Acos(dot);
                double sin = Math.Sin(angle);
                wa = Math.Sin((1 - t) * angle) / sin;
                wb = Math.Sin(t * angle) / sin * sign;
            }
            double x = wa * a.x + wb * b.x;
            double y = wa * a.y + wb * b.y;
            double z = wa * a.z + wb * b.z;
            double w = wa * a.w + wb * b.w;
            double length = Math.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion((float)(x / length), (float)(y / length), (float)(z / length), (float)(w / length));
        }

        /// <summary>
        /// A punch: out toward the punch vector and back, vibrato times, each swing smaller than the
        /// last; swings past the start are scaled by elasticity (0 stays on the punch side).
        /// </summary>
        internal static Func<Vector3, Vector3, float, Vector3> Punch(int vibrato, float elasticity)
        {
            int swings = vibrato < 1 ? 1 : vibrato;
            return (start, punch, t) =>
            {
                if (t <= 0f || t >= 1f)
                {
                    return start;
                }
                int swing = Math.Min((int)(t * swings), swings - 1);
                double size = (double)(swings - swing) / swings;
                if (swing % 2 == 1)
                {
                    size *= elasticity;
                }
                float offset = (float)(Math.Abs(Math.Sin(Math.PI * swings * t)) * size * (swing % 2 == 1 ? -1 : 1));
                return new Vector3(start.x + punch.x * offset, start.y + punch.y * offset, start.z + punch.z * offset);
            };
        }
    }
}
