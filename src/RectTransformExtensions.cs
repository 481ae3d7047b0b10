using UnityEngine;

public static class RectTransformExtensions
{
    /// <summary>
    /// Returns the transform for chaining. The default false keeps local layout values rather than
    /// the world position.
    /// </summary>
    public static RectTransform SetParentExt(this RectTransform rectTransform, RectTransform parent,
        bool worldPositionStays = false)
    {
        rectTransform.SetParent(parent, worldPositionStays);
        return rectTransform;
    }
    
    /// <summary>
    /// Uses local corners, so scaling on this transform or its parents is not applied.
    /// </summary>
    public static float GetHeightByCorners(this RectTransform rectTransform) {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetLocalCorners(corners);

        // Get bottom-left and top-left corners
        Vector3 bottomLeft = corners[0];
        Vector3 topLeft = corners[1];

        // Calculate the height, distance on the Y axis between the corners
        float height = topLeft.y - bottomLeft.y;

        return height;
    }
}
