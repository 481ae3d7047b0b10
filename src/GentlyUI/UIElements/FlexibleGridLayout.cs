/*
 * Arranges the children of a UI rect in a grid for Unity's layout system. CalculateGrid derives
 * the column and row counts from the constraint mode and the child count. It then takes the cell
 * size either from the fixed size or from the space left in the rect. The layout-input methods
 * report sizes from that grid, and the set-layout methods place each child one axis at a time.
 * Every one of them recomputes the grid first, so the actual fields never carry stale counts from
 * one call to the next.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A grid layout with a fixed number of columns or rows. fitX/fitY stretch the cells so the
    /// columns/rows fill the rect; otherwise cellWidth/cellHeight are used. maxContentWidth (when positive) caps
    /// the preferred width.
    /// </summary>
    public class FlexibleGridLayout : LayoutGroup
    {
        public enum LayoutConstraints
        {
            Uniform,
            ColumnCount,
            RowCount
        }

        public LayoutConstraints layoutConstraints = LayoutConstraints.ColumnCount;
        public int columns = 1;
        public int rows = 1;
        public float cellWidth = 100f;
        public float cellHeight = 100f;
        public Vector2 spacing = Vector2.zero;
        public bool fitX;
        public bool fitY;
        public float maxContentWidth = -1f;

        /// <summary>
        /// Both counts are never below 1, so the division and modulo in SetCells always use a
        /// positive count.
        /// </summary>
        int actualColumns = 1;
        int actualRows = 1;
        Vector2 actualCellSize;

        void CalculateGrid()
        {
            int count = rectChildren.Count;
            switch (layoutConstraints)
            {
                case LayoutConstraints.RowCount:
                    actualRows = Mathf.Max(1, rows);
                    // Rows are fixed and the columns grow to hold every child: 7 children in 3
                    // rows give ceil(7/3) = 3 columns.
                    actualColumns = Mathf.Max(1, Mathf.CeilToInt(count / (float)actualRows));
                    break;
                case LayoutConstraints.Uniform:
                    // Aims at a square: 7 children give ceil(sqrt 7) = 3 columns and ceil(7/3) = 3
                    // rows; with no children both counts stay at 1.
                    actualColumns = Mathf.Max(1, Mathf.CeilToInt(Mathf.Sqrt(count)));
                    actualRows = Mathf.Max(1, Mathf.CeilToInt(count / (float)actualColumns));
                    break;
                default:
                    actualColumns = Mathf.Max(1, columns);
                    actualRows = Mathf.Max(1, Mathf.CeilToInt(count / (float)actualColumns));
                    break;
            }

            Rect rect = rectTransform.rect;
            // With fitX the columns share the width left after padding and gaps: a 320 wide rect
            // with 20 horizontal padding, 10 spacing and 3 columns gives (320 - 20 - 20) / 3 ≈
            // 93.3 per cell; a negative result becomes 0.
            float width = fitX
                ? (rect.width - padding.horizontal - spacing.x * (actualColumns - 1)) / actualColumns
                : cellWidth;
            float height = fitY
                ? (rect.height - padding.vertical - spacing.y * (actualRows - 1)) / actualRows
                : cellHeight;
            actualCellSize = new Vector2(Mathf.Max(0f, width), Mathf.Max(0f, height));
        }

        public override void CalculateLayoutInputHorizontal()
        {
            // The base call collects rectChildren, which CalculateGrid counts; the vertical pass
            // reuses that list without calling its base.
            base.CalculateLayoutInputHorizontal();
            CalculateGrid();

            float preferred = padding.horizontal + actualColumns * actualCellSize.x + (actualColumns - 1) * spacing.x;
            if (maxContentWidth > 0f)
            {
                preferred = Mathf.Min(preferred, maxContentWidth);
            }
            // With fitX the minimum width is only the padding, so cells may shrink to fit a
            // narrower rect. Otherwise minimum and preferred are equal, including any
            // maxContentWidth cap.
            SetLayoutInputForAxis(fitX ? padding.horizontal : preferred, preferred, -1f, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalculateGrid();
            float preferred = padding.vertical + actualRows * actualCellSize.y + (actualRows - 1) * spacing.y;
            SetLayoutInputForAxis(fitY ? padding.vertical : preferred, preferred, -1f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            SetCells(0);
        }

        public override void SetLayoutVertical()
        {
            SetCells(1);
        }

        void SetCells(int axis)
        {
            CalculateGrid();

            float requiredWidth = actualColumns * actualCellSize.x + (actualColumns - 1) * spacing.x;
            float requiredHeight = actualRows * actualCellSize.y + (actualRows - 1) * spacing.y;
            // GetStartOffset positions the whole grid block inside the padded rect according to
            // the child alignment.
            float startX = GetStartOffset(0, requiredWidth);
            float startY = GetStartOffset(1, requiredHeight);

            for (int i = 0; i < rectChildren.Count; i++)
            {
                int row;
                int column;
                if (layoutConstraints == LayoutConstraints.RowCount)
                {
                    // Column-major order: children fill a column before moving to the next, so
                    // with 2 rows child 3 lands in row 1, column 1.
                    row = i % actualRows;
                    column = i / actualRows;
                }
                else
                {
                    // Row-major order: with 3 columns child 4 lands in row 1, column 1.
                    row = i / actualColumns;
                    column = i % actualColumns;
                }

                RectTransform child = rectChildren[i];
                if (axis == 0)
                {
                    SetChildAlongAxis(child, 0, startX + (actualCellSize.x + spacing.x) * column, actualCellSize.x);
                }
                else
                {
                    SetChildAlongAxis(child, 1, startY + (actualCellSize.y + spacing.y) * row, actualCellSize.y);
                }
            }
        }
    }
}
