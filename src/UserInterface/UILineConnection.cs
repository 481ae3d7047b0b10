/*
 * Draws a connector line from this UI element to another RectTransform, using a UILineRenderer
 * kept as this element's first child. SetConnection stores the target and starts a coroutine on
 * UIManager that waits for layout to finish. UpdateLineRenderer then caches both elements' corners
 * and centers in screen space, picks a point on each element and converts both into this element's
 * local coordinates. Diagonal modes draw one straight segment; the other modes draw an
 * axis-aligned path with one bend, or two bends when the elements overlap on an axis.
 */
using System;
using System.Collections;
using GentlyUI;
using GentlyUI.Core;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI.ModularUI;

namespace UserInterface
{
    public partial class UILineConnection : UIBaseEZ2
    {
        /// <summary>
        /// Diagonal joins to the target's nearest corner, the DiagonalCentered values join to its
        /// nearest edge midpoint, and the other values build axis-aligned paths. The numeric order
        /// matters, because every value from DiagonalCentered up takes the same two-point branch.
        /// </summary>
        public enum PreferredAxis
        {
            Shortest = 0,
            Vertical = 1,
            Horizontal = 2,
            Diagonal = 3,
            DiagonalCentered = 4,
            DiagonalCenteredHorizontal = 5,
            DiagonalCenteredVertical = 6
        }
        
        [SerializeField] RectTransform connectTo;
        [SerializeField] PreferredAxis preferredAxis;

        /// <summary>
        /// Sets where the bend sits along the first leg of a two-bend path: 0 puts it at the start
        /// point, 1 at the target's coordinate and 0.5 halfway.
        /// </summary>
        [SerializeField] [Range(0f, 1f)] private float midPointRatio = 0.5f;

        private RectTransform currentConnection;
        private UILineRenderer lineRenderer;

        private Vector3 originScreenCenter;
        private Vector3 otherScreenCenter;
        private Vector3[] originScreenCorners = new Vector3[4]; //the four key points in UI space: BL, TL, TR, BR
        private Vector3[] otherScreenCorners = new Vector3[4];

        /// <summary>
        /// Uses the first UILineRenderer found on this object or its children, or else creates one
        /// on a new object named connection; AfterInitialize then reparents it.
        /// </summary>
        private UILineRenderer LineRenderer
        {
            get
            {
                if (lineRenderer == null)
                {
                    lineRenderer = GetComponentInChildren<UILineRenderer>();
                    if (lineRenderer == null)
                    {
                        GameObject go = new GameObject("connection");
                        lineRenderer = go.AddComponent<UILineRenderer>();
                    }
                }

                return lineRenderer;
            }
        }

        /// <summary>
        /// First sibling, so the line draws behind this element's other children; the renderer is
        /// centered on this rect with identity rotation and unit scale.
        /// </summary>
        protected override void AfterInitialize()
        {
            base.AfterInitialize();
            LineRenderer.transform.SetParent(RectTransform);
            LineRenderer.transform.SetAsFirstSibling();
            LineRenderer.transform.position        = RectTransform.TransformPoint(RectTransform.rect.center);
            LineRenderer.transform.localRotation = Quaternion.identity;
            LineRenderer.transform.localScale = Vector3.one;

            if (connectTo != null)
            {
                SetConnection(connectTo);
            }
        }
        
        /// <summary>
        /// A null target disables the renderer, and the coroutine that still runs then returns
        /// early in UpdateLineRenderer. A non-null target is drawn only after layout completes, not
        /// during this call.
        /// </summary>
        public void SetConnection(RectTransform connection)
        {
            currentConnection = connection;
            if (currentConnection == null)
            {
                LineRenderer.enabled = false;
            }

            UIManager.Instance.StartCoroutine(StartUpdateLineRenderer());
        }

        public void SetConnection(RectTransform connection, PreferredAxis axis)
        {
            preferredAxis = axis;
            SetConnection(connection);
        }

        public void HideConnection()
        {
            LineRenderer.enabled = false;
        }

        private IEnumerator StartUpdateLineRenderer()
        {
            // Waiting lets layout settle, so the corners read in UpdateDataCache reflect final
            // sizes and positions.
            yield return new WaitForLayoutComplete();

            UpdateLineRenderer();
        }

