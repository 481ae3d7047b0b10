/*
 * For the current zone, builds one button for each resource type found among the zone's
 * resource-slot entities, labelled with how many slots of that type exist. Slots are shown only
 * once the zone's fog of war has been removed; otherwise they are cleared. Clicking a button
 * cycles through that type's slot entities. If a slot is occupied, the occupying entity is
 * selected; otherwise the camera focuses on the slot. The button list, the type-to-entities map
 * and the per-type focus index are always cleared together. The world stored while spawning is the
 * one the click handler queries.
 */
using System.Collections.Generic;
using UnityEngine;
using GentlyUI.ModularUI;
using Framework.Services;

using Components;

using Systems;

using Leopotam.EcsLite;

using Service.Zone;

using Service.SelectEntity;
using Service.ECSFilter;
using Service.Input;
using Service.Asset;
using Service.Sector;
using Service.ZoneState;
using Service.GameplayCamera;


namespace UserInterface
{
    public partial class UIDef_ResourceSlots : UIDefinitionZone
    {
        [InjectService] private ISelectEntityService selectEntityService;
        [InjectService] private IECSFilterService ecsFilterService;
        [InjectService] private IAssetService assetService;
        [InjectService] private IGameplayCameraService gameplayCameraService;
        [InjectService] private Service.UI.IUIService uiService;
        
        private string resourceSlotUIPath = System.IO.Path.Join("UI", "Elements", "button_valueOutput");

        private List<UIButton> resourceSlots = new();
        /// <summary>
        /// Maps each resource type to its slot entities in the order the filter enumerated them;
        /// SelectNextEntity indexes into these lists.
        /// </summary>
        private Dictionary<int, List<int>> slotEntityMapping = new();

        //which entity is currentlt focused for each resource type
        private Dictionary<int, int> currentFocusedEntities = new();

        public UIDef_ResourceSlots(UIDefinitionContainer container, object data = null) : base(container, data) { }

        private void SpawnResourceSlots()
        {
            // Reset first so the dictionaries are empty; otherwise the Add calls below would throw
            // on keys left from an earlier spawn.
            ResetResourceSlots();
            EcsFilter<FilterTransformComponent> ecsFilter = ecsFilterService.GetResourceSlotsForZone(CurrentZoneID);

            // Kept so SelectNextEntity can check occupancy later without the filter.
            world = (Components.EZEcsWorld)ecsFilter.GetWorld();

            Dictionary<int, int> slotDictionary = new Dictionary<int, int>();
            foreach (var entityTuple in ecsFilter)
            {
                int currentEntity = entityTuple.Item1;
                int type = world.GetResourceSlotComponent(currentEntity).resource;
                // The first entity of a type initializes all three per-type entries together; its
                // focus index starts at 0.
                if (!slotDictionary.ContainsKey(type))
                {
                    slotDictionary.Add(type, 0);
                    slotEntityMapping.Add(type, new List<int>());
                    currentFocusedEntities.Add(type, 0);
                }

                // Example: three slots with resource 5 give slotDictionary[5] = 3, and
                // slotEntityMapping[5] holds those three entities.
                slotDictionary[type]++;
                slotEntityMapping[type].Add(currentEntity);
            }

            foreach (var slot in slotDictionary)
            {
                // One button for each distinct resource type, in the dictionary's enumeration
                // order.
                UIButton resourceSlot = UISpawner<UIButton>.SpawnUI(resourceSlotUIPath, currentContainer);

                var resourceData = assetService.GetSprite(slot.Key);

                resourceSlot.SetIcon(resourceData);
                resourceSlot.SetLabel(ingameUIService.FormatNumberToString(slot.Value));
                // The lambda captures slot.Key from this iteration, so each button cycles only its
                // own type.
                resourceSlot.SetClickCallback(() => SelectNextEntity(slot.Key));
                resourceSlot.SetTooltipData(new TooltipData(resourceSlot.transform as RectTransform, typeof(UIDef_ResourceTooltip), new UIDef_ResourceTooltipData
                {
                    resourceID = slot.Key,
                    resourceDataType = UIResourceOutput.ResourceDataType.Default,
                }));

                resourceSlots.Add(resourceSlot);
            }
        }

        private void SelectNextEntity(int resourceSlotID)
        {
            int countEntities = slotEntityMapping[resourceSlotID].Count;
            int entityToSelect;
            bool isOccupied = false;

            // The index advances before use and wraps with the modulo. Example: with entities [a,
            // b, c] and focus 0, clicks pick b, then c, then a.
            if (countEntities > 1)
            {
                int currentEntity = currentFocusedEntities[resourceSlotID];
                currentEntity = (currentEntity + 1) % countEntities;
                entityToSelect = slotEntityMapping[resourceSlotID][currentEntity];
                currentFocusedEntities[resourceSlotID] = currentEntity;
            }
            else
            {
                // With a single entity it is always chosen and the focus index is left at 0. The
                // list is never empty, because a type only exists once an entity has been added.
                entityToSelect = slotEntityMapping[resourceSlotID][0];
            }

            //Check if it is occupied and select/focus that instead
            if (world.HasEntityOccupiedByComponent(entityToSelect, out EntityOccupiedByComponent eobc))
            {
                // The occupying entity replaces the slot as the target.
                entityToSelect = eobc.occupiedBy;
                isOccupied = true;
            }

            if (isOccupied)
            {
                // An occupied slot selects its occupant through the selection service; a free slot
                // only moves the camera.
                selectEntityService.SelectEntity(entityToSelect, true, false, true);
            }
            else
            {
                gameplayCameraService.FocusEntityWithCamera(entityToSelect);
            }
        }

        private void ResetResourceSlots()
        {
            // Buttons go back to the spawner before the list is cleared, so no spawned button is
            // lost.
            for (int i = 0, count = resourceSlots.Count; i < count; i++)
            {
                UISpawner<UIButton>.ReturnUI(resourceSlots[i]);
            }
            resourceSlots.Clear();

            slotEntityMapping.Clear();
            currentFocusedEntities.Clear();
        }

        protected override void OnZoneChanged()
        {
            // Slots are rebuilt on every zone change while fog of war is removed; otherwise any
            // previous buttons are removed.
            if (zoneService.GetZoneMetaData(CurrentZoneID).IsFogOfWarRemoved())
            {
                SpawnResourceSlots();
            }
            else
            {
                ResetResourceSlots();
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Returns this zone's buttons after the base disposal has run.
            ResetResourceSlots();
        }
    }
}
