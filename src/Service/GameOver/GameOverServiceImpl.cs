/*
 * Counts adults and children in every zone inventory and in every slot of each unit's slot-based
 * inventory, and pushes the game-over gamestate when the combined total reaches zero. Tick adds up
 * unscaled time and runs this check about once per checkTimerTarget seconds. OnNewSession and
 * OnSaveGameLoaded reset the timer and the flag, so a fresh or loaded game starts a full interval
 * before its first check.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using UnityEngine;

namespace Service.GameOver
{
	public class GameOverServiceImpl : IGameOverService
    {
        /// <summary>
        /// Check interval in seconds of unscaled time, so pausing or slowing game time does not
        /// delay the check.
        /// </summary>
        private float checkTimerTarget = 1f;
        
        [InjectService] private Asset.IAssetService assetService = null;
        [InjectService] private Zone.IZoneService zoneService = null;
        [InjectService] private ZoneInventory.IZoneInventoryService zoneInventoryService = null;
        [InjectService] private Unit.IUnitService unitService = null;
        [InjectService] private EntityManager.IEntityManagerService entityManagerService = null;
        [InjectService] private IGamestateService gamestateService = null;

        /// <summary>
        /// Set by a check that finds no adults or children; only OnNewSession and OnSaveGameLoaded
        /// clear it again.
        /// </summary>
        private bool isGameOver;
        float checkTimer;
        /// <summary>
        /// Reused buffer for unit IDs, so a check does not allocate a new list each time.
        /// </summary>
        List<int> playerUnits = new List<int>();

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public bool IsGameOver()
        {
            return isGameOver;
        }

        public void OnExitSession()
        {
            
        }

        public void OnNewSession()
        {
            checkTimer = 0f;
            isGameOver = false;
        }

        public void OnQuit()
        {
            
        }

        public async Task OnSaveGameLoaded()
        {
            checkTimer = 0f;
            isGameOver = false;
            await Task.Yield();
        }

        public void Tick(float unscaledDeltaTime)
        {
            checkTimer += unscaledDeltaTime;
            if (checkTimer >= checkTimerTarget)
            {
                // Subtracting keeps the leftover time instead of dropping it: with timer 0.9 and
                // delta 0.25 the timer hits 1.15, the check runs, and 0.15 carries over. A single
                // large delta still runs only one check per tick.
                checkTimer -= checkTimerTarget;
                CheckForGameOver();
            }
        }

        private void CheckForGameOver()
        {
            var settings = assetService.GetSettings();

            // Adults and children are stored as ordinary resources, so they are found by resource
            // ID in zone and unit inventories.
            var adultID = settings.resources.resourceID.adult.resourceID;
            var childID = settings.resources.resourceID.child.resourceID;

            int zoneCount = zoneService.GetZoneCount();

            int totalAdultCount = 0;
            int totalChildCount = 0;

            // Zones are indexed from 0 to zoneCount - 1.
            for (int i = 0; i < zoneCount; i++)
            {
                totalAdultCount += zoneInventoryService.GetResourceAmount(i, adultID);
                totalChildCount += zoneInventoryService.GetResourceAmount(i, childID);
            }

            // Cleared first because the list is reused between checks before GetAllUnits fills it.
            playerUnits.Clear();
            unitService.GetAllUnits(playerUnits);

            var world = entityManagerService.GetInterWorld();

            for (int i = 0; i < playerUnits.Count; i++)
            {
                var inventory = world.GetSlotBasedInventoryComponent(playerUnits[i]);
                // Every slot is scanned; slots holding any other resource add nothing.
                for (int slot = 0; slot < inventory.slotCount; slot++)
                {
                    var resourceID = inventory.GetSlotData(slot).ResourceID;
                    if (resourceID == adultID)
                    {
                        totalAdultCount += inventory.GetSlotData(slot).Amount;
                    }
                    else if (resourceID == childID)
                    {
                        totalChildCount += inventory.GetSlotData(slot).Amount;
                    }
                }
            }

            // Game over needs both totals at zero, so one remaining child or adult anywhere keeps
            // the game running.
            if (totalAdultCount + totalChildCount == 0)
            {
                gamestateService.PushGamestate<GameOverGS>(new GameOverGS.Context());
                isGameOver = true;
            }
        }
	}
}
