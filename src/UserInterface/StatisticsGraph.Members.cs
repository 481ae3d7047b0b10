using GentlyUI.ModularUI;
using UnityEngine;

namespace UserInterface
{
    public partial class StatisticsGraph
    {
        /// <summary>
        /// Places one dot on each point of the line. The points are normalized (x and y from 0 to
        /// 1 across the graph's rectangle), so a dot sits at point * size and its tooltip shows the
        /// raw amount point.y * maxYValue. The dots are children of the line's rectangle with their
        /// anchor at its lower left corner. Dots beyond the point count are hidden, and a hidden
        /// line keeps its dots' images hidden.
        /// </summary>
        public void UpdateDots(int maxYValue)
        {
            Vector2[] points = graph.Points;
            RectTransform graphRect = GraphRectTransform;
            Vector2 size = graphRect.rect.size;

            while (dots.Count < points.Length)
            {
                UIStatisticsGraphDot dot = UISpawner<UIStatisticsGraphDot>.SpawnUI(dotPath, graphRect);
                if (dot == null)
                {
                    break;
                }
                RectTransform dotRect = dot.transform as RectTransform;
                dotRect.anchorMin = Vector2.zero;
                dotRect.anchorMax = Vector2.zero;
                dots.Add(dot);
            }

            for (int i = 0, l = dots.Count; i < l; ++i)
            {
                UIStatisticsGraphDot dot = dots[i];
                if (i < points.Length)
                {
                    Vector2 point = points[i];
                    dot.gameObject.SetActive(true);
                    dot.Setup(new Vector2(point.x * size.x, point.y * size.y), Mathf.RoundToInt(point.y * maxYValue), graph.color);
                    dot.ToggleImage(graph.enabled);
                }
                else
                {
                    dot.gameObject.SetActive(false);
                }
            }
        }
    }
}
