/*
 * Declares the worker service contract: per-zone, per-profession macro steps that move building
 * worker targets one at a time, bulk target setters, and per-building target and worker amount
 * changes. The macro steps share a cursor per zone and profession, kept in ServiceData, which must
 * be built after map generation before those steps run.
 */
using System.Collections.Generic;
using Framework.Services;
using Generator;
using UnityEngine;

namespace Service.Worker {

    [EZService]
    public interface IWorkerService : IService {
        void InitializeAfterMapGeneration();
        void DecreaseWorkerTargetForProfession(int zone, int profession, int amount);
        void IncreaseWorkerTargetForProfession(int zone, int profession, int amount);
        void SetAllTargetsForProfessionTo(int zoneId, int professionId, int amount, bool respectStoredTarget);
        void SetAllTargetsForProfessionToStoredTarget(int zoneId, int professionid);
        void SetAllTargetsForProfessionToMax(int zoneId, int professionid);
        void SetWorkerTarget(int buildingEntity, int newTarget, Components.EZEcsWorld world, bool storeTarget = false, bool decreaseAvailableOnLoweringTarget = true);
        void RestoreWorkerTarget(int buildingEntity, Components.EZEcsWorld world);
        /// <summary>
        /// Returns the amount actually applied after clamping to zero and the building's maximum.
        /// </summary>
        int _ChangeWorkerAmount(int workersEntity, int professionID, int deltaAmount, Components.EZEcsWorld world);
        void SetWorkerAmount(int workersEntity, int professionID, int amount, Components.EZEcsWorld world, bool force = false);
        void SetWorkerAmount(int workersEntity, int amount, Components.EZEcsWorld world, bool force = false);

        /// <summary>
        /// Cursor state for one profession in one zone, so repeated macro steps resume where the
        /// previous call stopped instead of always hitting the first building.
        /// </summary>
        public class ProfessionMacroTargetContext {
            [Tooltip("The next idx in the buildingsByProfession-List to get the target incremented if using the macro tool")]
            public int nextBuildingIdx;

            [Tooltip("the entity that was last incremented")]
            public int lastIncrementedEntity;

            [Tooltip("the entity the was last decremented")]
            public int lastDecrementedEntity;
        }

        [EZServiceData]
        public class ServiceData {
            /// <summary>
            /// Indexed by zone ID, then keyed by profession ID; contexts are created lazily on
            /// first use.
            /// </summary>
            public Dictionary<int, ProfessionMacroTargetContext>[] professionMacroContextsPerZone;
        }
    }

}
