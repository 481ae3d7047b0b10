/*
 * Declares the settler service. It covers housing and unhousing settlers in a zone's inhabitable
 * buildings, tracking homeless settlers, reading per-zone settler data, computing adult and child
 * death rates, and creating each zone's life-cycle timers.
 */
using Data;
using Framework.Services;
using Generator;
using UnityEngine;
using Service.Building;
using Systems;

namespace Service.Settler
{
    [EZService]
    public partial interface ISettlerService: IService
    {
        void DistributeSettlersToInhabitableBuildings(int zoneID, int addAdultsAmount, int addChildAmount, bool areNewSettlers = false);
        void RemoveSettlersFromInhabitableBuildings(int zoneID, int removeAdultsAmount, int removeChildAmount);
        void RedistributeHomelessSettlers(int zoneID);
        void MakeSettlersHomelessAndRedistribute(int zoneID, int adults, int children);

        #region Curves
        
        /// <summary>
        /// Returns by reference, so callers change the stored zone entry in place rather than a
        /// copy.
        /// </summary>
        ref SettlerZoneData GetSettlerZoneData(int zoneId);
        
        float CalculateAdultDeathRate(int zoneId);
        float CalculateChildDeathRateOnConditions(int zoneId);

        #endregion

        
        #region Timer
        
        void InitSettlerLifeCycleTimers(int zoneCount);
        int __CreateSettlerZoneTimer(Components.EZEcsWorld world, int parentEntity, float baseTime, float timerFactor, ulong finishTag);
        
        #endregion

        [EZServiceData]
        public class SettlerServiceData
        {
            /// <summary>
            /// One entry per zone, indexed by zone id.
            /// </summary>
            public SettlerZoneData[] zoneData;
        }
    }
}