        private void UpdateLineRenderer()
        {
            if (currentConnection == null) return;

            UpdateDataCache();

            Vector3 originWorldConnectionPoint = GetWorldConnectionPointForOrigin();
            // The target point depends on the origin point, because it is the allowed target point
            // nearest to it; both points are used as screen positions in the conversions below.
            Vector3 otherWorldConnectionPoint = GetWorldConnectionPointOfOther(originWorldConnectionPoint);

            Vector2[] points;
            // Diagonal and the DiagonalCentered values build the same two-point line and differ
            // only in which target points GetWorldConnectionPointOfOther offers.
            if (preferredAxis == PreferredAxis.Diagonal)
            {
                //special case, when we do not want to center the line, just a direct diagonal connection
                points = new Vector2[2];
                RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, originWorldConnectionPoint,
                    UIManager.UICamera, out points[0]);

                RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, otherWorldConnectionPoint,
                    UIManager.UICamera, out points[1]);
            }
            else if (preferredAxis >= PreferredAxis.DiagonalCentered)
            {
                points = new Vector2[2];
                RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, originWorldConnectionPoint,
                    UIManager.UICamera, out points[0]);

                RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, otherWorldConnectionPoint,
                    UIManager.UICamera, out points[1]);
            }
            else
            {
                // Four points when the elements overlap on either axis, three otherwise; the
                // origin point goes first and the target point last, so in the three-point case
                // the target sits at index 2.
                points = new Vector2[IsVerticalOrHorizontalOverlap() ? 4 : 3];

                //first connection point on origin UI
                RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, originWorldConnectionPoint,
                    UIManager.UICamera, out points[0]);

                //third and last point iff we center our line, else second point is our last point
                RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, otherWorldConnectionPoint,
                    UIManager.UICamera, out points[points.Length - 1]);

                // Vertical overlap: a horizontal leg to the bend, a vertical leg to the target's
                // height, then a horizontal leg to the target. Example: p0 (0, 0), p3 (100, 20)
                // and midPointRatio 0.5 give p1 (50, 0) and p2 (50, 20). This test comes first, so
                // it wins when both overlaps hold.
                if (IsVerticalOverlap())
                {
                    // diagonal vertical overlap approach
                    float xDistance = Mathf.Abs(points[0].x - points[3].x);
                    float verticalDistance = Mathf.Abs(points[0].y - points[3].y);

                    if (points[0].x > points[3].x)
                        points[1] = new Vector2(points[0].x - (xDistance * midPointRatio), points[0].y);
                    else
                        points[1] = new Vector2(points[0].x + (xDistance * midPointRatio), points[0].y);

                    if (points[0].y > points[3].y)
                        points[2] = new Vector2(points[1].x, points[1].y - verticalDistance);
                    else
                        points[2] = new Vector2(points[1].x, points[1].y + verticalDistance);
                }
                else if (IsHorizontalOverlap())
                {
                    // diagonal horizontal overlap approach
                    float xDistance = Mathf.Abs(points[0].x - points[3].x);
                    float verticalDistance = Mathf.Abs(points[0].y - points[3].y);

                    // Mirrors the vertical case: a vertical leg to the bend at midPointRatio of
                    // the height difference, a horizontal leg to the target's x, then a vertical
                    // leg to the target.
                    if (points[0].y > points[3].y)
                        points[1] = new Vector2(points[0].x, points[0].y - (verticalDistance * midPointRatio));
                    else
                        points[1] = new Vector2(points[0].x, points[0].y + (verticalDistance * midPointRatio));

                    if (points[0].x > points[3].x)
                        points[2] = new Vector2(points[1].x - xDistance, points[1].y);
                    else
                        points[2] = new Vector2(points[1].x + xDistance, points[1].y);
                }
                else
                {
                    // No overlap gives one bend: Horizontal goes across first to (target x, origin
                    // y), Vertical goes up or down first to (origin x, target y), and Shortest
                    // uses the Horizontal corner.
                    if (preferredAxis == PreferredAxis.Horizontal)
                    {
                        //either there is no overlap or vertical overlap, use the horizontal preferred approach
                        points[1] = new Vector2(points[2].x, points[0].y);
                    }
                    else if (preferredAxis == PreferredAxis.Vertical)
                    {
                        points[1] = new Vector2(points[0].x, points[2].y);
                    }
                    else //Shortest
                    {
                        //either there is no overlap or vertical overlap, use the horizontal preferred approach
                        points[1] = new Vector2(points[2].x, points[0].y);
                    }
                }
            }

            // Re-enabling undoes a hide from HideConnection or from a null SetConnection.
            LineRenderer.Points  = points;
            LineRenderer.enabled = true;
        }

        /// <summary>
        /// GetWorldCorners fills the arrays in bottom-left, top-left, top-right, bottom-right
        /// order. Each corner is then overwritten with its screen position through the UI camera,
        /// which leaves z at 0. The overlap tests index the arrays by that order.
        /// </summary>
        private void UpdateDataCache()
        {
            //get all four corners of both uis in world and screen space
            RectTransform.GetWorldCorners(originScreenCorners);
            currentConnection.GetWorldCorners(otherScreenCorners);
            
            for (int i = 0, max = originScreenCorners.Length; i < max; i++)
            {
                Vector3 corner = originScreenCorners[i];
                originScreenCorners[i] = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, corner);
            }
            
            for (int i = 0, max = otherScreenCorners.Length; i < max; i++)
            {
                Vector3 corner = otherScreenCorners[i];
                otherScreenCorners[i] = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, corner);
            }
            
            originScreenCenter = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, RectTransform.TransformPoint(RectTransform.rect.center));
            otherScreenCenter = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, currentConnection.TransformPoint(currentConnection.rect.center));
        }

        /// <summary>
        /// For Diagonal, returns the target corner nearest the given point; otherwise returns the
        /// nearest edge midpoint. Midpoint i lies between corners i and i+1, so 0 is the left edge,
        /// 1 the top, 2 the right and 3 the bottom, and even indices are the sides.
        /// </summary>
        private Vector3 GetWorldConnectionPointOfOther(in Vector3 ownWorldConnectionPoint)
        {
            Vector3[] allowedOtherConnectionPoints;
            if (preferredAxis == PreferredAxis.Diagonal) //diagonal without centering connects to the corner of the other object
            {
                allowedOtherConnectionPoints = otherScreenCorners;
            }
            else //either preferred horizontal or preferred vertical, the other one is centered
            {
                allowedOtherConnectionPoints = new Vector3[4];
                int max = 4;
                for (int i = 0; i < max; i++)
                {
                    int left = i;
                    int right = (i + 1) % max;
                    allowedOtherConnectionPoints[left] = Vector3.Lerp(otherScreenCorners[left], otherScreenCorners[right], 0.5f);
                }
            }

            //select closed connection point on the other UI, regarding the relevant axis
            float minDistance = Single.PositiveInfinity;
            int minIndex = 0;
            for (int i = 0, max = allowedOtherConnectionPoints.Length; i < max; i++)
            {
                // Horizontal modes skip the top and bottom midpoints unless the target's center
                // lies within the origin's height. Vertical modes skip the side midpoints unless
                // the origin's center lies within the target's width.
                if (preferredAxis == PreferredAxis.Horizontal || preferredAxis == PreferredAxis.DiagonalCenteredHorizontal)
                { 
                    if (!IsVerticalOverlap() && i % 2 != 0) 
                        //if we only consider the shortest horizontal, but there is no vertical overlap in the UIs, 
                        //we must only use the side connection points
                        continue;
                }
                else if (preferredAxis == PreferredAxis.Vertical || preferredAxis == PreferredAxis.DiagonalCenteredVertical)
                {
                    if (!IsHorizontalOverlap() && i % 2 == 0) 
                        //if we only consider the shortest vertical, but there is no horizontal overlap in the UIs, 
                        //we must only use the top and bottom connection points
                        continue;
                }

                // Measured in 2D, ignoring z; the strict comparison makes the earlier index win a
                // tie, and at least two candidates always pass the filters.
                float distance = Vector2.Distance(allowedOtherConnectionPoints[i], ownWorldConnectionPoint);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    minIndex = i;
                }
            }

            return allowedOtherConnectionPoints[minIndex];
        }

        private bool IsVerticalOrHorizontalOverlap()
        {
            return IsVerticalOverlap() || IsHorizontalOverlap();
        }

        /// <summary>
        /// The comparisons are strict: a target center lying exactly at the origin's top or bottom
        /// y does not count as overlap.
        /// </summary>
        private bool IsVerticalOverlap()
        {
            //corner indices: 0 = bottom left, 1 = top left
            return otherScreenCenter.y < originScreenCorners[1].y && otherScreenCenter.y > originScreenCorners[0].y;
        }

        /// <summary>
        /// Unlike IsVerticalOverlap, this tests the origin's center against the target's left and
        /// right edges.
        /// </summary>
        private bool IsHorizontalOverlap()
        {
            //corner indices: 0 = bottom left, 2 = top right
            return otherScreenCorners[2].x > originScreenCenter.x && otherScreenCorners[0].x < originScreenCenter.x;
        }
        
        private Vector2 RoundDirectionVectorToDiagonalCorner(Vector2 v)
        {
            v.x = RoundDiagonalValue(v.x);
            v.y = RoundDiagonalValue(v.y);
            return v;
        }

        /// <summary>
        /// Maps a negative value to 1 and anything else, zero included, to -1; for example, the
        /// vector (-3, 2) becomes (1, -1).
        /// </summary>
        private float RoundDiagonalValue(float value)
        {
            return (value < 0f) ? 1f : -1f;
        }

        /// <summary>
        /// Distance in the x-z plane, ignoring y: from (0, 5, 0) to (3, 9, 4) it gives 5.
        /// </summary>
        public float HorizontalDistance(Vector3 from, Vector3 to)
        {
            Vector2 v1 = new Vector2(from.x, from.z);
            Vector2 v2 = new Vector2(to.x, to.z);
            return Vector2.Distance(v1, v2);
        }
    }
}
