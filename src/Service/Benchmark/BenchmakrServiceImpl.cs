/*
 * Spawns a requested number of random trees or scrap objects in each zone. The overloads that take
 * only a count loop over zone ids from 0 to the zone count minus one. They delegate to the
 * per-zone versions, which take that zone's vegetation world and place every object at the zone's
 * first initial position.
 */
using System;
using System.Threading.Tasks;
using Framework;
using UnityEngine;

namespace Service.Benchmark
{
    public class BenchmakrServiceImpl : IBenchmarkService
    {
        [Framework.Services.InjectService]

        private Service.EntityManager.IEntityManagerService entityManagerService;

        [Framework.Services.InjectService]

        private Zone.IZoneService zoneService;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnNewSession()
        {
        }

        public void OnExitSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
        
        
        
        public void AddTrees(int treeAmount, int zoneId)
        {
            var ezVegetationWorld = entityManagerService.GetVegetationWorld(zoneId);
            // Every tree in the batch is created at the same point, so the zone must have at least
            // one initial tree position.
            var position = zoneService.GetInitialTreePositions(zoneId)[0];
            for (var i = 0; i < treeAmount; i++)
            {
                entityManagerService.CreateRandomTree(ezVegetationWorld, position);
            }
        }

        public void AddTrees(int treeAmount)
        {
            // The amount applies per zone, so 10 trees with 3 zones creates 30 trees.
            var treeCount = zoneService.GetZoneCount();
            for (var i = 0; i < treeCount; i++)
            {
                AddTrees(treeAmount, i);
            }
        }
        
        public void AddScrap(int treeAmount, int zoneId)
        {
            var ezVegetationWorld = entityManagerService.GetVegetationWorld(zoneId);
            var position = zoneService.GetInitialScrapPositions(zoneId)[0];
            for (var i = 0; i < treeAmount; i++)
            {
                entityManagerService.CreateRandomScrap(ezVegetationWorld, position);
            }
        }

        public void AddScrap(int scrapAmount)
        {
            var zoneCount = zoneService.GetZoneCount();
            for (var i = 0; i < zoneCount; i++)
            {
                AddScrap(scrapAmount, i);
            }
        }
    }
}
