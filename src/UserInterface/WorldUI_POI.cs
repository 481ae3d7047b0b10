/*
 * Shows a world marker for a point of interest. Setup first sets the visuals from whether the POI
 * component has metadata. A POI with metadata gets an inventory-flag subscription, a progress bar
 * and a dark border. A POI without metadata has its flag and bar hidden and a lighter border.
 * Setup then subscribes to POIComponent, so visibility and icon follow the POI's state.
 * RemoveListener releases both subscriptions at the start of Setup and on pool reset.
 */
using Components;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Service.Data;
using Service.EntityManager;
using Service.POI;
using Service.UIData;
using SharedData.Data.POIs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
    public class WorldUI_POI : WorldUI
    {
        [InjectService]
        IEntityManagerService entityManagerService;

        [InjectService]
        IUIDataService uiDataService;

        [InjectService]
        IPOIService poiService;

        [SerializeField]
        GameObject inventoryFlag;
        
        [SerializeField]
        GMImageComponent progressbar;
        
        [SerializeField]
        GMImageComponent border;

        IUnsubscribable stateSubscription;
        IUnsubscribable inventorySubscription;

        public virtual void Setup(int poiEntity, Vector3 worldPosition, Bounds bounds)
        {
            // Drops both subscriptions left from the marker's previous entity before new ones are
            // made.
            RemoveListener();
            
            EZInterWorld interWorld = entityManagerService.GetInterWorld();
            if(interWorld.GetPOIComponent(poiEntity).hasMetadata)
            {
                // The inventory subscription exists only for POIs with metadata. In this branch,
                // inventoryFlag is driven only by OnInventoryChanged.
                inventorySubscription = dataService.SubscribeToComponent<POIInventoryComponent>(
                    this,
                    poiEntity,
                    OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                    OnInventoryChanged,
                    OnInventoryChanged
                );

                var poiMeta = poiService.GetPOI(poiEntity);
                // The float cast avoids integer division. For example, progress 3 out of 12
                // interactions gives a fill of 0.25. currentProgress must hold a value.
                progressbar.fillAmount = (float) poiMeta.currentProgress.Value / poiMeta.eventContainer.totalProgressInteractions;
                progressbar.gameObject.SetActive(true);

                // Takes the shared theme colour and overrides only its alpha, so the border stays
                // partly transparent.
                var color = UIManager.UISettings.GetColor("bg-dark-disabled");
                color.a = 0.94f;
                border.color = color;
            }
            else
            {
                inventoryFlag.SetActive(false);
                progressbar.gameObject.SetActive(false);

                var color = UIManager.UISettings.GetColor("icon-default");
                color.a = 0.78f;
                border.color = color;
            }

            // The base Setup gets a null icon. The real icon is set in OnPOIStateChanged once the
            // state callback runs.
            Setup(poiEntity, worldPosition, null, bounds, false);

            // Creation events pass false and change events pass true. As a result, AllowToShow
            // receives true as its second argument on creation and false on later changes.
            stateSubscription = dataService.SubscribeToComponent<POIComponent>(
                this,
                poiEntity,
                OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (_entity, _poiComponent) => OnPOIStateChanged(_poiComponent, false),
                (_entity, _poiComponent) => OnPOIStateChanged(_poiComponent, true)
            );
        }

        void OnInventoryChanged(int entity, POIInventoryComponent inventoryComp)
        {
            inventoryFlag.SetActive(inventoryComp.HasResources());
        }

        void OnPOIStateChanged(POIComponent poiComponent, bool initialChange)
        {
            // The icon is computed before visibility is updated and applied afterwards. Every
            // state change therefore refreshes it.
            var icon = GetIcon();

            // An UNLOCKED POI is shown only when it has metadata. An INACTIVE POI is always shown.
            // Any other state hides the marker, and passes false as the second argument in every
            // case.
            if (poiComponent.poiState == POIState.UNLOCKED)
            {
                if (poiComponent.hasMetadata)
                {
                    AllowToShow(true, !initialChange);
                }
                else
                {
                    AllowToShow(false, !initialChange);
                }
            }
            else if (poiComponent.poiState == POIState.INACTIVE)
            {
                AllowToShow(true, !initialChange);
            }
            else
            {
                AllowToShow(false, false);
            }

            SetIcon(icon);
        }

        /// <summary>
        /// Reads currentEntity, which the base Setup set, so this method only works after Setup.
        /// The priority order is a resource-production POI, then a metadata POI with its own icon,
        /// then the generic "loadVehicle" icon.
        /// </summary>
        Sprite GetIcon()
        {
            var interWorld = entityManagerService.GetInterWorld();
            var poiComponent = interWorld.GetPOIComponent(currentEntity.Value);

            Sprite icon;
            
            if (interWorld.HasPOIResourceProductionComponent(currentEntity.Value))
            {
                icon = UIData.UIIcons.GetIconSprite("resourcePOI");
            }
            else if (poiComponent.hasMetadata)
            {
                icon = uiDataService.GetPOIIcon(currentEntity.Value, true);
            }
            else
            {
                icon = UIData.UIIcons.GetIconSprite("loadVehicle");
            }

            return icon;
        }

        void RemoveListener()
        {
            dataService.UnsubscribeAndSetNull(ref stateSubscription);
            dataService.UnsubscribeAndSetNull(ref inventorySubscription);
        }

        /// <summary>
        /// The base reset runs first, and then both data subscriptions are released.
        /// </summary>
        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            RemoveListener();
        }
    }
}
