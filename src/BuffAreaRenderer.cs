/*
 * Draws concentric circles around a world position, one LineRenderer per BuffAreaData entry,
 * cloned from a template and colored from the gradient by index. ShowBuffArea moves this object to
 * the center, parents the clones under it and activates it; Hide destroys the recorded clones and
 * deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class BuffAreaRenderer : MonoBehaviour
{
    [SerializeField] LineRenderer lineRendererTemplate;
    
    [Tooltip("Defines how many points should be used to draw the circle.")]
    [SerializeField] int resolution = 25;
    [Tooltip("Used to color the different buff areas. Key 0 = inner area, last key = outer area.")]
    [SerializeField] Gradient gradient;

    /// <summary>
    /// Holds the clones for Hide to destroy; each ShowBuffArea call appends to this list.
    /// </summary>
    List<LineRenderer> lineRenderers = new();

    void Awake()
    {
        // Keeps the template itself from rendering.
        lineRendererTemplate.gameObject.SetActive(false);
    }

    public void ShowBuffArea(Vector3 center, List<BuffAreaData> data)
    {
        transform.position = center;

        for (int i = 0, iMax = data.Count; i < iMax; i++)
        {
            var buffAreaData = data[i];
            var newLineRenderer = Object.Instantiate(lineRendererTemplate, transform, false);
            newLineRenderer.transform.localPosition = Vector3.zero;
            newLineRenderer.gameObject.SetActive(true);
            FieldOfInfluenceRenderer.DrawCircle(newLineRenderer, resolution, buffAreaData.radius);

            // The gradient is sampled at index divided by entry count, so 4 entries give 0, 0.25,
            // 0.5 and 0.75, and the sample stays below 1.
            float normalized = (float)i / iMax;
            
            newLineRenderer.startColor = newLineRenderer.endColor = gradient.Evaluate(normalized);
            
            lineRenderers.Add(newLineRenderer);
        }

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        if(gameObject.activeSelf || lineRenderers.Count > 0)
        {
            for (int i = 0, iMax = lineRenderers.Count; i < iMax; i++)
            {
                Object.Destroy(lineRenderers[i].gameObject);
            }

            lineRenderers.Clear();
            gameObject.SetActive(false);
        }
    }
}
