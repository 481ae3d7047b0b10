/*
 * Keeps each building's worker target and current worker amount consistent with the zone
 * profession bookkeeping in zoneProfessionService. SetWorkerTarget is the central path: it records
 * the new target, adjusts the requested profession amount, and moves the current amount through
 * SetWorkerAmount and _SetWorkerAmount, which update in-use counts, the timer base value, dirty
 * flags and the ModifiedWorkers and ModifiedWorkersTarget tags. The macro increase and decrease
 * methods walk the per-zone, per-profession cursor in serviceData over the zone's building list,
 * stepping one target by one per success. serviceData must be fetched by OnNewSession or
 * OnSaveGameLoaded, and its per-zone array created by InitializeAfterMapGeneration, before the
 * macro methods run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Data;
using Framework.Services;
using Components;
using Leopotam.EcsLite;
using Service.Building;
using Service.Data;
using Service.EntityManager;
using Service.Timer;
using Service.Worker;
using Service.ZoneProfession;
using Service.ZoneQuery;
using Service.Zone;
using Service.Terrain;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Service.Worker {
    public class WorkerServiceImpl : DORLAREXEcsWorld, IWorkerService {
        [InjectService]
        private IEntityManagerService em;
        
        [InjectService]
        private ITimerService timerService;
        
        [InjectService]
        private IZoneProfessionService zoneProfessionService;

        [InjectService]
        private IZoneQueryService zoneQueryService;

        [InjectService]
        private IEntityManagerService entityManagerService;

        [InjectService]
        private IZoneService zoneService;

        [InjectService]
        private IDataService dataService;

        [InjectService]
        private ITerrainService terrainService;

        [InjectService]
        private IBuildingService buildingService;

        /// <summary>
        /// Fetched from the data service on a new session or save load; holds the macro cursors
        /// that the increase and decrease methods index by zone.
        /// </summary>
        private IWorkerService.ServiceData serviceData;

        public async Task InitializeAsync() {
            await Task.Yield();
        }

        public void OnNewSession() {
            serviceData = dataService.Get<IWorkerService.ServiceData>();
        }

        public async Task OnSaveGameLoaded() {
            serviceData = dataService.Get<IWorkerService.ServiceData>(false);
            await Task.Yield();
        }

        /// <summary>
        /// Must run once zones exist: with no terrain data GetZoneCount returns 0 and the array is
        /// empty, so any later macro call indexes out of range.
        /// </summary>
        public void InitializeAfterMapGeneration() {
            
            var zoneCount = zoneService.GetZoneCount();
            // Replaces any existing array, so every cursor from a previous map is discarded.
            this.serviceData.professionMacroContextsPerZone = new Dictionary<int, IWorkerService.ProfessionMacroTargetContext>[zoneCount];
            for (int zoneID = 0; zoneID < zoneCount; zoneID++) {
                this.serviceData.professionMacroContextsPerZone[zoneID] = new Dictionary<int, IWorkerService.ProfessionMacroTargetContext>();
            }
        }

        /// <summary>
        /// Adds deltaAmount to the current amount, clamps the sum to [0, maxWorkerAmount] and
        /// applies it; for example current 3, max 5 gives 5 for delta +4 and 0 for delta -6.
        /// </summary>
        public int _ChangeWorkerAmount(int workersEntity, int professionID, int deltaAmount, EZEcsWorld world) {
            // Builders on a site that still has costs and a construction component are counted on
            // the construction timer entity, so the workers component is read from that entity
            // instead.
            if (professionID == _ProfessionID.builder && HasBuildingCostsComponent(workersEntity) && HasBuildingConstructionComponent(workersEntity)) {
                var constructor = world.GetBuildingConstructionComponent(workersEntity);
                workersEntity = constructor.constructionTimerEntity;
            }
            ref var workersComp = ref world.GetWorkersComponent(workersEntity);
            var newAmount = workersComp.currentWorkerAmount + deltaAmount;
            var clampedAmount = Mathf.Clamp(workersComp.currentWorkerAmount + deltaAmount, 0, workersComp.maxWorkerAmount);
            this._SetWorkerAmount(workersEntity, world, ref workersComp, professionID, clampedAmount);

            // The clamped value is returned even when it equals the old amount and
            // _SetWorkerAmount skipped the update.
            return clampedAmount;
        }
        /// <summary>
        /// Applies the amount unclamped; force makes _SetWorkerAmount run its bookkeeping even when
        /// the amount is unchanged.
        /// </summary>
        public void SetWorkerAmount(int workersEntity, int professionID, int amount, EZEcsWorld world, bool force = false) {
            ref var workersComp = ref world.GetWorkersComponent(workersEntity);
            this._SetWorkerAmount(workersEntity, world, ref workersComp, professionID, amount, force);
        }

        /// <summary>
        /// Keeps the ModifiedWorkers tag on the entity exactly while its current amount is zero;
        /// callers pass the component after the new amount is written.
        /// </summary>
        private static void CheckWorkerAmountIsZero(EcsWorld world, int workersEntity, WorkersComponent workersComp) {
            if (workersComp.currentWorkerAmount == 0) {
                world.AddTag(workersEntity, _Tags.ModifiedWorkers);
            }
            else {
                world.RemoveTag(workersEntity, _Tags.ModifiedWorkers);
            }
        }

        /// <summary>
        /// Shared path for every worker amount change: adjusts zone in-use counts by the
        /// difference, sets the timer base value to the filled fraction, writes the amount,
        /// refreshes priority professions, marks the component dirty and updates the tags.
        /// </summary>
        private void _SetWorkerAmount(int workersEntity, EZEcsWorld world, ref WorkersComponent workersComp, int professionID, int amount, bool force = false) {
            // Without force an unchanged amount returns before any bookkeeping, so no counts,
            // timer or tags are touched.
            if (!force && amount == workersComp.currentWorkerAmount) {
                return;
            }

            // Builder amounts on a construction site change no profession in-use count; they only
            // move the workers entity to the construction timer for the timer and tag steps below.
            if (professionID == _ProfessionID.builder && HasBuildingCostsComponent(workersEntity)) {
                if (HasBuildingConstructionComponent(workersEntity)) {
                    var constructor = world.GetBuildingConstructionComponent(workersEntity);
                    workersEntity = constructor.constructionTimerEntity;
                }
            }
            else {
                // Only the difference is reported; for example current 2 and amount 5 increases
                // in-use by 3, while amount 1 decreases it by 1.
                if (amount < workersComp.currentWorkerAmount) {
                    // decrease
                    var delta = workersComp.currentWorkerAmount - amount;
                    zoneProfessionService._DecreaseProfessionInUse(world.ZoneID, professionID, delta);
                }
                else {
                    var delta = amount - workersComp.currentWorkerAmount;
                    zoneProfessionService._IncreaseProfessionInUse(world.ZoneID, professionID, delta);
                }
            }


            // The timer runs at the share of filled worker slots, for example 3 of 4 workers gives
            // 0.75.
            timerService.SetBaseValue(workersEntity, (float) amount / (float) workersComp.maxWorkerAmount);
            // The component is written before the priority refresh and dirty mark below.
            workersComp.currentWorkerAmount = amount;

            zoneProfessionService._UpdateRequestedPriorityProfs(world.ZoneID, professionID);

            world.MarkDirtyWorkersComponent(workersEntity);

            // Below target the ModifiedWorkersTarget tag is added; at or above it, the tag is
            // removed; the zero-worker tag check runs in both branches.
            if (amount < workersComp.targetAmount) {
                CheckWorkerAmountIsZero(world, workersEntity, workersComp);
                world.AddTag(workersEntity, _ComfortTags.ModifiedWorkersTarget);
                return;
            }

            world.RemoveTag(workersEntity, _ComfortTags.ModifiedWorkersTarget);
            CheckWorkerAmountIsZero(world, workersEntity, workersComp);
        }

        /// <summary>
        /// Passes storeValue on as storeTarget, so the maximum can also become the stored target
        /// that RestoreWorkerTarget later reapplies.
        /// </summary>
        public void SetWorkerTargetToMax(int buildingEntity, EZEcsWorld world, bool storeValue=false) {
            var workersComp = world.GetWorkersComponent(buildingEntity);
            SetWorkerTarget(buildingEntity, workersComp.maxWorkerAmount, world, storeValue);
        }
        /// <summary>
        /// Spreads amount single-step target increases round-robin over the profession's buildings
        /// in the zone, starting at the saved cursor.
        /// </summary>
        public void IncreaseWorkerTargetForProfession(int zone, int profession, int amount) {
            
            // An empty list returns before the per-zone contexts are read.
            var buildings = zoneQueryService.GetBuildingsForProfession(zone,profession).Value;
            if (buildings.Count == 0) {
                return;
            }
            
            var macroContexts = this.serviceData.professionMacroContextsPerZone[zone];

            // The first macro call for a profession in a zone creates its cursor at index 0.
            if (!macroContexts.TryGetValue(profession, out var context)) {
                context                    = new IWorkerService.ProfessionMacroTargetContext();
                macroContexts[profession] = context;
            }

            var world     = entityManagerService.GetZoneWorld(zone);
            int remaining = amount;
            // The cursor may wrap twice in a row without a successful increment before giving up.
            // Disabled buildings are skipped, and an increase only happens on enabled buildings.
            int oneStrike = 2;
            // Example with 3 buildings, amount 2 and cursor 2: index 2 is raised and the cursor
            // becomes 3, which wraps to 0 and costs one strike; index 0 is raised, the strikes
            // reset to 2, and the loop ends with the cursor at 1.
            while (remaining > 0) {
                if (context.nextBuildingIdx >= buildings.Count) {
                    context.nextBuildingIdx = 0;
                    --oneStrike;
                    if (oneStrike == 0) { //failed 2 full loops with nothing left to increase
                        // Increments already made in this call stay in place; only the rest of
                        // amount is dropped, and the warning carries a stack trace.
                        Debug.LogWarning($"Called increase workertarget for profession[{Debugging.DEBUGONLY_Professions.GetStringFromId(profession)}] with amount {amount}! But couldn't add this amount!\n{new StackTrace(true)}");
                        return;
                    }
                }
                var buildingEntity = buildings[context.nextBuildingIdx];

                // Disabled buildings still advance the cursor but are never raised.
                bool shouldGiveStrike = !world.HasTagAll(buildingEntity, _Tags.DisabledTag);
                if (shouldGiveStrike && TryToIncreaseWorkerTargetForBuilding(world, buildingEntity)) {
                    remaining--;
                    context.lastIncrementedEntity = buildingEntity;
                    oneStrike = 2;
                }

                // The cursor advances after each attempt, so the next call resumes right after the
                // last building visited.
                context.nextBuildingIdx++;
            }
        }

        /// <summary>
        /// Walks the same cursor backwards, lowering one building's target by one per success;
        /// unlike the increase, disabled buildings are not skipped.
        /// </summary>
        public void DecreaseWorkerTargetForProfession(int zone, int profession, int amount) {
            var buildings = zoneQueryService.GetBuildingsForProfession(zone,profession).Value;
            if (buildings.Count == 0) {
                return;
            }
            
            var macroContexts = this.serviceData.professionMacroContextsPerZone[zone];

            if (!macroContexts.TryGetValue(profession, out var context)) {
                context                    = new IWorkerService.ProfessionMacroTargetContext();
                macroContexts[profession] = context;
            }

            var world     = entityManagerService.GetZoneWorld(zone);
            int remaining = amount;
            // A fresh context starts at 0, so the first step always wraps to the last index and
            // costs a strike; starting at 3 leaves two fruitless wraps before giving up, the same
            // as after a success resets it to 2.
            int oneStrike = 3;
            while (remaining > 0) {

                // Decrementing before use makes the first building touched the one just before the
                // cursor, which is the most recently raised one when only increases moved it; for
                // example a cursor left at 1 lowers index 0 first.
                context.nextBuildingIdx--;
                // A cursor past the end, for example after the building list shrank, also wraps to
                // the last index and costs a strike.
                if (context.nextBuildingIdx < 0 || context.nextBuildingIdx >= buildings.Count) {
                    context.nextBuildingIdx = buildings.Count - 1;
                    --oneStrike;
                    if (oneStrike == 0) {
                        Debug.LogWarning($"Called decrease workertarget for profession[{Debugging.DEBUGONLY_Professions.GetStringFromId(profession)}] with amount {amount}! But couldn't remove this amount!");
                        return;
                    }
                }
                var buildingEntity = buildings[context.nextBuildingIdx];
                if (TryToDecreaseWorkerTargetForBuilding(world, buildingEntity)) {
                    remaining--;
                    context.lastDecrementedEntity = buildingEntity;
                    oneStrike = 2;
                }
            }
        }

        /// <summary>
        /// Fails when the target is already at or above the maximum; otherwise raises it by one
        /// through SetWorkerTarget.
        /// </summary>
        private bool TryToIncreaseWorkerTargetForBuilding(EZEcsWorld world, int buildingEntity) {
            var workersComp = world.GetWorkersComponent(buildingEntity);
            if (workersComp.targetAmount >= workersComp.maxWorkerAmount) {
                return false;
            }

            this.SetWorkerTarget(buildingEntity, workersComp.targetAmount + 1, world);

            return true;
        }

        /// <summary>
        /// Fails at a zero target, so targets never go negative through the macro path.
        /// </summary>
        private bool TryToDecreaseWorkerTargetForBuilding(EZEcsWorld world, int buildingEntity) {
            var workersComp = world.GetWorkersComponent(buildingEntity);
            if (workersComp.targetAmount == 0) {
                return false;
            }

            this.SetWorkerTarget(buildingEntity, workersComp.targetAmount - 1, world);
            return true;
        }

        /// <summary>
        /// Uses the building's own allowedProfession as the profession for the amount change.
        /// </summary>
        public void SetWorkerAmount(int workersEntity, int amount, EZEcsWorld world, bool force = false) {
            var workersComp = world.GetWorkersComponent(workersEntity);
            this.SetWorkerAmount(workersEntity, workersComp.allowedProfession, amount, world, force);
        }

        /// <summary>
        /// Reapplies storedTarget without storing it again.
        /// </summary>
        public void RestoreWorkerTarget(int buildingEntity, EZEcsWorld world) {
            ref var workersComp = ref world.GetWorkersComponent(buildingEntity);
            this.SetWorkerTarget(buildingEntity, workersComp.storedTarget, world);
        }

        /// <summary>
        /// Sets a building's target and moves its current amount and the zone profession counts to
        /// match: lowering cuts workers down to the target and releases professionals, raising
        /// takes unassigned professionals up to the new target as far as they last.
        /// </summary>
        public void SetWorkerTarget(int buildingEntity, int newTarget, EZEcsWorld world, bool storeTarget= false, bool decreaseAvailableOnLoweringTarget=true) {
            ref var workersComp = ref world.GetWorkersComponent(buildingEntity);
            // The stored target is written even when the building lacks the WorkersTarget tag and
            // the method returns right after.
            if (storeTarget) {
                workersComp.storedTarget = newTarget;
            }
            
            // Buildings without the WorkersTarget tag keep their target and counts unchanged.
            if (!world.HasTagAll(buildingEntity, _Tags.WorkersTarget)) {
                return;
            }

            // The delta is taken before the target is overwritten; a zero delta skips both
            // branches but still refreshes tags and requests a distribution update.
            var delta = newTarget - workersComp.targetAmount;
            workersComp.targetAmount = newTarget;
            if (delta < 0) {
                //reduce count
                var newCount = workersComp.currentWorkerAmount > newTarget ?  newTarget : workersComp.currentWorkerAmount;
                var countToReduceRemoveFromStack = workersComp.currentWorkerAmount - newCount;

                // reduce count
                this.SetWorkerAmount(buildingEntity, newCount, world);
                
                zoneProfessionService._DecreaseRequestedProfessionAmount(world.ZoneID, workersComp.allowedProfession, -delta);
                if (countToReduceRemoveFromStack > 0) {
                    zoneProfessionService._DecreaseProfessionCount(world.ZoneID, workersComp.allowedProfession, countToReduceRemoveFromStack,true, decreaseAvailableOnLoweringTarget);
                }

                    
                // Reconciliation: if the zone's profession count still exceeds the requested
                // amount, the surplus is removed as well; for example count 7 and requested 5
                // removes 2 more and logs a warning.
                var currentPofCount = zoneProfessionService.GetProfessionCount(world.ZoneID, workersComp.allowedProfession);
                var requested = zoneProfessionService.GetRequestedProfessionAmount(world.ZoneID, workersComp.allowedProfession);
                var shouldBeRemovedCountEquivalent = currentPofCount - requested;

                if (shouldBeRemovedCountEquivalent > 0) {
                    Debug.LogWarning($"DecreaseProf: There was mismatch between profs and requested! [zone:{world.ZoneID} prof:{Debugging.DEBUGONLY_Professions.GetStringFromId(workersComp.allowedProfession)} profs:{currentPofCount} requested:{requested}! decreasing diff from profCount:{shouldBeRemovedCountEquivalent}]");
                    zoneProfessionService._DecreaseProfessionCount(world.ZoneID, workersComp.allowedProfession, shouldBeRemovedCountEquivalent, true, decreaseAvailableOnLoweringTarget);
                }
            }
            else if (delta > 0) {
                //increase count if possible
                var newAvailable = zoneProfessionService.GetAvailableProfessionals(world.ZoneID, _ProfessionID.none);
                // Example: target raised from 2 to 5 with 2 current workers and 1 available
                // assigns 1, while the requested amount still rises by the full delta of 3.
                var countToAssign             = Mathf.Min(newTarget-workersComp.currentWorkerAmount, newAvailable);

                zoneProfessionService.IncreaseRequestedProfessionAmount(world.ZoneID, workersComp.allowedProfession, delta);
                if (countToAssign > 0) {
                    var newAmount = workersComp.currentWorkerAmount +countToAssign;
                    this.SetWorkerAmount(buildingEntity, newAmount, world);

                    // Called after the amount change, so the building already holds the new
                    // workers when the professionals are assigned.
                    zoneProfessionService.AssignProfessionals(world.ZoneID, workersComp.allowedProfession, countToAssign);
                }
            }
            
            
            // The tags are refreshed here because the branches above do not always reach
            // _SetWorkerAmount, for example when nothing could be assigned.
            if(workersComp.currentWorkerAmount<workersComp.targetAmount) {
                world.AddTag(buildingEntity, _ComfortTags.ModifiedWorkersTarget);
            }
            else {
                world.RemoveTag(buildingEntity, _ComfortTags.ModifiedWorkersTarget);
            }
            if (workersComp.currentWorkerAmount == 0) {
                world.AddTag(buildingEntity, _Tags.ModifiedWorkers);
            }
            else {
                world.RemoveTag(buildingEntity, _Tags.ModifiedWorkers);
            }

            // Priority professions are recomputed only for buildings with worker distribution
            // priority; a distribution update is requested for every change.
            if (buildingService.HasBuildingWorkerDistributionPriority(buildingEntity, world, autoSelectConstructionSite:false)) {
                zoneProfessionService._UpdateRequestedPriorityProfs(world.ZoneID, workersComp.allowedProfession);
            }
            zoneProfessionService.RequestWorkerDistributionUpdate(world.ZoneID, workersComp.allowedProfession);
            world.MarkDirtyWorkersComponent(buildingEntity);
        }

        public (int professionID, int workerAmount) GetWorkerTypeAndAmount(int buildingEntity, EZEcsWorld world) {
            var workersComp = world.GetWorkersComponent(buildingEntity);
            return (workersComp.allowedProfession, workersComp.currentWorkerAmount);
        }

        public int GetWorkerAmount(int buildingEntity, EZEcsWorld world) {
            return world.GetWorkersComponent(buildingEntity).currentWorkerAmount;
        }

        /// <summary>
        /// Reads the amount from the construction entity's workers component, not the building's
        /// own.
        /// </summary>
        public int GetBuilderAmount(int buildingEntity, EZEcsWorld world) {
            var buildConstruction = world.GetBuildingConstructionEntity(buildingEntity);
            return world.GetWorkersComponent(buildConstruction).currentWorkerAmount;
        }

        /// <summary>
        /// Sets every building of the profession in the zone to amount, capped by its stored target
        /// when respectStoredTarget is set and by its maximum otherwise; for example amount 4,
        /// stored 2, max 6 gives 2 or 4.
        /// </summary>
        public void SetAllTargetsForProfessionTo(int zoneId, int professionId, int amount, bool respectStoredTarget) {
            var world     = entityManagerService.GetZoneWorld(zoneId);
            var buildings = zoneQueryService.GetBuildingsForProfession(zoneId, professionId);

            for (int i = 0, iCount = buildings.Value.Count; i < iCount; i++) {
                var eID                   = buildings.Value[i];
                var wc                    = world.GetWorkersComponent(eID);
                var maxWorkers            = amount;
                if (respectStoredTarget && maxWorkers>wc.storedTarget) {
                    maxWorkers = wc.storedTarget;
                }
                else if(!respectStoredTarget && maxWorkers>wc.maxWorkerAmount) {
                    maxWorkers = wc.maxWorkerAmount;
                }
                
                SetWorkerTarget(eID, maxWorkers, world);
            }
        }

        /// <summary>
        /// Reapplies each building's stored target through SetWorkerTarget, so buildings without
        /// the WorkersTarget tag are left unchanged.
        /// </summary>
        public void SetAllTargetsForProfessionToStoredTarget(int zoneId, int professionId) {
            var world     = entityManagerService.GetZoneWorld(zoneId);
            var buildings = zoneQueryService.GetBuildingsForProfession(zoneId, professionId);

            for (int i = 0, iCount = buildings.Value.Count; i < iCount; i++) {
                var eID                   = buildings.Value[i];
                var wc                    = world.GetWorkersComponent(eID);
                var maxWorkers            = wc.storedTarget;
                SetWorkerTarget(eID, maxWorkers, world);
            }
        }

        /// <summary>
        /// Raises or lowers every building of the profession in the zone to its maximum worker
        /// amount.
        /// </summary>
        public void SetAllTargetsForProfessionToMax(int zoneId, int professionId) {
            var world     = entityManagerService.GetZoneWorld(zoneId);
            var buildings = zoneQueryService.GetBuildingsForProfession(zoneId, professionId);

            for (int i = 0, iCount = buildings.Value.Count; i < iCount; i++) {
                var eID                   = buildings.Value[i];
                var wc                    = world.GetWorkersComponent(eID);
                var maxWorkers            = wc.maxWorkerAmount;
                SetWorkerTarget(eID, maxWorkers, world);
            }
        }

        public void OnQuit() {
        }

        public void OnExitSession() {
        }
    }

}
