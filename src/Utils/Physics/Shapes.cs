// 2D shapes on the ground plane (x and z of the world) and the overlap tests the coarse grid and
// the area queries run on them.
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Physics
{
    /// <summary>
    /// An axis-aligned rectangle given by its center and half extents.
    /// </summary>
    public struct AARect
    {
        public Vector2 center;
        public Vector2 halfSize;

        public AARect(float centerX, float centerY, float halfSizeX, float halfSizeY)
        {
            center = new Vector2(centerX, centerY);
            halfSize = new Vector2(halfSizeX, halfSizeY);
        }

        public Vector2 min => center - halfSize;

        public Vector2 max => center + halfSize;

        /// <summary>
        /// Replaces the content of the list with the four corners, counter-clockwise from the
        /// minimum corner.
        /// </summary>
        public void ExtractCornerPoints(List<Vector2> corners)
        {
            corners.Clear();
            corners.Add(new Vector2(center.x - halfSize.x, center.y - halfSize.y));
            corners.Add(new Vector2(center.x + halfSize.x, center.y - halfSize.y));
            corners.Add(new Vector2(center.x + halfSize.x, center.y + halfSize.y));
            corners.Add(new Vector2(center.x - halfSize.x, center.y + halfSize.y));
        }
    }

    public struct Circle
    {
        public Vector2 center;
        public float radius;

        public Circle(float centerX, float centerY, float radius)
        {
            center = new Vector2(centerX, centerY);
            this.radius = radius;
        }
    }

    /// <summary>
    /// Overlap tests; touching counts as overlapping.
    /// </summary>
    public static class Intersection
    {
        public static bool Intersect(Circle circle, AARect rect)
        {
            float closestX = Mathf.Clamp(circle.center.x, rect.center.x - rect.halfSize.x, rect.center.x + rect.halfSize.x);
            float closestY = Mathf.Clamp(circle.center.y, rect.center.y - rect.halfSize.y, rect.center.y + rect.halfSize.y);
            float dx = circle.center.x - closestX;
            float dy = circle.center.y - closestY;
            return dx * dx + dy * dy <= circle.radius * circle.radius;
        }

        public static bool Intersect(AARect a, AARect b)
        {
            return Mathf.Abs(a.center.x - b.center.x) <= a.halfSize.x + b.halfSize.x
                && Mathf.Abs(a.center.y - b.center.y) <= a.halfSize.y + b.halfSize.y;
        }

        public static bool PointInside(Vector2 point, Circle circle)
        {
            return (point - circle.center).sqrMagnitude <= circle.radius * circle.radius;
        }

        public static bool PointInside(Vector2 point, AARect rect)
        {
            return Mathf.Abs(point.x - rect.center.x) <= rect.halfSize.x
                && Mathf.Abs(point.y - rect.center.y) <= rect.halfSize.y;
        }
    }
}
