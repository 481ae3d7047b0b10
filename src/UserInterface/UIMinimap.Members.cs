using GentlyUI;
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
            RectTransformUtility.ScreenPointToLocalPointInRectangle(minimapViewport, screenPosition, UIManager.UICamera, out Vector2 localPoint);
            Rect rect = minimapViewport.rect;
            Vector2 normalized = new Vector2((localPoint.x - rect.xMin) / rect.width, (localPoint.y - rect.yMin) / rect.height);
            // the world's centre lies at the minimap's centre, as the minimap items' anchors place it
            Vector2 worldXZ = Vector2.Scale(normalized - 0.5f * Vector2.one, MapExtents);
            return new Vector3(worldXZ.x, terrainService.GetHeight(worldXZ), worldXZ.y);
        }

        /// <summary>
        /// The size of the minimap in UI units; minimap positions run from minus half this size at its
        /// bottom left corner to half this size at the top right, (0, 0) at the world's centre.
        /// </summary>
        private Vector2 MinimapSize => minimapViewport.rect.size;
    }
}
