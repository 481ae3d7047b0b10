using Unity.Collections;
using UnityEngine;

namespace Service.Terrain
{
    /// <summary>
    /// The kernels of the compute shader Resources/Shaders/Compute/TerrainBuilder, which GPUBuilder dispatches
    /// once per 512x512 tile of the terrain maps. Each kernel's parameters are the values GPUBuilder binds under
    /// the same names. tileOffset is the tile's first pixel in the full maps of outputTextureSize pixels; positions
    /// and radii come in map UV (0..1); the map has one pixel a metre. The maps: height map R = height / maxHeight;
    /// normal map (the data map) RG = normal XZ (0..1), B = ambient occlusion, A = detail mesh ID; splat map = the
    /// zones' data1 (R plateau, G wetness, B lakes, A roughness); resource map = the zones' data2 (R scrap, G trees,
    /// B soil type + 1). Each kernel touches only the pixels it changes.
    /// </summary>
    public static class TerrainBuilderKernels
    {
        // Detail mesh IDs of the grounds the kernels lay down (the mod settings' MeshIDToGroundType).
        const byte MESHID_GRASS = 0;
        const byte MESHID_STANDARD = 1;
        const byte MESHID_FOREST = 2;
        const byte MESHID_INTERAREA = 11;
        const byte MESHID_LAKE = 12;
        const byte MESHID_DESERT = 15;
        const byte MESHID_NONE = 255;

        /// <summary>
        /// Lays the tile blank: no height, normals straight up, no ground.
        /// </summary>
        public static void Init(RenderTexture outHeightmap, RenderTexture outNormalmap, RenderTexture outSplatmap, RenderTexture outResourcemap)
        {
            NativeArray<ushort> heights = outHeightmap.GetPixelData<ushort>(0);
            NativeArray<Color32> normals = outNormalmap.GetPixelData<Color32>(0);
            NativeArray<Color32> splat = outSplatmap.GetPixelData<Color32>(0);
            NativeArray<Color32> resources = outResourcemap.GetPixelData<Color32>(0);
            Color32 up = new Color32(128, 128, 255, MESHID_NONE), clear = new Color32(0, 0, 0, 0);
            for (int i = 0; i < heights.Length; i++)
            {
                heights[i] = 0;
                normals[i] = up;
                splat[i] = clear;
                resources[i] = clear;
            }
        }

        /// <summary>
        /// The ground between the zones: a valley at the rivers' terrain height (riverDepth), of inter-area ground.
        /// </summary>
        public static void CreateIntermediateArea(float riverDepth, float maxHeight, RenderTexture outHeightmap, RenderTexture outNormalmap)
        {
            NativeArray<ushort> heights = outHeightmap.GetPixelData<ushort>(0);
            NativeArray<Color32> normals = outNormalmap.GetPixelData<Color32>(0);
            ushort valley = ToHeight(riverDepth / maxHeight);
            for (int i = 0; i < heights.Length; i++)
            {
                heights[i] = valley;
                SetMeshID(normals, i, MESHID_INTERAREA);
            }
        }

        /// <summary>
        /// Carves the river beds: within riverHalfWidth of a river point the ground sinks from the valley's height
        /// at the banks to the bottom at the river's middle, and becomes water.
        /// </summary>
        public static void CreateRivers(Vector4 tileOffset, Vector4 outputTextureSize, Vector2[] riverPoints, int riverPointCount, float riverHalfWidth,
            float riverDepth, float maxHeight, RenderTexture outHeightmap, RenderTexture outNormalmap)
        {
            NativeArray<ushort> heights = outHeightmap.GetPixelData<ushort>(0);
            NativeArray<Color32> normals = outNormalmap.GetPixelData<Color32>(0);
            float radius = riverHalfWidth * outputTextureSize.x;
            for (int i = 0; i < riverPointCount; i++)
            {
                ForDisc(outHeightmap, ToTilePixel(riverPoints[i], tileOffset, outputTextureSize), radius, (index, t) =>
                {
                    ushort height = ToHeight(riverDepth * t * t / maxHeight);
                    if (height < heights[index])
                    {
                        heights[index] = height;
                        SetMeshID(normals, index, MESHID_LAKE);
                    }
                });
            }
        }

