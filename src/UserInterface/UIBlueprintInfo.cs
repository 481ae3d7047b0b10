/*
 * Shows the build panel for a blueprint entity. Setup reads the entity's zone and definition from
 * its packed ECS world, spawns a construction-cost view into a container, and wires the build
 * button to ask the building service to build that blueprint. It also subscribes to the zone's
 * inventory, and each inventory change re-checks affordability, enabling or disabling the build
 * button and swapping its tooltip. ResetUI, called on pooling, drops the subscription and despawns
 * the cost view so the next Setup starts fresh.
 */
using Components;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Building;
using Service.Data;
using Service.ZoneInventory;
using System.Collections.Generic;
using Framework.Services;
using UnityEngine;

namespace UserInterface
{
    public class UIBlueprintInfo : UIBaseEZ2
    {
        #region Fields
        #region Editor
        [SerializeField] private UIButton buildButton = null;
        [SerializeField] private RectTransform constructionCostsContainer = null;
        #endregion Editor
        [InjectService] private IZoneInventoryService zoneInventoryService = null;
        [InjectService] private IBuildingService buildingService = null;
        [InjectService] private IDataService dataService = null;
        private EntityDefinitionComponent entityDefinitionComponent = default;
        private IUnsubscribable zoneInventorySubscription = null;
        private int zoneID = 0;
        #endregion Fields


        #region Methods
        /// <summary>
        /// Call ResetUI before reusing this panel for another entity, because the inventory
        /// subscription and the spawned cost view are only released there.
        /// </summary>
        public void Setup(int entity)
        {
            // Fetch data components of requested entitiy.
            EZEcsWorld world = (EZEcsWorld)EcsWorld.GetPackedWorld(entity, true);
            // Stored so that OnInventoryChanged can repeat the affordability check for this zone
            // later.
            zoneID = world.ZoneID;
            entityDefinitionComponent = world.GetEntityDefinitionComponent(entity);

            // Subscribes only when no subscription is held. A second Setup without ResetUI keeps
            // watching the first zone's inventory, even though zoneID and the definition are
            // overwritten.
            if (zoneInventorySubscription is null)
            {
                zoneInventorySubscription = zoneInventoryService._GetZoneInventory(zoneID)
                    .SubscribeTo(this, OnInventoryChanged, true);
            }

            BuildingCostsComponent constructionCosts = world.GetBuildingCostsComponent(entity);

            // Construction cost definition.
            UIDefinitionSpawner.SpawnDefinition<UIDef_ConstructionCosts>(constructionCostsContainer,
                new UIDef_ConstructionCostsData()
                {
                    columnCount = 3,
                    constructionCosts = constructionCosts.buildingCosts,
                    constructionTime = constructionCosts.workTime
                });

            // Called when player clicks on the build button
            buildButton.SetClickCallback(
                delegate ()
                {
                    // Execute building start.
                    buildingService.BuildBluePrintBuilding(entity, world, false);
                }
            );
        }

        /// <summary>
        /// Ignores the inventory dictionary it receives. Affordability is asked again of the
        /// building service using the zoneID and definition ID that Setup stored.
        /// </summary>
        private void OnInventoryChanged(Dictionary<int, int> obj)
        {
            if (buildingService.HasEnoughResourcesToCreateBuilding(zoneID, entityDefinitionComponent.entityDefinitionID))
            {
                buildButton.SetInteractable(true);
                buildButton.SetTooltipData(
                    new TooltipData(buildButton.transform as RectTransform, typeof(UIDef_ShortTooltip),
                    new UIDef_ShortTooltipData()
                    {
                        locaHash = -247348358,
                        useMaxSize = true
                    })
                );
            }
            else
            {
                buildButton.SetInteractable(false);
                buildButton.SetTooltipData(
                new TooltipData(buildButton.transform as RectTransform, typeof(UIDef_ShortTooltip),
                    new UIDef_ShortTooltipData()
                    {
                        locaHash = -487918817
                    })
                );
            }
        }

        /// <summary>
        /// Called when ui gets pooled.
        /// </summary>
        public void ResetUI()
        {
            // Sets the field back to null, which lets the null check in Setup subscribe anew on
            // the next use.
            dataService.UnsubscribeAndSetNull(ref zoneInventorySubscription);

            UIDefinitionSpawner.DespawnDefinition(constructionCostsContainer);
        }
        #endregion Methods
    }
}
