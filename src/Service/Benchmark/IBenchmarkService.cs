/*
 * Declares a benchmarking service that adds a given number of trees or scrap, either without a
 * zone or into a given zone id.
 */
using Framework.Services;
using Generator;
using UnityEngine;

using Service.Asset;
using Service.Building;
using Service.Zone;

namespace Service.Benchmark
{
    [EZService]
    public interface IBenchmarkService : IService
    {
        void AddTrees(int treeAmount);
        void AddTrees(int treeAmount, int zoneID);
        /// <summary>
        /// The scrap overloads also name their count parameter treeAmount.
        /// </summary>
        void AddScrap(int treeAmount);
        void AddScrap(int treeAmount, int zoneID);
    }
}
