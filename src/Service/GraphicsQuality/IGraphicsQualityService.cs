/*
 * Declares the graphics quality service, with static helpers that compare detected video memory
 * against thresholds of 6 and 8 and store those thresholds as strings in a shared replacement
 * table.
 */
using System.Collections.Generic;
using Framework.Services;
using Generator;
using UnityEngine;

namespace Service.GraphicsQuality
{
    /// <summary>
    /// <para>IGraphicsQualityService</para>
    /// <para>Manages graphics/performance options.</para>
    /// </summary>
    [EZService]
    public interface IGraphicsQualityService : IService
    {
        private const string
            VRAM = "min_vram",
            VRAM_RECOMMENDED = "vram";

        private const int
            LOW_GPU_MEMORY_THRESHOLD = 6,
            RECOMMENDED_GPU_MEMORY_THRESHOLD = 8;

        public static readonly Dictionary<string, string> GraphicReplacements = new Dictionary<string, string>()
        {
            { VRAM, default },
            { VRAM_RECOMMENDED, default },
        };

        (int maximumLOD, int globalMipBias) GetCurrentTextureQualitySettings();

        /// <summary>
        /// Megabytes are divided by 1000 and rounded. Example: 6144 gives 6, which is not too low
        /// but is below the recommended 8.
        /// </summary>
        public static int GetGPUMemory() => Mathf.RoundToInt(SystemInfo.graphicsMemorySize / 1000.0f);
        public static bool IsGraphicsMemoryTooLow() => GetGPUMemory() < LOW_GPU_MEMORY_THRESHOLD;
        public static bool IsGraphicsMemoryLowerAsRecommended() => GetGPUMemory() < RECOMMENDED_GPU_MEMORY_THRESHOLD;
        public static Dictionary<string, string> SetupGenericReplacements()
        {
            // Only null entries are filled, so values set elsewhere are kept; the same shared
            // dictionary is returned.
            if (GraphicReplacements[VRAM] is null)
            {
                GraphicReplacements[VRAM] = LOW_GPU_MEMORY_THRESHOLD.ToString();
            }

            if (GraphicReplacements[VRAM_RECOMMENDED] is null)
            {
                GraphicReplacements[VRAM_RECOMMENDED] = RECOMMENDED_GPU_MEMORY_THRESHOLD.ToString();
            }

            return GraphicReplacements;
        }
    }
}
