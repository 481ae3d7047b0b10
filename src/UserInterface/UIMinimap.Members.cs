using UnityEngine;

namespace UserInterface
{
    public partial class UIMinimap
    {
        /// <summary>
        /// The world position on the terrain under a screen position on the minimap; the inverse of
        /// CreateMinimapPositionFromWorldPoint.
        /// </summary>
        private Vector3 MinimapPointerPositionToWorldPosition(Vector2 screenPosition)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(minimapViewport, screenPosition, GentlyUI.UIManager.UICamera, out Vector2 localPoint);
            Rect rect = minimapViewport.rect;
            Vector2 normalized = new Vector2((localPoint.x - rect.xMin) / rect.width, (localPoint.y - rect.yMin) / rect.height);
            Vector2 worldXZ = Vector2.Scale(normalized, MapExtents);
            return new Vector3(worldXZ.x, terrainService.GetHeight(worldXZ), worldXZ.y);
        }

        /// <summary>
        /// The size of the minimap in UI units; minimap positions run from (0, 0) at its bottom left
        /// corner to this size at the top right.
        /// </summary>
        private Vector2 MinimapSize => minimapViewport.rect.size;
    }
}
