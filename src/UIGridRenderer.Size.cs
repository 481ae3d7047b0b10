using UnityEngine;

public partial class UIGridRenderer
{
    /// <summary>
    /// Sets the footprint in cells (used when snapping in SetPosition) and sizes the cell-info
    /// overlay and the edges container to cover exactly that many cells of cellSize world units
    /// each, e.g. a 4x2 footprint at cellSize 8 gives a 32x16 rectangle.
    /// </summary>
    public void SetGridSize(Vector2 footprint)
    {
        this.footprint = footprint;

        Vector2 size = footprint * cellSize;
        RectTransform cellInfoRect = cellInfo.transform as RectTransform;
        if (cellInfoRect != null)
        {
            cellInfoRect.sizeDelta = size;
        }
        edgesContainer.sizeDelta = size;
    }
}
