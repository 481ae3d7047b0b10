/*
 * Shows a world marker for a resource slot, with the resource's sprite and a name tooltip. The
 * marker is visible only while the slot entity has no EntityOccupiedByComponent. Setup does
 * nothing when it is already bound to the same entity. ResetPooledUI clears currentEntity so the
 * next Setup rebuilds the marker.
 */
using Components;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.Data;
using SharedData.Data;

using Service.EntityManager;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Leopotam;
using Data;
using GentlyUI;
using Service.Building;
using Service.Expedition;
using Service.IngameUI;
using Service.POI;
using Service.UIData;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class WorldUI_ResourceSlot : WorldUI
    {
        [InjectService]
        IAssetService assetService;

        IDataSubscription occupiedSubscription;

        public virtual void Setup(int resourceSlotEntity, int resourceSlotResourceID, Vector3 worldPosition, Bounds bounds)
        {
            // Skips the whole rebuild when the marker already shows this entity. Without this
            // check, repeated calls would resubscribe and respawn the tooltip data each time.
            if(
                !currentEntity.HasValue
                || currentEntity.Value != resourceSlotEntity
            ){
                // The same resource ID is used for both the sprite and the resource record that
                // supplies the tooltip title.
                var icon = assetService.GetSprite(resourceSlotResourceID);
                IngameResource resource = assetService.GetResourceByRandomID(resourceSlotResourceID);

                Setup(resourceSlotEntity, worldPosition, icon, bounds);
                
                // Releases the subscription from the previous entity before the new one is
                // created.
                RemoveListener();

                // Sets the initial visibility from a direct occupation check, passing false as the
                // second argument. The callbacks below pass true.
                if (((EZEcsWorld)EcsWorld.GetPackedWorld(resourceSlotEntity)).HasEntityOccupiedByComponent(resourceSlotEntity))
                {
                    AllowToShow(false, false);
                }
                else
                {
                    AllowToShow(true, false);
                }

                // Adding or changing the occupation component hides the marker, and removing it
                // shows the marker again.
                occupiedSubscription = dataService.SubscribeToComponent<EntityOccupiedByComponent>(
                    this,
                    resourceSlotEntity,
                    OnOccupationActivated,
                    OnOccupationActivated,
                    OnOccupationDeactivated
                );

                // Every slot uses the same description hash; only the icon and title vary by
                // resource.
                SetTooltip(typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData
                {
                    icon = icon,
                    title = resource.ui.nameLocaHash,
                    description = -1660609476
                });
            }
        }

        void RemoveListener()
        {
            if (occupiedSubscription != null)
            {
                occupiedSubscription.Unsubscribe();
                occupiedSubscription = null;
            }
        }

        void OnOccupationActivated(int entity, EntityOccupiedByComponent comp)
        {
            AllowToShow(false, true);
        }

        void OnOccupationDeactivated(int entity)
        {
            AllowToShow(true, true);
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            RemoveListener();
            // Clearing currentEntity makes the guard in Setup fail on reuse, even if the same
            // entity comes back.
            currentEntity = null;
        }
    }
}
