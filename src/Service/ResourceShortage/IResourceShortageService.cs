/*
 * Declares a shortage service ticked with scaled delta time, alongside a serializable per-zone
 * struct of shortage buckets and a dictionary of float shortages keyed by int.
 */
using System.Collections.Generic;
using Framework.Services;
using Generator;
using Service.Data;
using UnityEngine;

namespace Service.ResourceShortage
{
    [EZService]
    public interface IResourceShortageService : IService
    {
        /// <summary>
        /// createNewStructures defaults to true.
        /// </summary>
        void InitZones(bool createNewStructures = true);
        void Tick(float scaledDeltaTime);
    }

    [System.Serializable]
    public struct ResourceShortageZoneData
    {
        public ResourceShortageBucket[] resourceShortageBuckets;
        public Dictionary<int, float> zoneShortages;
    }
}
