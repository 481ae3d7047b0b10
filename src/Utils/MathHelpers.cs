using UnityEngine;

namespace Utils
{
    public static class MathHelpers
    {
        /// <summary>
        /// A circle on the ground plane; for zones the center is the zone position and the radius
        /// its size.
        /// </summary>
        [System.Serializable]
        public struct Circle2D
        {
            public Vector2 center;
            public float radius;

            public Circle2D(float x, float y, float radius)
            {
                center = new Vector2(x, y);
                this.radius = radius;
            }

            /// <summary>
            /// Whether the point lies inside the circle or on it.
            /// </summary>
            public bool Contains(ref Vector2 point)
            {
                return (point - center).sqrMagnitude <= radius * radius;
            }
        }

        public static float Square(float value)
        {
            return value * value;
        }

        /// <summary>
        /// Intersects the line through a1 and a2 with the line through b1 and b2. Returns where the
        /// intersection lies on the first line, 0 at a1 and 1 at a2 (not clamped), or 0 when the
        /// lines are parallel.
        /// </summary>
        public static float LineLineIntersection(ref Vector2 a1, ref Vector2 a2, ref Vector2 b1, ref Vector2 b2)
        {
            Vector2 r = a2 - a1;
            Vector2 s = b2 - b1;
            float denominator = r.x * s.y - r.y * s.x;
            if (denominator == 0f)
            {
                return 0f;
            }

            Vector2 diff = b1 - a1;
            return (diff.x * s.y - diff.y * s.x) / denominator;
        }

        /// <summary>
        /// The point in the space of a transform at position with rotation (no scale).
        /// </summary>
        public static Vector3 ConvertToLocalSpace(Vector3 position, Quaternion rotation, Vector3 worldPoint)
        {
            return Quaternion.Inverse(rotation) * (worldPoint - position);
        }

        /// <summary>
        /// The point of the line through a and b closest to point; t is where it lies on the line,
        /// 0 at a and 1 at b (not clamped).
        /// </summary>
        public static Vector3 ClosestPointOnLine(ref Vector3 a, ref Vector3 b, ref Vector3 point, ref float t)
        {
            Vector3 ab = b - a;
            float sqrLength = ab.sqrMagnitude;
            t = sqrLength > 0f ? Vector3.Dot(point - a, ab) / sqrLength : 0f;
            return a + ab * t;
        }

        /// <summary>
        /// Where the point of the line through a and b closest to point lies on that line: 0 at a,
        /// 1 at b, not clamped (a and b at one place give 0).
        /// </summary>
        public static float ClosestLocationOnLine(ref Vector2 a, ref Vector2 b, ref Vector2 point)
        {
            Vector2 ab = b - a;
            float sqrLength = ab.sqrMagnitude;
            return sqrLength > 0f ? Vector2.Dot(point - a, ab) / sqrLength : 0f;
        }

        /// <summary>
        /// Whether point lies on the segment from a to b, within tolerance.
        /// </summary>
        public static bool IsPointOnLine(ref Vector3 a, ref Vector3 b, ref Vector3 point, float tolerance)
        {
            float t = 0f;
            Vector3 closest = ClosestPointOnLine(ref a, ref b, ref point, ref t);
            return t >= 0f && t <= 1f && (point - closest).sqrMagnitude <= tolerance * tolerance;
        }

        /// <summary>
        /// The remaining component of a unit normal of which two components are known.
        /// </summary>
        public static float ReconstructNormal3rdComponent(float x, float z)
        {
            return Mathf.Sqrt(Mathf.Max(0f, 1f - x * x - z * z));
        }
    }
}
