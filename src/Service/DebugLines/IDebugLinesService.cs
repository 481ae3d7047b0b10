/*
 * Contract for colored debug lines: single lines, line lists, strips, loops and circles, with
 * circle resolution defaulting to 32. Per-color getters for lines and strips take a
 * createIfMissing flag that is off by default.
 */
using System;
using System.Collections.Generic;
using Framework.Services;
using Generator;
using UnityEngine;

namespace Service.DebugLines;

[EZService]
public interface IDebugLinesService : IService
{
    bool AllowDraw();

    /// <summary>
    /// Passes both endpoints by ref.
    /// </summary>
    void DrawLine(Color c, ref Vector3 v0, ref Vector3 v1);

    void DrawLines(Color c, Vector3[] lines);

    void DrawLineStrip(Color c, Vector3[] stripVertices);

    void DrawLineLoop(Color c, Vector3[] vertices);

    void DrawCircle(Color c, Vector3 center, float radius, Vector3 axis, int resolution = 32);

    List<Tuple<Vector3, Vector3>> GetLinesForColor(Color c, bool createIfMissing = false);

    List<Vector3[]> GetLineStripsForColor(Color c, bool createIfMissing = false);
}
