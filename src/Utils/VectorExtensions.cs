using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Moves between world space and the ground plane, whose 2D coordinates are world x and z.
    /// </summary>
    public static class VectorExtensions
    {
        public static Vector2 XZ(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.z);
        }

        public static Vector3 ToVector3XZ(this Vector2 vector, float y = 0f)
        {
            return new Vector3(vector.x, y, vector.y);
        }

        /// <summary>
        /// The same vector with its y replaced; the vector itself is not changed.
        /// </summary>
        public static Vector3 SetY(this Vector3 vector, float y)
        {
            return new Vector3(vector.x, y, vector.z);
        }
    }
}
