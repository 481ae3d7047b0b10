/*
 * Distributes a zone's available professionals among its worker buildings. Four tag filters feed
 * per-profession linked lists: priority buildings, empty buildings, buildings needing workers and
 * staffed buildings. Their in/out queues are folded into those lists at the start of Run, and any
 * change there or in the zone's profession counts sets recalculate. A recalculation fills priority
 * buildings first, then gives empty buildings one worker each, then spreads the rest over
 * buildings that need workers. It ends by removing workers at random where more are in use than
 * the counts allow. Pending assignments sit on list nodes until ApplyWorkerChanges hands them to
 * the worker and zone profession services.
 */
using Components;
using Leopotam.EcsLite;
using Service;
using Service.EntityManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Systems
{
    public partial class WorkerDistributionSystem2 : DefaultSystem<EZEcsWorld>
    {
        public WorkerDistributionSystem2(EZEcsWorld world) : base(world)
        {
            // Every profession id from the asset service gets an empty list in each of the four
            // dictionaries up front, so later lookups by allowedProfession find a list. A building
            // whose profession id is missing from them would make the dictionary indexer throw.
            professionsWithNoWorkers = new Queue<int>();
            professionAmount = assetService.GetProfessionsAmount();
            buildingsThatNeedSettlersByProfession = new Dictionary<int, LinkedList<DistributionData>>(professionAmount);
            priorityBuildingsByProfession = new Dictionary<int, LinkedList<DistributionData>>(professionAmount);
            emptyProductionBuildingsByProfession = new Dictionary<int, LinkedList<DistributionData>>(professionAmount);
            buildingsByProfession = new Dictionary<int, LinkedList<DistributionData>>(professionAmount);
            foreach (var profession in assetService.GetAllProfessions())
            {
                buildingsThatNeedSettlersByProfession[profession.professionID] = new LinkedList<DistributionData>();
                emptyProductionBuildingsByProfession[profession.professionID] = new LinkedList<DistributionData>();
                priorityBuildingsByProfession[profession.professionID] = new LinkedList<DistributionData>();
                buildingsByProfession[profession.professionID] = new LinkedList<DistributionData>();
            }
            professionsInUse = zoneProfessionService.GetProfessionsInUse(world.ZoneID);
            professionsCount = zoneProfessionService.GetProfessionCounts(world.ZoneID);
            // A change to the profession counts only raises recalculate; the actual redistribution
            // waits for the next Run.
            professionsCount.SubscribeTo(this, (data) => { recalculate = true; }, true);
        }

        public override void Destroy(EcsSystems systems)
        {
            
        }

        public override void PreInit(EcsSystems systems)
        {
            filterBuildingsWithoutProfs = world
                .Filter<WorkersComponent>()
                .TagsSet(1374926405665ul)
                .TagsNotSet(6442451073ul)
                .End();
            filterBuildingThatNeedProfs = world
                .Filter<WorkersComponent>()
                .TagsSet(275414777889ul)
                .TagsNotSet(6442451073ul)
                .End();
            filterBuildingsWithProfs = world
                .Filter<WorkersComponent>()
                .TagsSet(536870945ul)
                .TagsNotSet(1105954078849ul)
                .End();
            filterBuildingsWithPriority = world
                .Filter<WorkersComponent>()
                .TagsSet(9007474669518881ul)
                .TagsNotSet(6442451073ul)
                .End();

            filterBuildingThatNeedProfs.DEBUG_SetName(GetType().Name + ".filterBuildingWithWorkers." + world.WorldArrayIdx);
            filterBuildingsWithoutProfs.DEBUG_SetName(GetType().Name + "filterBuildingsWithoutProfs." + world.WorldArrayIdx);
            filterBuildingsWithProfs.DEBUG_SetName(GetType().Name + "filterBuildingsWithProfs." + world.WorldArrayIdx);
            filterBuildingsWithPriority.DEBUG_SetName(GetType().Name + "filterBuildingsWithPriority." + world.WorldArrayIdx);

            // The in/out tracking enabled here supplies the HasChanges flags and the added/removed
            // queues that ScanForNewOrRemovedFilterEntities reads. Each filter feeds exactly one
            // dictionary there.
            filterInOutNeedsProfs = filterBuildingThatNeedProfs.EnableInOut(true);
            filterInOutWithoutProf = filterBuildingsWithoutProfs.EnableInOut(true);
            filterInOutWithProfs = filterBuildingsWithProfs.EnableInOut(true);
            filterInOutPriority = filterBuildingsWithPriority.EnableInOut(true);
        }

        public override void Init(EcsSystems systems)
        {
            
        }

        /// <summary>
        /// A building's entry in one of the per-profession lists. Equality and hashing use only
        /// entity, so two values for the same building compare equal whatever their addAmount.
        /// addAmount counts workers assigned during the current pass but not yet applied.
        /// </summary>
        private struct DistributionData : IEquatable<DistributionData>, IEqualityComparer<DistributionData>
        {
            public int entity, professionId;
            public int addAmount;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool Equals(DistributionData x, DistributionData y)
            {
                return x.entity == y.entity;
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public int GetHashCode(DistributionData obj)
            {
                return obj.GetHashCode();
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool Equals(DistributionData other)
            {
                return Equals(this, other);
            }

            public DistributionData(int entity, int professionId)
            {
                this.entity = entity;
                this.addAmount = 0;
                this.professionId = professionId;
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public override int GetHashCode()
            {
                return entity.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj is DistributionData data)
                {
                    return entity == data.entity;
                }
                return base.Equals(obj);
            }
        }
        
        /// <summary>
        /// All four groups are refreshed together as soon as any filter reports changes. A filter
        /// with empty queues just has them cleared. Priority buildings are inserted at the front of
        /// their list, so new ones are reached first when that list is next walked from First.
        /// </summary>
        private void ScanForNewOrRemovedFilterEntities()
        {
            if (filterInOutWithoutProf.HasChanges || 
                filterInOutWithProfs.HasChanges || 
                filterInOutNeedsProfs.HasChanges || 
                filterInOutPriority.HasChanges)
            {
                recalculate = true;
                GroupNewRemovedBuildings(filterInOutPriority, priorityBuildingsByProfession, true);
                GroupNewRemovedBuildings(filterInOutWithoutProf, emptyProductionBuildingsByProfession, false);
                GroupNewRemovedBuildings(filterInOutNeedsProfs, buildingsThatNeedSettlersByProfession, false);
                GroupNewRemovedBuildings(filterInOutWithProfs, buildingsByProfession, false);
            }
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            ScanForNewOrRemovedFilterEntities();

            if (recalculate)
            {
                RecalculateAllBuildings();
                recalculate = false;
            }

            // Scanning again after the recalculation catches filter changes that appeared
            // meanwhile. They set recalculate back to true after the reset above, so they are
            // handled next frame instead of being lost.
            ScanForNewOrRemovedFilterEntities();
        }

        /// <summary>
        /// The profession is read from the entity's current WorkersComponent. A removed entity must
        /// therefore still carry the allowedProfession it was added with, or the search below looks
        /// in the wrong list and removes nothing. Removal is a linear scan that drops only the
        /// first node for that entity.
        /// </summary>
        private void GroupNewRemovedBuildings(FilterInOutData filterInOutData, 
            Dictionary<int, LinkedList<DistributionData>> groups, bool addFront)
        {
            if (filterInOutData.HasEntitiesInNewQueue())
            {
                foreach (var entity in filterInOutData.added)
                {
                    var workerComponent = world.GetWorkersComponent(entity);
                    var locations = groups[workerComponent.allowedProfession];
                    if (addFront)
                    {
                        locations.AddFirst(new DistributionData(entity, workerComponent.allowedProfession));
                    }
                    else
                    {
                        locations.AddLast(new DistributionData(entity, workerComponent.allowedProfession));
                    }
                }
            }

            if (filterInOutData.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in filterInOutData.removed)
                {
                    var workerComponent = world.GetWorkersComponent(entity);
                    LinkedList<DistributionData> locations = groups[workerComponent.allowedProfession];
                    for (var node = locations.First; node != null; node = node.Next)
                    {
                        if (node.Value.entity == entity)
                        {
                            locations.Remove(node);
                            break;
                        }
                    }
                }
            }
            
            // Both queues are cleared after processing, so each add or removal reaches the lists
            // once.
            filterInOutData.ClearQueues();
        }

        /// <summary>
        /// Runs in three stages. First, each profession with priority buildings starts at mode 0.
        /// Second, every profession that has empty buildings starts at mode 1. Third, every
        /// profession runs from mode 1 and then has surplus workers trimmed. Each call to
        /// TryToAssignWorkerToBuilding asks the zone service again for available professionals, so
        /// earlier stages leave fewer for later ones.
        /// </summary>
        private void RecalculateAllBuildings()
        {
            var professions = assetService.GetAllProfessionIDs();
            foreach (var professionId in professions)
            {
                if (priorityBuildingsByProfession[professionId].Count > 0)
                {
                    TryToAssignWorkerToBuilding(professionId, 0, 0);
                }

                if (emptyProductionBuildingsByProfession[professionId].Count > 0)
                {
                    professionsWithNoWorkers.Enqueue(professionId);
                }
            }

            // The queue only carries profession ids between the two loops and is empty again when
            // this loop finishes.
            while (professionsWithNoWorkers.TryDequeue(out var profession))
            {
                TryToAssignWorkerToBuilding(profession, 1, 1);
            }
            
            foreach (var professionId in professions)
            {
                RecalculateDistributionForProfession(professionId, true);
            }
        }

        private void RecalculateDistributionForProfession(int professionId, bool excludePriority)
        {
            // With excludePriority set, assignment starts at mode 1, so the priority lists served
            // in the first stage are not walked again.
            TryToAssignWorkerToBuilding(professionId, excludePriority ? 1 : 0, 2);
            TryToRemoveWorkerFromBuilding(professionId);
        }

        /// <summary>
        /// Acts only when professionsInUse reports more workers than professionsCount for this
        /// profession; a profession missing from professionsCount reads as 0 allowed. Each step
        /// picks a random node (int Random.Range excludes the upper bound), walks to it from First,
        /// and lowers that building by one worker. When _ChangeWorkerAmount returns 0, the building
        /// leaves buildingsByProfession. For example, 5 in use and 3 allowed give removeAmount 2:
        /// two random decrements, possibly on the same building. The loop stops early if the list
        /// empties.
        /// </summary>
        private void TryToRemoveWorkerFromBuilding(int professionId)
        {
            if (professionsInUse.Value.TryGetValue(professionId, out var workersUsed))
            {
                professionsCount.Value.TryGetValue(professionId, out var workersMax);
                if (workersUsed > workersMax)
                {
                    var removeAmount = workersUsed - workersMax;
                    LinkedList<DistributionData> productionBuildings = buildingsByProfession[professionId];
                    var buildingCount = productionBuildings.Count;
                    
                    while (removeAmount > 0 && buildingCount > 0)
                    {
                        var randomIndex = Random.Range(0, buildingCount);
                        var node = productionBuildings.First;
                        for (; randomIndex > 0; randomIndex--)
                        {
                            node = node.Next;
                        }
                        DistributionData productionBuilding = node.Value;
                        
                        if (workerService._ChangeWorkerAmount(productionBuilding.entity, professionId, -1, world) == 0)
                        {
                            productionBuildings.Remove(node);
                            buildingCount = productionBuildings.Count;
                        }
                        removeAmount--;
                    }
                }
            }
        }

        /// <summary>
        /// Walks building groups in mode order, 0 priority, 1 empty and 2 needing workers, handing
        /// out this profession's available professionals. Nothing happens when none are available.
        /// </summary>
        private void TryToAssignWorkerToBuilding(int professionId, int initialMode = 0, int maxMode = 2)
        {
            var professionAmount = zoneProfessionService.GetAvailableProfessionals(world.ZoneID, professionId);
            if(professionAmount == 0)
                return;
            
            var professionBuildingsWithPriority = priorityBuildingsByProfession[professionId];
            var professionBuildingsWithoutProfessionals = emptyProductionBuildingsByProfession[professionId];
            var professionBuildings = buildingsThatNeedSettlersByProfession[professionId];
            LinkedList<DistributionData> currentBuildings = null;
            int currentBuildingAmount = 0;

            // mode starts one below initialMode because NextMode increments before it tests a
            // case.
            var mode = initialMode - 1;
            // Selects the next group with entries and sets currentBuildings and
            // currentBuildingAmount; mode 2 is taken even when its list is empty. The bound is
            // checked before the increment, so a mode equal to maxMode can still step once
            // further. For example, with initialMode 1 and maxMode 1, finishing mode 1 moves on to
            // mode 2. Beyond mode 2 no case matches and the method returns false.
            bool NextMode()
            {
                while (mode <= maxMode)
                {
                    switch (++mode)
                    {
                        case 0:
                        {
                            if (professionBuildingsWithPriority.Count > 0)
                            {
                                currentBuildingAmount = professionBuildingsWithPriority.Count;
                                currentBuildings = professionBuildingsWithPriority;
                                return true;
                            }
                            break;
                        }
                        case 1:
                        {
                            if (professionBuildingsWithoutProfessionals.Count > 0)
                            {
                                currentBuildingAmount = professionBuildingsWithoutProfessionals.Count;
                                currentBuildings = professionBuildingsWithoutProfessionals;
                                return true;
                            }
                            break;
                        }
                        case 2:
                        {
                            currentBuildingAmount = professionBuildings.Count;
                            currentBuildings = professionBuildings;
                            return true;
                        }
                    }
                }
                return false;
            }

            bool hasBuildings = NextMode();
            if(!hasBuildings)
                return;

            int buildingsUsed = 0;
            int buildingsUsedSkipCount = 0;
            // Each turn takes the first node and appends it at the end, so the list rotates and
            // its order carries over to later calls. The loop ends when professionals run out, or
            // when every building of the current group was found full in one pass
            // (buildingsUsedSkipCount reaching currentBuildingAmount).
            while(hasBuildings && professionAmount > 0 && buildingsUsedSkipCount < currentBuildingAmount)
            {
                LinkedListNode<DistributionData> node = currentBuildings.First;
                DistributionData distributionData = node.Value;
                currentBuildings.Remove(node);
                int buildingEntity = distributionData.entity;
                
                WorkersComponent workersComponent = world.GetWorkersComponent(buildingEntity);
                // freeSpace is the building's current workers plus those already pending in this
                // pass; it equals targetAmount when the building is full.
                var freeSpace = distributionData.addAmount + workersComponent.currentWorkerAmount;
                if (freeSpace == workersComponent.targetAmount)
                {
                    //Building is full => skip this building
                    buildingsUsedSkipCount++;
                    buildingsUsed++;
                    currentBuildings.AddLast(distributionData);
                    // A pass that ends on a full building after seeing at least one with room
                    // starts a new pass. Modes 0 and 1 then apply their pending changes and switch
                    // group, while mode 2 keeps rotating the same list.
                    if (buildingsUsed >= currentBuildingAmount && buildingsUsedSkipCount < currentBuildingAmount)
                    {
                        buildingsUsedSkipCount = 0;
                        buildingsUsed = 0;
                        if (mode < 2)
                        {
                            ApplyWorkerChanges(currentBuildings);
                            hasBuildings = NextMode();
                        }
                    }
                    continue;
                }

                //Amount of professionals - but chunk them by the amount of available buildings
                int maxWorkersPerBuilding = mode == 1 ? 1 : (int) Mathf.Ceil((float) professionAmount / (currentBuildingAmount - buildingsUsed));
                // Capping at targetAmount minus freeSpace keeps a building from receiving more
                // than it lacks.
                var assignAmount = Mathf.Min(workersComponent.targetAmount - freeSpace, maxWorkersPerBuilding);
                distributionData.addAmount += assignAmount;
                professionAmount -= assignAmount;
                currentBuildings.AddLast(distributionData);
                buildingsUsed++;
                //All buildings are used, select a new group
                if (buildingsUsed >= currentBuildingAmount)
                {
                    buildingsUsedSkipCount = 0;
                    buildingsUsed = 0;
                    if (mode < 2)
                    {
                        ApplyWorkerChanges(currentBuildings);
                        hasBuildings = NextMode();
                    }
                }
            }
            
            // Applies what is still pending in the group in use when the loop stops; groups left
            // earlier were applied when the mode changed.
            ApplyWorkerChanges(currentBuildings);
        }

        /// <summary>
        /// Pushes each node's pending addAmount to the worker service and to the zone's assigned
        /// professionals, then zeroes it. DistributionData is a struct, so the changed copy must be
        /// written back into node.Value. Otherwise the node would keep its addAmount and apply it
        /// again on the next call.
        /// </summary>
        private void ApplyWorkerChanges(LinkedList<DistributionData> currentBuildings)
        {
            for (var node = currentBuildings.First; node != null; node = node.Next)
            {
                var e = node.Value;
                
                if (e.addAmount != 0)
                {
                    workerService._ChangeWorkerAmount(e.entity, e.professionId, e.addAmount, world);
                    zoneProfessionService.AssignProfessionals(world.ZoneID, e.professionId, e.addAmount);
                    e.addAmount = 0;
                    node.Value = e;
                    zoneProfessionService._IncreaseProfessionCount(world.ZoneID, e.professionId, e.addAmount, true);
                }
            }
        }
    }
}
