using Components;
using System.Collections.Generic;
using System.Linq;
using Graph.POIGraph;
using Graph.POIGraph.Data;
using Pathfinding;
using UnityEngine;

namespace Service.Expedition
{
    public class ActiveExpedition
    {
        /// <summary>
        /// Keyed per interaction point; stays filled until InvalidateRequirementFulfillmentCache is
        /// called.
        /// </summary>
        private Dictionary<InteractionPoint, bool> requirementFulfilledCache;

        // Dynamic list<index> with index corresponding to index of resource cost array and index corresponding to index of selected item in that cost
        private List<int?> resourceCostIndices;

        public POI.ExpeditionMetaData          expeditionMetaData;
        public int                          vehicle;
        public SlotBasedInventoryComponent  initialVehicleResources;
        public List<int>                    explorerEntities;
        public VehicleLocation              currentVehicleLocation;
        public bool                         sandboxMode;
        

        // Holds the id of the navmesh cut each entity has to copy over their predicted YOffsets.
        public Dictionary<int, int>             navmeshCutIDPerEntity;

        // NodeLinkID's that if depicted as "occupied" for a specific interactable.
        public Dictionary<string, int>          interactableNodeLinkIDs;
        public Dictionary<string, List<string>> interactableNodeLinkGroups;

        // Auto-created NodeLInkID when an interactable gets enabled_walkable,
        // this ID is a dynamic "occupied" NodeLink, Occupying when the player
        // Is standing on the interactable's area.
        public Dictionary<string, List<int>>        autoCreatedNodeLinkIDsPerWalkableInteractable;

        // Holds the inital initialForcedBoundsCenterPerGraphIndex of each graph, per interactable. This is used to revert the graph back
        // to its original form.
        public Dictionary<string, int>          recastGraphIndexPerInteractable;
        public Dictionary<int, Vector3>         initialForcedBoundsCenterPerGraphIndex;

        public Dictionary<string, Item> items;


        public ActiveExpedition(int vehicle, VehicleLocation vehicleLocation, POI.ExpeditionMetaData expeditionMetaData, bool sandboxMode)
        {
            this.vehicle                    = vehicle;
            currentVehicleLocation          = vehicleLocation;
            this.expeditionMetaData         = expeditionMetaData;
            this.sandboxMode                = sandboxMode;
            requirementFulfilledCache       = new Dictionary<InteractionPoint, bool>();
            navmeshCutIDPerEntity           = new Dictionary<int, int>();
            interactableNodeLinkIDs         = new Dictionary<string, int>();
            interactableNodeLinkGroups      = new Dictionary<string, List<string>>();
            autoCreatedNodeLinkIDsPerWalkableInteractable = new Dictionary<string, List<int>>();
            recastGraphIndexPerInteractable = new Dictionary<string, int>();
            initialForcedBoundsCenterPerGraphIndex = new Dictionary<int, Vector3>();
            items = new Dictionary<string, Item>();
            resourceCostIndices = new List<int?>();
            
            // Syncs itemStates with the event container: new items start as Initial, existing
            // states are kept, and states for ids no longer in the container are removed.
            List<Item> eventItems = expeditionMetaData.eventContainer.items;
            var states = new List<string>(expeditionMetaData.itemStates.Keys);
            for (int i = 0, cnt = eventItems.Count; i < cnt; ++i)
            {
                // Items with a repeated id overwrite earlier ones in this.items.
                Item item = expeditionMetaData.eventContainer.items[i];
                this.items[item.id] = item;
                
                // If the item does not already have a value, instantiate the state to initial
                if (!expeditionMetaData.itemStates.TryAdd(item.id, ItemState.Initial))
                    // Otherwise remove it from the states to delete
                    states.Remove(item.id);
            }

            
            // Removal runs after the loop because states was copied from the keys, so the
            // dictionary is not edited while being enumerated.
            for (int i = 0, cnt = states.Count; i < cnt; ++i)
            {
                expeditionMetaData.itemStates.Remove(states[i]);
            }
        }       


        public void CacheRequirementFulfillment(InteractionPoint interactionPoint, bool fulfilled)
        {
            requirementFulfilledCache[interactionPoint] = fulfilled;
        }


        /// <summary>
        /// Returns false with fulfilled set to false when the point has not been cached, so callers
        /// must check the return value to tell "unknown" from "not fulfilled".
        /// </summary>
        public bool GetCachedRequirementFulfillment(InteractionPoint interactionPoint, out bool fulfilled)
        {
            if (requirementFulfilledCache.TryGetValue(interactionPoint, out bool result))
            {
                fulfilled = result;
                return true;
            }
            fulfilled = false;
            return false;
        }


        public void InvalidateRequirementFulfillmentCache()
        {
            requirementFulfilledCache.Clear();
        }

        /// <summary>
        /// Grows the list with nulls up to the index, e.g. index 3 on an empty list adds four
        /// entries and sets only the last. A negative index throws.
        /// </summary>
        public void SetResourceCostIndex(int resourcePackageIndex, int? selectionIndex)
        {
            // Ensure capacity
            if (resourceCostIndices.Count <= resourcePackageIndex)
            {
                for(int i = resourceCostIndices.Count, cnt = resourcePackageIndex+1; i < cnt; ++i)
                    resourceCostIndices.Add((int?) null);
            }
            resourceCostIndices[resourcePackageIndex] = selectionIndex;
        }
        
        public void ResetResourceCostIndex()
        {
            resourceCostIndices.Clear();
        }

        /// <summary>
        /// Indices beyond the list are treated as unselected and return null rather than throwing.
        /// </summary>
        public int? GetResourceCostIndex(int resourcePackageIndex)
        {
            if (resourceCostIndices.Count <= resourcePackageIndex) return null;
            return resourceCostIndices[resourcePackageIndex];
        }
    }
}
