/*
 * Lets UI raycasts hit this Image only where its sprite has a non-transparent pixel and, for
 * Filled images, only inside the filled part. IsRaycastLocationValid turns the screen point into a
 * position measured from the rect's bottom-left corner. It maps that position to a pixel of the
 * sprite's textureRect according to the Image type, then reads that pixel's alpha. The Image is
 * cached in Start, and the texture must be readable or the hit is rejected with a logged error.
 */
using UnityEngine;
using UnityEngine.UI;
 
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{    
    /// <summary>
    /// Set in Start; while it is null every raycast is rejected.
    /// </summary>
    private Image m_Image;
    private Sprite m_Sprite;

    public bool IsRaycastLocationValid(Vector2 screenPosition, Camera eventCamera)
    {
        if (m_Image == null)
            return false;

        m_Sprite = m_Image.sprite;
        if (m_Sprite == null)
            return false;

        RectTransform rectTransform = (RectTransform) transform;
        Vector2 localPositionPivotBased;

        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform) transform, screenPosition, eventCamera, out localPositionPivotBased);

        // Adding pivot times size moves the origin to the bottom-left corner: with pivot (0.5,
        // 0.5), a 200 × 100 rect and a local point (-50, 10), this gives (50, 60).
        Vector2 localPositionRectCoordinates = new Vector2(
            localPositionPivotBased.x + rectTransform.pivot.x * rectTransform.rect.width,
            localPositionPivotBased.y + rectTransform.pivot.y * rectTransform.rect.height);

        var spriteRect = m_Sprite.textureRect;
        var rect = rectTransform.rect;

        Vector2Int testableTexturePixelCoords = new Vector2Int(0,0);
        // The fraction across the rect from its bottom-left corner; the example above gives (0.25,
        // 0.6).
        Vector2 normalizedLocalPosition = new Vector2(localPositionRectCoordinates.x / rect.width, localPositionRectCoordinates.y / rect.height);

        bool valid = false;

        switch (m_Image.type)
        {
            case Image.Type.Filled:
                // Filled images map the fraction straight onto the whole textureRect, whatever the
                // fill; the fill tests below decide whether the hit lies in the drawn part.
                testableTexturePixelCoords = new Vector2Int(Mathf.FloorToInt(spriteRect.x + (spriteRect.width * normalizedLocalPosition.x)), Mathf.FloorToInt(spriteRect.y + (spriteRect.height * normalizedLocalPosition.y)));

                if (m_Image.fillMethod == Image.FillMethod.Horizontal || m_Image.fillMethod == Image.FillMethod.Vertical)
                {
                    float relevantPosition = 0;
                    switch (m_Image.fillMethod)
                    {
                        case Image.FillMethod.Horizontal:
                            relevantPosition = normalizedLocalPosition.x;
                            break;
                        case Image.FillMethod.Vertical:
                            relevantPosition = normalizedLocalPosition.y;
                            break;
                    }

                    
                    // Origin 0 keeps positions up to fillAmount, origin 1 keeps those from 1 -
                    // fillAmount upwards: with fillAmount 0.5 and origin 0, x = 0.25 passes.
                    valid = ((m_Image.fillOrigin == 0 && relevantPosition <= m_Image.fillAmount) || (m_Image.fillOrigin == 1 && relevantPosition >= 1 - m_Image.fillAmount));
                    
                }
                else
                {
                    // Radial fills shift the fraction so the fill's pivot sits at (0, 0), take its
                    // angle, and test it against the arc that starts at rotation and spans up to
                    // maxAngle.
                    Vector2 circlePosition = new Vector2();
                    float angle = 0;
                    float rotation = 0;
                    float maxAngle = 0;
                    switch (m_Image.fillMethod)
                    {
                        case Image.FillMethod.Radial90:
                            maxAngle = Mathf.PI*0.5f;
                            // Each corner origin moves that corner to (0, 0), and rotation is the
                            // lowest angle the quarter reaches; BottomRight, for example, gives
                            // angles from π/2 to π.
                            switch ((Image.Origin90) m_Image.fillOrigin)
                            {
                                case Image.Origin90.BottomLeft:
                                    circlePosition = normalizedLocalPosition;
                                    rotation = 0;
                                    break;
                                case Image.Origin90.BottomRight:
                                    circlePosition = normalizedLocalPosition + Vector2.left;
                                    rotation = Mathf.PI * 0.5f;
                                    break;
                                case Image.Origin90.TopLeft:
                                    circlePosition = normalizedLocalPosition + Vector2.down;
                                    rotation = -Mathf.PI * 0.5f;
                                    break;
                                case Image.Origin90.TopRight:
                                    circlePosition = normalizedLocalPosition - Vector2.one;
                                    rotation = -Mathf.PI;
                                    break;
                            }

                            break;
                        case Image.FillMethod.Radial180:
                            maxAngle = Mathf.PI;
                            // Each side origin scales the axis along that side to -1..1 and moves
                            // the side to 0, so the half-disc starts at angle rotation.
                            switch ((Image.Origin180) m_Image.fillOrigin)
                            {
                                case Image.Origin180.Bottom:
                                    circlePosition = new Vector2(normalizedLocalPosition.x * 2 - 1, normalizedLocalPosition.y);
                                    rotation = 0;
                                    break;
                                case Image.Origin180.Right:
                                    circlePosition = new Vector2(normalizedLocalPosition.x - 1, normalizedLocalPosition.y * 2 - 1);
                                    rotation = Mathf.PI * 0.5f;
                                    break;
                                case Image.Origin180.Left:
                                    circlePosition = new Vector2(normalizedLocalPosition.x, normalizedLocalPosition.y * 2 - 1);
                                    rotation = -Mathf.PI * 0.5f;
                                    break;
                                case Image.Origin180.Top:
                                    circlePosition = new Vector2(normalizedLocalPosition.x * 2 - 1, normalizedLocalPosition.y - 1);
                                    rotation = -Mathf.PI;
                                    break;
                            }
                            break;
                        case Image.FillMethod.Radial360:
                            circlePosition = new Vector2(normalizedLocalPosition.x * 2 - 1,
                                normalizedLocalPosition.y * 2 - 1);
                            maxAngle = Mathf.PI * 2;
                            switch ((Image.Origin360) m_Image.fillOrigin)
                            {
                                case Image.Origin360.Bottom:
                                    rotation = -Mathf.PI * 0.5f;
                                    break;
                                case Image.Origin360.Top:
                                    rotation = Mathf.PI * 0.5f;
                                    break;
                                case Image.Origin360.Left:
                                    rotation = -Mathf.PI;
                                    break;
                                case Image.Origin360.Right:
                                    rotation = 0;
                                    break;
                            }
                            break;
                    }

                    angle = Mathf.Atan2(circlePosition.y,circlePosition.x);

                    // Atan2 returns -π to π; adding 2π to angles below rotation puts every angle
                    // in [rotation, rotation + 2π), so one comparison with the arc is enough.
                    if (angle < rotation)
                        angle += Mathf.PI * 2;

                    // Counterclockwise fills keep angles up to rotation + maxAngle × fillAmount,
                    // and clockwise fills keep the last part of the span. Example: Radial360,
                    // origin Right, fillAmount 0.5 and fraction (0.25, 0.6) give (-0.5, 0.2) and
                    // an angle near 2.76, which is within π, so it passes counterclockwise.
                    valid = (m_Image.fillClockwise && angle >= rotation + maxAngle * (1 - m_Image.fillAmount)) || (!m_Image.fillClockwise && angle<=rotation + maxAngle*m_Image.fillAmount);
                }

                break;
            case Image.Type.Sliced:
                // Sprite.border holds left, bottom, right and top widths in x, y, z and w. Rect
                // positions are compared with them directly, so edges and corners are sampled one
                // rect unit per sprite pixel while the middle is stretched.
                var border = m_Sprite.border;
                valid = true;

                // Left border and the corners
                if (localPositionRectCoordinates.x < border.x)
                {
                    testableTexturePixelCoords.x =
                        Mathf.FloorToInt(spriteRect.x + localPositionRectCoordinates.x);
                }
                else if (localPositionRectCoordinates.x > rect.width - border.z)
                {
                    testableTexturePixelCoords.x = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (rect.width - localPositionRectCoordinates.x));
                }
                else
                {
                    // The middle maps proportionally: a 300-wide rect with 10-unit side borders
                    // and a 50-pixel sprite maps x = 155 to 10 + 145 / 280 × 30 ≈ 25.5 pixels into
                    // the texture rect, then floors it.
                    testableTexturePixelCoords.x =
                        Mathf.FloorToInt(spriteRect.x + border.x + ((localPositionRectCoordinates.x - border.x) / (rect.width - border.x - border.z) * (spriteRect.width - border.x - border.z)));
                }

                if (localPositionRectCoordinates.y < border.y)
                {
                    testableTexturePixelCoords.y = Mathf.FloorToInt(spriteRect.y + localPositionRectCoordinates.y);
                }
                else if(localPositionRectCoordinates.y > rect.height - border.w)
                {
                    testableTexturePixelCoords.y = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (rect.height - localPositionRectCoordinates.y));
                }
                else
                {
                    testableTexturePixelCoords.y =
                        Mathf.FloorToInt(spriteRect.y + border.y + ((localPositionRectCoordinates.y - border.y) /
                                                                    (rect.height - border.y - border.w) *
                                                                    (spriteRect.height - border.y - border.w)));
                }

                break;
            // Simple, and any type not listed such as Tiled, maps the fraction across the whole
            // texture rect, as the Filled case does.
            case Image.Type.Simple:
            default:
                valid = true;
                testableTexturePixelCoords = new Vector2Int(Mathf.FloorToInt(spriteRect.x + (spriteRect.width * normalizedLocalPosition.x)), Mathf.FloorToInt(spriteRect.y + (spriteRect.height * normalizedLocalPosition.y)));
                break;
        }


      

        try
        {
            // GetPixel needs a CPU-readable texture, so an unreadable one logs an error here
            // instead of reaching GetPixel.
            if (m_Sprite != null && m_Sprite.texture != null && m_Sprite.texture.isReadable)
            {
                // A hit needs a pixel with alpha above 0 and must also have passed the
                // type-specific check.
                valid &= (m_Sprite.texture.GetPixel(testableTexturePixelCoords.x, testableTexturePixelCoords.y).a > 0);
                return valid;
            }
            else if(m_Sprite != null)
                Debug.LogError("Sprite is not set to readable. Set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'. Sprite: " + m_Sprite.name + " | Texture: " + m_Sprite.texture?.name);

            return false;
        }
        catch (UnityException e)
        {
            if (m_Sprite != null)
            {
                Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'. Sprite: " + m_Sprite.name + " | Texture: " + m_Sprite.texture?.name);
                Debug.LogError(e);
            }
            return false;
        }
    }


    private void Start()
    {
        m_Image = GetComponent<Image>();
    }
}
