// Components of production: recipes and converters, production queues, cell fields, spawners,
// growing resources, inventories and the ground a building changes.
using System;
using System.Collections.Generic;
using Data;
using SharedData.Data.RuinSets;
using UnityEngine;

namespace Components
{
    /// <summary>
    /// A recipe: what goes in, what comes out, how long it takes and the technology it belongs to.
    /// </summary>
    [Serializable]
    public struct ConvertResourceRecipe : IEquatable<ConvertResourceRecipe>
    {
        public ResourceAmount[] inputResources;
        public ResourceAmount[] outputResources;
        public float workTime;
        public int technologyID;

        /// <summary>
        /// The output the UI shows for the recipe: the first output, or the first input with a
        /// negative amount for recipes that only consume.
        /// </summary>
        public ResourceAmount GetOutputAmountForUI()
        {
            if (outputResources != null && outputResources.Length > 0)
            {
                return outputResources[0];
            }

            if (inputResources != null && inputResources.Length > 0)
            {
                return new ResourceAmount(inputResources[0].ResourceID, -inputResources[0].Amount);
            }

            return default;
        }

        public bool SameInputResourcesTypesAs(ConvertResourceRecipe other) => SameTypes(inputResources, other.inputResources);

        public bool SameOutputResourcesTypesAs(ConvertResourceRecipe other) => SameTypes(outputResources, other.outputResources);

        public bool Equals(ConvertResourceRecipe other)
        {
            return technologyID == other.technologyID && workTime == other.workTime
                && SameAmounts(inputResources, other.inputResources) && SameAmounts(outputResources, other.outputResources);
        }

        public override bool Equals(object obj) => obj is ConvertResourceRecipe other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(technologyID, workTime, inputResources?.Length ?? 0, outputResources?.Length ?? 0);

        private static bool SameTypes(ResourceAmount[] a, ResourceAmount[] b)
        {
            int lengthA = a?.Length ?? 0;
            int lengthB = b?.Length ?? 0;
            if (lengthA != lengthB)
            {
                return false;
            }

            for (int i = 0; i < lengthA; i++)
            {
                if (a[i].ResourceID != b[i].ResourceID)
                {
                    return false;
                }
            }

            return true;
        }

