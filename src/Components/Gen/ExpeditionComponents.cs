// Components of the world between the zones: points of interest and their ruin sets, expedition
// interactables, vehicles near them, trading and trade routes.
using System.Collections.Generic;
using Data;
using Graph.POIGraph.Data;
using Graph.POIGraph.Events;
using Graph.POIGraph.Requirements;
using Graph.POIGraph.Trigger;
using SharedData.Data.POIs;
using SharedData.Data.RuinSets;
using UnityEngine;
using Transform = Graph.POIGraph.Data.Transform;

namespace Components
{
    public struct POIComponent
    {
        public int poiId;
        public POIState poiState;
        public int sectorID;
        public bool hasMetadata;
        public bool wasAutoSolved;
    }

    /// <summary>
    /// An object of a POI the explorers can interact with; the offsets are where they stand to do
    /// so, relative to the object.
    /// </summary>
    public struct POIInteractableComponent
    {
        public string interactableID;
        public List<Vector3> interactionOffsets;
        public bool isClickable;
    }

    /// <summary>
    /// The resources stored at a POI.
    /// </summary>
    public struct POIInventoryComponent
    {
        public ResourceAmount[] inventory;

        public bool HasResources()
        {
            if (inventory == null)
            {
                return false;
            }

            for (int i = 0; i < inventory.Length; i++)
            {
                if (inventory[i].Amount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public int GetResourceAmount(int resourceID)
        {
            int amount = 0;
            if (inventory != null)
            {
                for (int i = 0; i < inventory.Length; i++)
                {
                    if (inventory[i].ResourceID == resourceID)
                    {
                        amount += inventory[i].Amount;
                    }
                }
            }

            return amount;
        }

        /// <summary>
        /// Adds each resource to its entry, or as a new entry.
        /// </summary>
        public void AddResources(List<ResourceAmount> resources)
        {
            var entries = new List<ResourceAmount>(inventory ?? System.Array.Empty<ResourceAmount>());
            for (int i = 0; i < resources.Count; i++)
            {
                int index = entries.FindIndex(entry => entry.ResourceID == resources[i].ResourceID);
                if (index < 0)
                {
                    entries.Add(resources[i]);
                }
                else
                {
                    var entry = entries[index];
                    entry.IncreaseAmount(resources[i].Amount);
                    entries[index] = entry;
                }
            }

            inventory = entries.ToArray();
        }

        /// <summary>
        /// Adds the resource to its entry, or as a new entry.
        /// </summary>
        public void AddResource(ResourceAmount resourceAmount)
        {
            if (inventory != null)
            {
                for (int i = 0; i < inventory.Length; i++)
                {
                    if (inventory[i].ResourceID == resourceAmount.ResourceID)
                    {
                        inventory[i].IncreaseAmount(resourceAmount.Amount);
                        return;
                    }
                }
            }

            var entries = new List<ResourceAmount>(inventory ?? System.Array.Empty<ResourceAmount>());
            entries.Add(resourceAmount);
            inventory = entries.ToArray();
        }

        /// <summary>
        /// Takes the amount out of the resource's entries, none below zero; an emptied entry stays
        /// with amount 0.
        /// </summary>
        public void RemoveResource(ResourceAmount resourceAmount)
        {
            if (inventory == null)
            {
                return;
            }

            int left = resourceAmount.Amount;
            for (int i = 0; i < inventory.Length && left > 0; i++)
            {
                if (inventory[i].ResourceID != resourceAmount.ResourceID || inventory[i].Amount <= 0)
                {
                    continue;
                }

                int removed = Mathf.Min(left, inventory[i].Amount);
                inventory[i].IncreaseAmount(-removed);
                left -= removed;
            }
        }
    }

    /// <summary>
    /// A POI that produces resources over time.
    /// </summary>
    public struct POIResourceProductionComponent
    {
        public float timeUntilNextSpawn;
        public bool allMaxCapsReached;
    }

    /// <summary>
    /// A trigger area of a POI and the entities currently inside it.
    /// </summary>
    public struct POITriggerAreaComponent
    {
        public TriggerArea triggerArea;
        public Bounds bounds;
        public Vector3 poiLocation;
        public Quaternion poiRotation;
        public List<int> entitiesWithin;
    }

    /// <summary>
    /// An interactable that moves along a path, carrying child objects with it.
    /// </summary>
    public struct MovingPOIInteractableComponent
    {
        public List<Transform> path;
        public int currentNodeIndex;
        public bool movingForward;
        public bool stopAtNode;
        public bool loop;
        public float speed;

        /// <summary>
        /// Degrees per second.
        /// </summary>
        public float rotationSpeed;

        public List<TriggerIndexRange> triggerIndexRanges;

        /// <summary>
        /// Child entities and their offset from the moving object.
        /// </summary>
        public Dictionary<int, Transform> childObjects;
    }

    /// <summary>
    /// The interactable a unit is on its way to.
    /// </summary>
    public struct MovingToPOIInteractionComponent
    {
        public int targetEntity;
    }

    /// <summary>
    /// A floating button over an interactable and the events it starts.
    /// </summary>
    public struct ExpeditionFloatingUIComponent
    {
        public List<POIEvent> customEvents;
        public List<Requirement> interactableRequirements;
        public int iconHash;
        public bool isActive;
        public bool isInteractable;
    }

    public struct RuinSetComponent
    {
        public int ruinSetId;
    }

    /// <summary>
    /// A ruin entity of a ruin set and the cells of the set it covers.
    /// </summary>
    public struct RuinSetEntityComponent
    {
        /// <summary>
        /// What a cell of a ruin set holds: how many ruin entities cover it and the ground it had
        /// before.
        /// </summary>
        public class RuinSetCellData
        {
            public int entityCount;
            public byte originalGroundType;
        }

        public RuinVisual.Vector2Byte[] localCells;
    }

    /// <summary>
    /// A part of a ruin visual and the entity it belongs to.
    /// </summary>
    public struct RuinVisualComponent
    {
        public int parent;
        public bool noHighlighting;
    }

    public struct RuinVisualParentComponent
    {
        public List<int> children;
    }

    /// <summary>
    /// The camera spots of the ruin set shown in the main menu.
    /// </summary>
    public struct MainMenuRuinSetComponent
    {
        public List<Transform> cameraLocations;
    }

    /// <summary>
    /// The units near a unit.
    /// </summary>
    public struct UnitProximityComponent
    {
        public List<int> entitiesInProximity;
    }

    /// <summary>
    /// A trade between a vehicle and a trader: the slots offered each way and the trust it costs.
    /// </summary>
    public struct TradeComponent
    {
        public enum TradeType
        {
            NormalTrade = 0,
        }

        public enum TradeState
        {
            Running = 0,
            Finished = 1,
            Completed = 2,
        }

        public int traderID;
        public int vehicleEntity;
        public TradeType tradeType;
        public TradeState state;
        public ResourceAmount[] _incomingSlots;
        public ResourceAmount[] _outgoingSlots;
        public int trustInvolved;
        public bool usingDeal;
    }

    /// <summary>
    /// A vehicle on a trade route and the waypoint it heads for.
    /// </summary>
    public struct TradeRouteComponent
    {
        public int tradeRouteID;
        public int currentWaypoint;
    }

    /// <summary>
    /// A trading post and its trader.
    /// </summary>
    public struct TradingPostComponent
    {
        public int traderID;
    }
}
