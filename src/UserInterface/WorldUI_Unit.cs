/*
 * Shows a world marker above a unit that offers one context action based on what is nearby.
 * Whenever UnitProximityComponent is created or changes, the entities in proximity are scanned in
 * list order and the first match decides the action. A landing stage leads to a zone resource
 * transfer, and a locked POI with metadata leads to an expedition. A POI holding resources leads
 * to a POI transfer, and a trading post leads to trade. The match sets the icon, click callback,
 * tooltip and interactability. With no match, the callback is removed and the marker hidden.
 */
using Components;
using Service.EntityManager;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Leopotam;
using Data;
using Framework;
using Framework.Services;
using Service.Building;
using Service.Data;
using Service.Expedition;
using Service.IngameUI;
using Service.POI;
using UnityEngine.Events;
using Service.Trade;
using UnityEngine;
using UIManager = GentlyUI.UIManager;
using Service.UIData;
using Service.EventService;
using Unity.Mathematics;
using Service.EventService.Events;
using SharedData.Data.POIs;

namespace UserInterface
{
    public class WorldUI_Unit : WorldUI
    {
        [InjectService]
        IEntityManagerService entityManagerService;

        [InjectService]
        IPOIService poiService;

        [InjectService]
        ITradeService tradeService;

        [InjectService]
        IExpeditionService expeditionService;

        [InjectService]
        IIngameUIService ingameUIService;

        IUnsubscribable proximitySubscription;
        
        public virtual void Setup(int entity, Vector3 worldPosition, Bounds bounds)
        {
            // Drops any earlier proximity subscription, so a reused marker follows only the new
            // unit.
            RemoveListener();
            
            var interWorld = entityManagerService.GetInterWorld();

            // The base Setup gets a null icon, because the icon is chosen per match in
            // SetupUnitRelevantUI.
            Setup(entity, worldPosition, null, bounds, true);
            
            proximitySubscription = dataService.SubscribeToComponent<UnitProximityComponent>(
                this,
                entity,
                OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                OnUnitProximityChanged,
                OnUnitProximityChanged
            );
        }

        /// <summary>
        /// The first matching entity wins and the method returns at once. For example, a list of
        /// [trading post, landing stage] offers trade.
        /// </summary>
        void OnUnitProximityChanged(int entity, UnitProximityComponent unitProximityComponent)
        {
            var count = unitProximityComponent.entitiesInProximity.Count;

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    int otherEntity = unitProximityComponent.entitiesInProximity[i];

                    EZInterWorld otherWorld;

                    // The landing-stage test uses the entity definition and runs before the world
                    // lookup. A landing stage therefore matches whichever world it belongs to.
                    if (
                        MWAGlobal.HasEntityDefinitionComponent(otherEntity, out var landingCheck)
                        && landingCheck.entityDefinitionID == ModIndexAccess.building_landingStage
                    ){
                        SetupUnitRelevantUI(UIData.UIIcons.GetIconSprite("doubleArrow"), () => TransferResources_InventoryToZone(entity, otherEntity), -1377760979, true);
                        return;
                    }
                    else if((otherWorld = EcsWorld.GetPackedWorld(otherEntity) as EZInterWorld) is not null)
                    {
                        if(otherWorld.HasPOIComponent(otherEntity, out var poiComponent)){
                            // Relies on enum order: any state declared before UNLOCKED counts as
                            // locked and offers an expedition.
                            if(poiComponent.hasMetadata && poiComponent.poiState < POIState.UNLOCKED)
                            {
                                // The expedition is still shown, but non-interactable with a
                                // different tooltip. This happens when the POI is a bridge under
                                // the "LockBridges" tutorial lock, or when "LockExpeditions" is
                                // active for any POI.
                                if((ingameUIService.IsBridgePOI(otherEntity, poiComponent) && ingameUIService.IsLockedByTutorial("LockBridges")) || ingameUIService.IsLockedByTutorial("LockExpeditions"))
                                {
                                    SetupUnitRelevantUI(UIData.UIIcons.GetIconSprite("expedition"), () => StartExpedition(entity, otherEntity),  385123759, false);
                                    return;
                                }
                                else
                                {
                                    SetupUnitRelevantUI(UIData.UIIcons.GetIconSprite("expedition"), () => StartExpedition(entity, otherEntity),  1273235776, true);
                                    return;
                                }
                            }
                            else if(otherWorld.HasPOIInventoryComponent(otherEntity, out var inventoryComp) && inventoryComp.HasResources())
                            {
                                SetupUnitRelevantUI(UIData.UIIcons.GetIconSprite("doubleArrow"), () => TransferResources_InventoryToPOI(entity, otherEntity),  424048913, true);
                                return;
                            }
                        }
                        else if(otherWorld.HasTradingPostComponent(otherEntity))
                        {
                            SetupUnitRelevantUI(UIData.UIIcons.GetIconSprite("doubleArrow"), () => StartTrade(entity, otherEntity),  720953605, true);
                            return;
                        }
                    }
                }
            }

            // Reached when the list is empty or nothing in it matched. Removing the callback keeps
            // a hidden marker from triggering a stale action.
            RemoveCurrentClickCallback();
            AllowToShow(false);
        }

        void TransferResources_InventoryToZone(int entity, int otherEntity)
        {
            // Uses the landing stage's own world to get the zone ID that the transfer view
            // receives.
            var zone = EcsWorld.GetPackedWorld(otherEntity) as EZEcsWorld;
            uiService.OpenView(CanvasType.Ingame, "TransferResources", new UIView_TransferResources_ZoneData { vehicleEntity = entity, zoneID = zone.ZoneID });
        }

        void TransferResources_InventoryToPOI(int entity, int otherEntity)
        {
            uiService.OpenView(
                CanvasType.Ingame,
                "TransferResources",
                new UIView_TransferResources_POIData
                {
                    vehicleEntity = entity,
                    poiEntity = otherEntity
                }
            );
        }

        void StartTrade(int entity, int otherEntity)
        {
            // The trader ID comes from the trading post component in the inter world.
            var tradingPost = entityManagerService.GetInterWorld().GetTradingPostComponent(otherEntity);
            tradeService.StartTrading(entity, tradingPost.traderID);
        }

        void StartExpedition(int entity, int otherEntity)
        {
            var poiMeta = poiService.GetPOI(otherEntity);
            expeditionService.InitExpedition(entity, poiMeta, false, true);
        }

        /// <summary>
        /// Sets the icon, callback and tooltip, then shows the marker with the default arguments.
        /// Interactable is set last, so locked expeditions are visible but cannot be clicked.
        /// </summary>
        void SetupUnitRelevantUI(Sprite icon, UnityAction clickCallback, int tooltipLocaHash, bool interactable = true){
            SetIcon(icon);
            SetClickCallback(clickCallback);
            SetTooltip(typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData{locaHash = tooltipLocaHash});
            AllowToShow();

            Interactable = interactable;
        }

        void RemoveListener()
        {
            dataService.UnsubscribeAndSetNull(ref proximitySubscription);
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            RemoveListener();
        }
    }
}
