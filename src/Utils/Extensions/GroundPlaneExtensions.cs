using UnityEngine;

namespace Utils.Extensions
{
    public static class GroundPlaneExtensions
    {
        /// <summary>
        /// The ground plane part of a world vector: x and z.
        /// </summary>
        public static Vector2 xz(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.z);
        }
    }
}
