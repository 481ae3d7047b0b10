using UnityEngine;

namespace UserInterface
{
    public partial class UILineConnection
    {
        /// <summary>
        /// The screen point the line leaves this panel from: for Diagonal the corner nearest the other
        /// panel, for every other axis the nearest edge midpoint (0 left, 1 top, 2 right, 3 bottom), with
        /// the same side rules as the other end.
        /// </summary>
        private Vector3 GetWorldConnectionPointForOrigin()
        {
            Vector3[] allowedOriginConnectionPoints;
            if (preferredAxis == PreferredAxis.Diagonal)
            {
                allowedOriginConnectionPoints = originScreenCorners;
            }
            else
            {
                allowedOriginConnectionPoints = new Vector3[4];
                for (int i = 0; i < 4; i++)
                {
                    allowedOriginConnectionPoints[i] = Vector3.Lerp(originScreenCorners[i], originScreenCorners[(i + 1) % 4], 0.5f);
                }
            }

            float minDistance = float.PositiveInfinity;
            int minIndex = 0;
            for (int i = 0, max = allowedOriginConnectionPoints.Length; i < max; i++)
            {
                if (preferredAxis == PreferredAxis.Horizontal || preferredAxis == PreferredAxis.DiagonalCenteredHorizontal)
                {
                    if (!IsVerticalOverlap() && i % 2 != 0)
                        continue;
                }
                else if (preferredAxis == PreferredAxis.Vertical || preferredAxis == PreferredAxis.DiagonalCenteredVertical)
                {
                    if (!IsHorizontalOverlap() && i % 2 == 0)
                        continue;
                }

                float distance = Vector2.Distance(allowedOriginConnectionPoints[i], otherScreenCenter);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    minIndex = i;
                }
            }

            return allowedOriginConnectionPoints[minIndex];
        }
    }
}