        private static bool SameAmounts(ResourceAmount[] a, ResourceAmount[] b)
        {
            if (!SameTypes(a, b))
            {
                return false;
            }

            for (int i = 0, length = a?.Length ?? 0; i < length; i++)
            {
                if (a[i].Amount != b[i].Amount)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// A building that turns resources into others by one of its recipes.
    /// </summary>
    public struct ConvertResourcesComponent
    {
        public ConvertResourceRecipe[] recipes;
        public int currentRecipeIdx;
        public ConvertResourceRecipe currentRecipe;

        /// <summary>
        /// Resource categories whose producers nearby buff this building.
        /// </summary>
        public int?[] proximityBuffs;

        public float housingProximityBuff;
    }

    /// <summary>
    /// What a production building currently makes and how long one cycle takes.
    /// </summary>
    public struct ProductionComponent
    {
        public ResourceAmount[] outputResources;
        public int outputCategoryID;
        public float productionTime;

        /// <summary>
        /// Whether the building makes any (or, with all, every) resource of the list.
        /// </summary>
        public bool _ContainsResourceCategory(List<ResourceAmount> resources, bool all)
        {
            return ProductionOutputs.Contains(outputResources, resources, all);
        }
    }

    /// <summary>
    /// A building whose products the player picks one by one.
    /// </summary>
    public struct ManualProductionComponent
    {
        public int maxQueueElements;
        public bool currentElementInitialized;

        /// <summary>
        /// Everything the building can make, with the resource category of each entry.
        /// </summary>
        public ResourceAmount[] outputResources;
        public int[] outputCategoryIDs;

        public bool _ContainsResourceCategory(List<ResourceAmount> resources, bool all)
        {
            return ProductionOutputs.Contains(outputResources, resources, all);
        }

        /// <summary>
        /// The category of the last product of the building, 0 when it makes nothing.
        /// </summary>
        public int _GetLastOutputCategory()
        {
            return outputCategoryIDs == null || outputCategoryIDs.Length == 0 ? 0 : outputCategoryIDs[outputCategoryIDs.Length - 1];
        }
    }

    internal static class ProductionOutputs
    {
        public static bool Contains(ResourceAmount[] outputs, List<ResourceAmount> resources, bool all)
        {
            if (outputs == null || resources == null || resources.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < resources.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < outputs.Length; j++)
                {
                    if (outputs[j].ResourceID == resources[i].ResourceID)
                    {
                        found = true;
                        break;
                    }
                }

                if (found && !all)
                {
                    return true;
                }

                if (!found && all)
                {
                    return false;
                }
            }

            return all;
        }
    }

    /// <summary>
    /// The queue of products the player ordered; each entry indexes the products of the building.
    /// </summary>
    public struct ProductionQueueComponent
    {
        public List<int> productionIndices;
        public int maxQueueElements;

        public int SlotsLeft => Mathf.Max(0, maxQueueElements - (productionIndices?.Count ?? 0));

        public void AddIdxToSlot(int idx)
        {
            productionIndices ??= new List<int>();
            productionIndices.Add(idx);
        }

        public void RemoveSlotAt(int slot)
        {
            productionIndices.RemoveAt(slot);
        }

        /// <summary>
        /// The first queued entry, -1 when the queue is empty; it is taken off the queue unless
        /// remove is false.
        /// </summary>
        public int NextQueueElement(bool remove = true)
        {
            if (productionIndices == null || productionIndices.Count == 0)
            {
                return -1;
            }

            int idx = productionIndices[0];
            if (remove)
            {
                productionIndices.RemoveAt(0);
            }

            return idx;
        }
    }

    /// <summary>
    /// A field of grid cells a building tends. Added and removed cells are kept aside until the
    /// cell production system has applied them to the terrain and the meshes. An upgraded building
    /// keeps the cells of the old one.
    /// </summary>
    public struct CellProductionComponent : IKeepOnUpgradeComponent
    {
        /// <summary>
        /// Detail mesh ids the terrain keeps per grid cell: one per world unit of a 4 by 4 cell.
        /// </summary>
        private const int DetailMeshIDsPerCell = 16;

        public struct CellPos
        {
            public short x;
            public short y;
        }

        public struct RemovedCell
        {
            public CellPos cellPos;
            public uint meshInstanceID;
        }

        public GroundType[] allowedGroundTypes;
        public int maxCells;
        public int currentSeedTechnology;

        public int cellCount;
        public CellPos[] cellPositions;
        public uint[] meshInstances;
        public float[] ripeness;
        public byte[] originalMeshIDs;

        public int _addedCellCount;
        public int _removedCellCount;
        public RemovedCell[] _removedCells;
        public byte[] _removedCellDetailMeshIDs;

        /// <summary>
        /// The used share of the cells.
        /// </summary>
        public float CellCountFactor => maxCells > 0 ? (float)cellCount / maxCells : 0f;

        public void AddCell(int x, int y, float initialRipeness)
        {
            EnsureCapacity(cellCount + 1);
            cellPositions[cellCount] = new CellPos { x = (short)x, y = (short)y };
            meshInstances[cellCount] = 0;
            ripeness[cellCount] = initialRipeness;
            cellCount++;
            _addedCellCount++;
        }

        public void RemoveCell(int x, int y)
        {
            for (int i = 0; i < cellCount; i++)
            {
                if (cellPositions[i].x != x || cellPositions[i].y != y)
                {
                    continue;
                }

                if (i >= cellCount - _addedCellCount)
                {
                    // Not applied yet, so nothing has to be restored.
                    _addedCellCount--;
                }
                else
                {
                    KeepRemovedCell(i);
                }

                for (int j = i; j < cellCount - 1; j++)
                {
                    cellPositions[j] = cellPositions[j + 1];
                    meshInstances[j] = meshInstances[j + 1];
                    ripeness[j] = ripeness[j + 1];
                    Array.Copy(originalMeshIDs, (j + 1) * DetailMeshIDsPerCell, originalMeshIDs, j * DetailMeshIDsPerCell, DetailMeshIDsPerCell);
                }

                cellCount--;
                return;
            }
        }

        /// <summary>
        /// Mesh instances do not survive a load; pending changes were applied before saving.
        /// </summary>
        public void OnSavegameLoaded()
        {
            EnsureCapacity(cellCount);
            meshInstances = new uint[cellPositions.Length];
            _addedCellCount = 0;
            _removedCellCount = 0;
        }

        private void KeepRemovedCell(int index)
        {
            _removedCells ??= Array.Empty<RemovedCell>();
            _removedCellDetailMeshIDs ??= Array.Empty<byte>();
            if (_removedCells.Length <= _removedCellCount)
            {
                Array.Resize(ref _removedCells, _removedCellCount + 1);
            }

            if (_removedCellDetailMeshIDs.Length < (_removedCellCount + 1) * DetailMeshIDsPerCell)
            {
                Array.Resize(ref _removedCellDetailMeshIDs, (_removedCellCount + 1) * DetailMeshIDsPerCell);
            }

            _removedCells[_removedCellCount] = new RemovedCell { cellPos = cellPositions[index], meshInstanceID = meshInstances[index] };
            Array.Copy(originalMeshIDs, index * DetailMeshIDsPerCell, _removedCellDetailMeshIDs, _removedCellCount * DetailMeshIDsPerCell, DetailMeshIDsPerCell);
            _removedCellCount++;
        }

        private void EnsureCapacity(int count)
        {
            cellPositions ??= Array.Empty<CellPos>();
            meshInstances ??= Array.Empty<uint>();
            ripeness ??= Array.Empty<float>();
            originalMeshIDs ??= Array.Empty<byte>();
            if (cellPositions.Length < count)
            {
                Array.Resize(ref cellPositions, count);
            }

            if (meshInstances.Length < count)
            {
                Array.Resize(ref meshInstances, count);
            }

            if (ripeness.Length < count)
            {
                Array.Resize(ref ripeness, count);
            }

            if (originalMeshIDs.Length < count * DetailMeshIDsPerCell)
            {
                Array.Resize(ref originalMeshIDs, count * DetailMeshIDsPerCell);
            }
        }
    }

    /// <summary>
    /// The preview entity of the cell production mode and the building it edits.
    /// </summary>
    public struct CellProductionModeComponent
    {
        public int buildingEntity;
    }

    /// <summary>
    /// A building that uses up entities of its surroundings to make resources.
    /// </summary>
    public struct ConsumeEntityComponent
    {
        public ResourceAmount[] outputResources;
        public float defaultWorkTime;
    }

    /// <summary>
    /// A building that creates entities, e.g. vehicles, one definition after the other.
    /// </summary>
    public struct SpawnEntityComponent
    {
        /// <summary>
        /// An entity the building can spawn and the technology that unlocks it.
        /// </summary>
        public struct PossibleSpawn
        {
            public int entityDefinitionID;
            public int neededTechnology;
        }

        public PossibleSpawn[] possibleEntitySpawns;
        public int currentDefintionID;
        public float defaultWorkTime;
        public bool spawnAtBuildingCenter;
        public GroundType[] allowedSpawnGroundTypes;
        public HashSet<int> allowedSpawnGroundTypesHashSet;
        public Vector3? currentSpawnPosition;
        public int spawnEntity;
    }

    /// <summary>
    /// Lets a resource grow children of the given definitions around it over time.
    /// </summary>
    public struct SpawnChildEntityComponent
    {
        public int[] entityDefinitions;
        public int childCount;
        public float spawnRadius;
        public float spawnTime;
        public float currentSpawnTime;
        public GroundType[] allowedGroundTypes;
    }

    /// <summary>
    /// A resource that grows to full size over growTime seconds.
    /// </summary>
    public struct GrowComponent
    {
        public float growTime;
        public float currentGrowTime;

        /// <summary>
        /// The share of growTime a new resource starts with.
        /// </summary>
        public float initialGrowValue;
    }

    /// <summary>
    /// Resources an entity waits for before it can continue.
    /// </summary>
    public struct ResourceRequirementsComponent
    {
        public ResourceAmount[] neededResources;

        public void SetResources(ResourceAmount[] resources)
        {
            neededResources = resources;
        }
    }

    /// <summary>
    /// Marks buildings that clean polluted resources nearby.
    /// </summary>
    public struct ResourceCleanerComponent
    {
    }

    public struct NeedsResourceCleaningComponent
    {
        public bool hasCleanerInRadius;
    }

    /// <summary>
    /// What the settlers living in a building consume from its inventory.
    /// </summary>
    public struct SettlerInventoryConsumptionComponent
    {
        public struct Consumption
        {
            public int resourceID;
            public float amountPerSecondAdult;
            public float amountPerSecondChild;

            /// <summary>
            /// Demand built up but not yet taken, below one unit.
            /// </summary>
            public float _currentAmount;
        }

        public Consumption[] consumption;

        /// <summary>
        /// Settlers die when what they need is missing.
        /// </summary>
        public bool killIfNotAvailable;
    }

    /// <summary>
    /// An inventory of slots: slotCount resource slots followed by itemSlotCount item slots. On an
    /// upgrade, and after loading when the definition's slot counts changed, the slots take the new
    /// counts and keep the old contents that fit.
    /// </summary>
    public struct SlotBasedInventoryComponent : IUpgradeableComponent, IAfterLoad
    {
        public int slotCount;
        public int itemSlotCount;

        [SerializeField] private ResourceAmount[] slots;

        public int TotalSlotCount => slotCount + itemSlotCount;

        public int ItemStartSlot => slotCount;

        /// <summary>
        /// Sizes the slots to the slot counts, keeping what fits.
        /// </summary>
        public void Init()
        {
            if (slots == null)
            {
                slots = new ResourceAmount[TotalSlotCount];
            }
            else if (slots.Length != TotalSlotCount)
            {
                Array.Resize(ref slots, TotalSlotCount);
            }
        }

        /// <summary>
        /// Changes the slot counts; the inventory is empty afterwards.
        /// </summary>
        public void UpgradeInventory(int newSlotCount, int newItemSlotCount)
        {
            slotCount = newSlotCount;
            itemSlotCount = newItemSlotCount;
            slots = new ResourceAmount[TotalSlotCount];
        }

        public ResourceAmount GetSlotData(int slot) => slots[slot];

        /// <summary>
        /// Puts the resource into the slot; an empty slot takes it over, a slot with the same
        /// resource adds the amount.
        /// </summary>
        public void AddToSlot(int slot, ResourceAmount resourceAmount)
        {
            AddToSlot(slot, resourceAmount.ResourceID, resourceAmount.Amount);
        }

        public void AddToSlot(int slot, int resourceID, int amount)
        {
            ref ResourceAmount current = ref slots[slot];
            if (current.ResourceID != resourceID)
            {
                current.Clear(resourceID);
            }

            current.IncreaseAmount(amount);
        }

        public void RemoveFromSpecificSlot(int slot, ResourceAmount resourceAmount)
        {
            RemoveFromSpecificSlot(slot, resourceAmount.ResourceID, resourceAmount.Amount);
        }

        public void RemoveFromSpecificSlot(int slot, int resourceID, int amount)
        {
            ref ResourceAmount current = ref slots[slot];
            if (current.ResourceID == resourceID)
            {
                current.IncreaseAmount(-Mathf.Min(amount, current.Amount));
            }
        }

        /// <summary>
        /// Empties the slot and assigns it to the resource; returns the new slot content.
        /// </summary>
        public ResourceAmount ClearSlot(int slot, int resourceID)
        {
            slots[slot].Clear(resourceID);
            return slots[slot];
        }

        /// <summary>
        /// Adds the resource to the slots of its kind (items to the item slots): first onto slots
        /// of the same resource, then into empty slots, each up to maxAmountPerSlot. Returns what
        /// did not fit.
        /// </summary>
        public int AddResource(ResourceAmount resourceAmount, int maxAmountPerSlot, bool isItem)
        {
            int first = isItem ? ItemStartSlot : 0;
            int end = isItem ? TotalSlotCount : slotCount;
            int left = resourceAmount.Amount;
            int resourceID = resourceAmount.ResourceID;

            for (int pass = 0; pass < 2 && left > 0; pass++)
            {
                for (int i = first; i < end && left > 0; i++)
                {
                    ref ResourceAmount current = ref slots[i];
                    bool sameResource = current.ResourceID == resourceID && current.Amount > 0;
                    bool empty = current.Amount == 0;
                    if (pass == 0 ? !sameResource : !empty)
                    {
                        continue;
                    }

                    if (empty)
                    {
                        current.Clear(resourceID);
                    }

                    int added = Mathf.Min(left, maxAmountPerSlot - current.Amount);
                    if (added > 0)
                    {
                        current.IncreaseAmount(added);
                        left -= added;
                    }
                }
            }

            return left;
        }

        public int AddResource(int resourceID, int amount, int maxAmountPerSlot, bool isItem)
        {
            return AddResource(new ResourceAmount(resourceID, amount), maxAmountPerSlot, isItem);
        }

        /// <summary>
        /// Whether the whole amount fits into the slots of its kind, onto slots of the same
        /// resource and into empty slots, each up to maxAmountPerSlot.
        /// </summary>
        public bool CanAddAmount(int resourceID, int amount, int maxAmountPerSlot, bool isItem)
        {
            int first = isItem ? ItemStartSlot : 0;
            int end = isItem ? TotalSlotCount : slotCount;
            int space = 0;
            for (int i = first; i < end; i++)
            {
                ResourceAmount current = slots[i];
                if (current.Amount == 0)
                {
                    space += maxAmountPerSlot;
                }
                else if (current.ResourceID == resourceID)
                {
                    space += Mathf.Max(0, maxAmountPerSlot - current.Amount);
                }
            }

            return space >= amount;
        }

        /// <summary>
        /// The amount of the resource over all slots.
        /// </summary>
        public int GetTotalResourceAmountInInventory(int resourceID)
        {
            int total = 0;
            for (int i = 0; i < TotalSlotCount; i++)
            {
                if (slots[i].ResourceID == resourceID)
                {
                    total += slots[i].Amount;
                }
            }

            return total;
        }

        /// <summary>
        /// Takes the amount of the resource out of the inventory, last slots first; returns the
        /// amount removed.
        /// </summary>
        public int RemoveResource(ResourceAmount resourceAmount)
        {
            return RemoveResource(resourceAmount.ResourceID, resourceAmount.Amount);
        }

        public int RemoveResource(int resourceID, int amount)
        {
            int left = amount;
            for (int i = TotalSlotCount - 1; i >= 0 && left > 0; i--)
            {
                ref ResourceAmount current = ref slots[i];
                if (current.ResourceID != resourceID || current.Amount <= 0)
                {
                    continue;
                }

                int removed = Mathf.Min(left, current.Amount);
                current.IncreaseAmount(-removed);
                left -= removed;
            }

            return amount - left;
        }

        /// <summary>
        /// A copy whose slots can be changed without touching this inventory.
        /// </summary>
        public SlotBasedInventoryComponent CloneInventory()
        {
            var clone = this;
            clone.slots = slots == null ? null : (ResourceAmount[])slots.Clone();
            return clone;
        }

        /// <summary>
        /// This is the new building's inventory; the old building's contents move into it.
        /// </summary>
        public void Upgrade(IUpgradeableComponent oldComponent)
        {
            Init();
            CopySlotsFrom((SlotBasedInventoryComponent)oldComponent);
        }

        /// <summary>
        /// This is the loaded inventory; it takes the slot counts of the current definition.
        /// </summary>
        public void AfterLoad(object definitionComponent)
        {
            var definition = (SlotBasedInventoryComponent)definitionComponent;
            if (slots != null && definition.slotCount == slotCount && definition.itemSlotCount == itemSlotCount)
            {
                return;
            }

            SlotBasedInventoryComponent loaded = this;
            UpgradeInventory(definition.slotCount, definition.itemSlotCount);
            CopySlotsFrom(loaded);
        }

        /// <summary>
        /// Copies resource slots to resource slots and item slots to item slots, as many as fit.
        /// </summary>
        private void CopySlotsFrom(SlotBasedInventoryComponent from)
        {
            if (from.slots == null)
            {
                return;
            }

            int resources = Mathf.Min(slotCount, Mathf.Min(from.slotCount, from.slots.Length));
            for (int i = 0; i < resources; i++)
            {
                slots[i] = from.slots[i];
            }

            int items = Mathf.Min(itemSlotCount, Mathf.Min(from.itemSlotCount, from.slots.Length - from.slotCount));
            for (int i = 0; i < items; i++)
            {
                slots[slotCount + i] = from.slots[from.slotCount + i];
            }
        }
    }

    /// <summary>
    /// The detail meshes a building or ruin paints under its footprint, and what was there before.
    /// </summary>
    public struct ChangeGroundTypeComponent
    {
        public int Width;
        public int Height;
        public byte[] detailMeshIDs;
        public byte[] backupData;

        public int GetCellIndex(int x, int y) => y * Width + x;
    }

    /// <summary>
    /// The ground types of a ruin set in the vegetation world, per local cell; 0xFF marks cells the
    /// ruin set does not change.
    /// </summary>
    public struct RuinSetGroundTypesComponent
    {
        public int Width;
        public int Height;
        public byte[] groundTypes;

        public int GetCellIndex(ref RuinVisual.Vector2Byte cell) => cell.y * Width + cell.x;

        public void InitFrom(ChangeGroundTypeComponent changeGroundType)
        {
            Width = changeGroundType.Width;
            Height = changeGroundType.Height;
            groundTypes = changeGroundType.detailMeshIDs == null ? new byte[Width * Height] : (byte[])changeGroundType.detailMeshIDs.Clone();
        }
    }
}
