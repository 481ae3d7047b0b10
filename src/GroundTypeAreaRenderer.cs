/*
 * Highlights a soil area's outline with a LineRenderer at its zone's plateau height, then fades it
 * out. ShowGroundArea builds the points and resets a timer. Update lowers the line's alpha as the
 * unscaled timer runs down and disables the line when the timer reaches zero.
 */
using System.Collections.Generic;
using Framework.Services;
using Service.Zone;
using UnityEngine;
using Utils.DCEL;

public class GroundTypeAreaRenderer : MonoBehaviour
{
    [InjectService]
    private IZoneService zoneService;

    [SerializeField]
    private LineRenderer lineRenderer;

    [SerializeField]
    private float highlightDuration = 3f;

    private void Awake()
    {
        Framework.Core.GetInstance().InjectServicesFor(this);
    }

    public void ShowGroundArea(
        int zoneID,
        IZoneService.ZoneMetaData.SoilArea soilArea)
    {
        List<Vector3> vertices = new List<Vector3>();

        float zoneHeight = zoneService.GetZonePlateauHeight(zoneID);

        // Adds each edge's start vertex. The area's 2D y becomes world z, and every point gets the
        // zone's plateau height.
        soilArea.area.ForEachEdge((x) =>
        {
            Vector3 startPos = new Vector3(x.vertex.position.x, zoneHeight, x.vertex.position.y);
            vertices.Add(startPos);
            return true;
        });

        lineRenderer.positionCount = vertices.Count;
        lineRenderer.SetPositions(vertices.ToArray());
        lineRenderer.enabled = true;

        groundAreaActive = true;
        // Restarts the fade even if an earlier highlight is still fading.
        timer = highlightDuration;
    }

    private void HideGroundArea()
    {
        lineRenderer.enabled = false;
    }

    private bool groundAreaActive = false;
    private float timer = 0f;
    private float alpha;

    private Color startColor;
    private Color endColor;

    private void Update()
    {
        if(groundAreaActive)
        {
            timer -= Time.unscaledDeltaTime;

            // Alpha falls linearly from 1: with a 3 second duration and 1.5 seconds left it is
            // 0.5.
            alpha = timer / highlightDuration;

            startColor = lineRenderer.startColor;
            endColor = lineRenderer.endColor;

            startColor.a = endColor.a = alpha;

            lineRenderer.startColor = startColor;
            lineRenderer.endColor = endColor;

            // The line is disabled but the timer keeps counting, so alpha goes below zero until
            // the next ShowGroundArea.
            if(timer <= 0f)
            {
                HideGroundArea();
            }
        }
    }
}