        /// <summary>
        /// The normals of the tile's heights (inHeightmap is the tile's own height map); flat ground keeps the
        /// upward normal Init gave it.
        /// </summary>
        public static void CreateNormals(Texture inHeightmap, float maxHeight, RenderTexture outNormalmap)
        {
            RenderTexture tile = (RenderTexture)inHeightmap;
            NativeArray<ushort> heights = tile.GetPixelData<ushort>(0);
            NativeArray<Color32> normals = outNormalmap.GetPixelData<Color32>(0);
            int width = tile.width, height = tile.height;
            // central differences over two pixels (two metres), the heights in metres
            float scale = maxHeight / 65535f * 0.5f;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int left = heights[y * width + Mathf.Max(x - 1, 0)], right = heights[y * width + Mathf.Min(x + 1, width - 1)];
                    int down = heights[Mathf.Max(y - 1, 0) * width + x], up = heights[Mathf.Min(y + 1, height - 1) * width + x];
                    if (left == right && down == up)
                        continue;

                    Vector3 normal = new Vector3((left - right) * scale, 1f, (down - up) * scale).normalized;
                    int index = y * width + x;
                    normals[index] = new Color32(ToByte(normal.x * 0.5f + 0.5f), ToByte(normal.z * 0.5f + 0.5f), normals[index].b, normals[index].a);
                }
            }
        }

        /// <summary>
        /// Lays a zone into its square (zoneScale wide, turned by zoneRotation degrees about its centre, as the
        /// zone turns its UV into the world): its height map times zonePlayableAreaHeight where that rises above
        /// the ground, its normals and data. Where the plateau mask is set the ground becomes the zone's: lakes,
        /// forest and scrap fields where the zone has them (zoneHasResource: scrap, forest, water), grass elsewhere;
        /// where it is half set, the plateau's edge, desert. Outside the plateau only the slope is laid down.
        /// </summary>
        public static void PlaceZone(Vector4 tileOffset, Vector4 outputTextureSize, Vector2 zonePosition, float zoneScale, float zoneRotation,
            Vector4 zoneHasResource, float zonePlayableAreaHeight, float maxHeight,
            Texture inHeightmap, Texture inNormalmap, Texture inSplatmap, Texture inResourcemap,
            RenderTexture outHeightmap, RenderTexture outNormalmap, RenderTexture outSplatmap, RenderTexture outResourcemap)
        {
            if (!TileRect(outHeightmap, ToTilePixel(zonePosition, tileOffset, outputTextureSize), SquareReach(zoneScale, outputTextureSize), out _))
                return;

            ZoneTexture data1 = new ZoneTexture((Texture2D)inSplatmap), data2 = new ZoneTexture((Texture2D)inResourcemap);
            NativeArray<Color32> normals = outNormalmap.GetPixelData<Color32>(0);
            NativeArray<Color32> splat = outSplatmap.GetPixelData<Color32>(0);
            NativeArray<Color32> resources = outResourcemap.GetPixelData<Color32>(0);
            LayZone(tileOffset, outputTextureSize, zonePosition, zoneScale, zoneRotation, zonePlayableAreaHeight / maxHeight,
                inHeightmap, inNormalmap, outHeightmap, outNormalmap,
                (index, zoneUV) =>
                {
                    float plateau = data1.Sample(zoneUV, 0);
                    if (plateau < 0.25f)
                        return;

                    Color32 pixel1 = data1.Load(zoneUV), pixel2 = data2.Load(zoneUV);
                    byte meshID = plateau < 0.75f ? MESHID_DESERT
                        : data1.Sample(zoneUV, 2) > 0.5f && zoneHasResource.z > 0f ? MESHID_LAKE
                        : pixel2.g > 127 && zoneHasResource.y > 0f ? MESHID_FOREST
                        : pixel2.r > 127 && zoneHasResource.x > 0f ? MESHID_STANDARD
                        : MESHID_GRASS;
                    SetMeshID(normals, index, meshID);
                    splat[index] = pixel1;
                    resources[index] = pixel2;
                });
        }

        /// <summary>
        /// Lays a terrain stamp (a zone asset) into the intermediate area: its heights, zoneHeightScale times its
        /// size in metres, where they rise above the ground, and its normals; the ground stays as it is.
        /// </summary>
        public static void PlaceIntermediateZone(Vector4 tileOffset, Vector4 outputTextureSize, Vector2 zonePosition, float zoneScale, float zoneRotation,
            float zoneHeightScale, float maxHeight, Texture inHeightmap, Texture inNormalmap, RenderTexture outHeightmap, RenderTexture outNormalmap)
        {
            if (!TileRect(outHeightmap, ToTilePixel(zonePosition, tileOffset, outputTextureSize), SquareReach(zoneScale, outputTextureSize), out _))
                return;

            float heightScale = zoneHeightScale * zoneScale * outputTextureSize.x / maxHeight;
            LayZone(tileOffset, outputTextureSize, zonePosition, zoneScale, zoneRotation, heightScale,
                inHeightmap, inNormalmap, outHeightmap, outNormalmap, null);
        }

        /// <summary>
        /// Copies the tile of the current maps into the tile textures, so that the ruin passes change the terrain
        /// there is.
        /// </summary>
        public static void InitRuinSet(Vector4 tileOffset, Texture inHeightmap, Texture inNormalmap, Texture inSplatmap, Texture inResourcemap,
            RenderTexture outHeightmap, RenderTexture outNormalmap, RenderTexture outSplatmap, RenderTexture outResourcemap)
        {
            CopyTile(tileOffset, inHeightmap, outHeightmap);
            CopyTile(tileOffset, inNormalmap, outNormalmap);
            CopyTile(tileOffset, inSplatmap, outSplatmap);
            CopyTile(tileOffset, inResourcemap, outResourcemap);
        }

        /// <summary>
        /// Flattens a ruin's disc (ruinSetData: centre u, v, radius in UV, height) to its height, blending into the
        /// ground over the disc's outer quarter.
        /// </summary>
        public static void FlattenArea(Vector4 tileOffset, Vector4 outputTextureSize, Vector4 ruinSetData, RenderTexture outHeightmap)
        {
            NativeArray<ushort> heights = outHeightmap.GetPixelData<ushort>(0);
            ForDisc(outHeightmap, ToTilePixel(new Vector2(ruinSetData.x, ruinSetData.y), tileOffset, outputTextureSize), ruinSetData.z * outputTextureSize.x, (index, t) =>
                heights[index] = ToHeight(Mathf.Lerp(heights[index] / 65535f, ruinSetData.w, Mathf.Clamp01((1f - t) * 4f))));
        }

        /// <summary>
        /// Copies the tile of the current maps, then lays the ground along the roads (roadPoints: u, height /
        /// maxHeight, v) to the roads' height within roadHalfWidth, blending into the ground over the band's outer
        /// quarter; the road itself is inter-area ground.
        /// </summary>
        public static void AlignToRoads(Vector4 tileOffset, Vector4 outputTextureSize, Vector3[] roadPoints, int roadPointCount, float roadHalfWidth,
            Texture inHeightmap, Texture inNormalmap, Texture inSplatmap, Texture inResourcemap,
            RenderTexture outHeightmap, RenderTexture outNormalmap, RenderTexture outSplatmap, RenderTexture outResourcemap)
        {
            InitRuinSet(tileOffset, inHeightmap, inNormalmap, inSplatmap, inResourcemap, outHeightmap, outNormalmap, outSplatmap, outResourcemap);

            NativeArray<ushort> heights = outHeightmap.GetPixelData<ushort>(0);
            NativeArray<Color32> normals = outNormalmap.GetPixelData<Color32>(0);
            float radius = roadHalfWidth * outputTextureSize.x;
            for (int i = 0; i < roadPointCount; i++)
            {
                Vector3 point = roadPoints[i];
                ForDisc(outHeightmap, ToTilePixel(new Vector2(point.x, point.z), tileOffset, outputTextureSize), radius, (index, t) =>
                {
                    float weight = Mathf.Clamp01((1f - t) * 4f);
                    heights[index] = ToHeight(Mathf.Lerp(heights[index] / 65535f, point.y, weight));
                    if (weight >= 1f)
                        SetMeshID(normals, index, MESHID_INTERAREA);
                });
            }
        }

        /// <summary>
        /// The pixels of the tile in a zone's square: the zone's height (heightScale times its height map, in map
        /// height) where it rises above the ground, with its normals turned with it, then layGround for the pixel's
        /// index and its zone UV.
        /// </summary>
        static void LayZone(Vector4 tileOffset, Vector4 outputTextureSize, Vector2 zonePosition, float zoneScale, float zoneRotation, float heightScale,
            Texture inHeightmap, Texture inNormalmap, RenderTexture outHeightmap, RenderTexture outNormalmap, System.Action<int, Vector2> layGround)
        {
            Vector2 center = ToTilePixel(zonePosition, tileOffset, outputTextureSize);
            TileRect(outHeightmap, center, SquareReach(zoneScale, outputTextureSize), out RectInt rect);
            ZoneTexture zoneHeights = new ZoneTexture((Texture2D)inHeightmap), zoneNormals = new ZoneTexture((Texture2D)inNormalmap);
            NativeArray<ushort> heights = outHeightmap.GetPixelData<ushort>(0);
            NativeArray<Color32> normals = outNormalmap.GetPixelData<Color32>(0);
            int width = outHeightmap.width;
            float angle = zoneRotation * Mathf.Deg2Rad, cos = Mathf.Cos(angle), sin = Mathf.Sin(angle);
            for (int y = rect.yMin; y < rect.yMax; y++)
            {
                for (int x = rect.xMin; x < rect.xMax; x++)
                {
                    // map UV to zone UV: the inverse of the zone's turn about the world's Y axis
                    float dx = (x + 0.5f - center.x) / outputTextureSize.x, dz = (y + 0.5f - center.y) / outputTextureSize.y;
                    Vector2 zoneUV = new Vector2((dx * cos - dz * sin) / zoneScale + 0.5f, (dx * sin + dz * cos) / zoneScale + 0.5f);
                    if (zoneUV.x < 0f || zoneUV.x >= 1f || zoneUV.y < 0f || zoneUV.y >= 1f)
                        continue;

                    int index = y * width + x;
                    ushort height = ToHeight(zoneHeights.Sample(zoneUV, 0) * heightScale);
                    if (height > heights[index])
                    {
                        heights[index] = height;
                        Color32 normal = zoneNormals.Load(zoneUV);
                        float nx = normal.r / 127.5f - 1f, nz = normal.g / 127.5f - 1f;
                        normals[index] = new Color32(ToByte((nx * cos + nz * sin) * 0.5f + 0.5f), ToByte((nz * cos - nx * sin) * 0.5f + 0.5f), normal.b, normals[index].a);
                    }

                    layGround?.Invoke(index, zoneUV);
                }
            }
        }

        /// <summary>
        /// A zone's texture as a kernel reads it: a pixel (Load) or one channel filtered between the four nearest
        /// pixels (Sample), at a zone UV.
        /// </summary>
        struct ZoneTexture
        {
            readonly Color32[] pixels;
            readonly int width, height;

            public ZoneTexture(Texture2D texture)
            {
                pixels = texture.GetPixels32();
                width = texture.width;
                height = texture.height;
            }

            public Color32 Load(Vector2 uv)
            {
                return pixels[Mathf.Min((int)(uv.y * height), height - 1) * width + Mathf.Min((int)(uv.x * width), width - 1)];
            }

            public float Sample(Vector2 uv, int channel)
            {
                float x = uv.x * width - 0.5f, y = uv.y * height - 0.5f;
                int x0 = Mathf.Clamp(Mathf.FloorToInt(x), 0, width - 1), y0 = Mathf.Clamp(Mathf.FloorToInt(y), 0, height - 1);
                int x1 = Mathf.Min(x0 + 1, width - 1), y1 = Mathf.Min(y0 + 1, height - 1);
                float fx = Mathf.Clamp01(x - x0), fy = Mathf.Clamp01(y - y0);
                float bottom = Mathf.Lerp(pixels[y0 * width + x0][channel], pixels[y0 * width + x1][channel], fx);
                float top = Mathf.Lerp(pixels[y1 * width + x0][channel], pixels[y1 * width + x1][channel], fx);
                return Mathf.Lerp(bottom, top, fy) / 255f;
            }
        }

        static void CopyTile(Vector4 tileOffset, Texture input, RenderTexture output)
        {
            Graphics.CopyTexture(input, 0, 0, (int)tileOffset.x, (int)tileOffset.y, output.width, output.height, output, 0, 0, 0, 0);
        }

        /// <summary>
        /// Runs pixel for each of the tile's pixels within radius of center (tile pixels), with the pixel's
        /// index and its distance from the centre in radii (0..1).
        /// </summary>
        static void ForDisc(RenderTexture tile, Vector2 center, float radius, System.Action<int, float> pixel)
        {
            if (!TileRect(tile, center, radius, out RectInt rect))
                return;

            for (int y = rect.yMin; y < rect.yMax; y++)
            {
                for (int x = rect.xMin; x < rect.xMax; x++)
                {
                    float dx = x + 0.5f - center.x, dy = y + 0.5f - center.y;
                    float t = Mathf.Sqrt(dx * dx + dy * dy) / radius;
                    if (t < 1f)
                        pixel(y * tile.width + x, t);
                }
            }
        }

        static void SetMeshID(NativeArray<Color32> normals, int index, byte meshID)
        {
            Color32 normal = normals[index];
            normal.a = meshID;
            normals[index] = normal;
        }

        static Vector2 ToTilePixel(Vector2 uv, Vector4 tileOffset, Vector4 outputTextureSize)
        {
            return new Vector2(uv.x * outputTextureSize.x - tileOffset.x, uv.y * outputTextureSize.y - tileOffset.y);
        }

        /// <summary>
        /// How far, in pixels, the corners of a zone's square reach from its centre, however it is turned.
        /// </summary>
        static float SquareReach(float zoneScale, Vector4 outputTextureSize)
        {
            return zoneScale * outputTextureSize.x * 0.7072f;
        }

        /// <summary>
        /// The tile's pixels within radius of center (tile pixels); false when there are none.
        /// </summary>
        static bool TileRect(RenderTexture tile, Vector2 center, float radius, out RectInt rect)
        {
            int xMin = Mathf.Max(0, Mathf.FloorToInt(center.x - radius)), yMin = Mathf.Max(0, Mathf.FloorToInt(center.y - radius));
            int xMax = Mathf.Min(tile.width, Mathf.CeilToInt(center.x + radius)), yMax = Mathf.Min(tile.height, Mathf.CeilToInt(center.y + radius));
            rect = new RectInt(xMin, yMin, xMax - xMin, yMax - yMin);
            return xMin < xMax && yMin < yMax;
        }

        static ushort ToHeight(float height)
        {
            return (ushort)Mathf.RoundToInt(Mathf.Clamp01(height) * 65535f);
        }

        static byte ToByte(float value)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
        }
    }
}
