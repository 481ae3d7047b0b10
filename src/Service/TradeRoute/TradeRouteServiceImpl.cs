/*
 * Stores trade routes in a saved array indexed by ID minus one, with an observable list of live
 * IDs and a queue of freed IDs for reuse. Saving a route assigns an ID when it has none, stores
 * it, recomputes its warning flags and then recounts warnings across all live routes; deleting
 * frees the slot and the ID. It also keeps per-zone resource limits, re-sends waypoints to
 * vehicles of routes that pass through a zone, and checks whether a route can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Leopotam.EcsLite;


using Framework;
using Framework.Services;

using UserInterface;

using Data;

using Utils;

using Service.GameTime;
using Service.EntityManager;
using Service.Data;
using Service.UI;
using Service.InventoryTransfer;
using Service.Unit;
using Service.Zone;
using Service.ZoneQuery;
using Service.ZoneInventory;

using Components;


namespace Service.TradeRoute
{
    public class TradeRouteServiceImpl : ITradeRouteService, IService
    {
        [InjectService]
        private IDataService dataService;

        [InjectService]
        private IUnitService unitService;
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneQueryService zoneQueryService;

        /// <summary>
        /// Null outside a session; set by OnNewSession or OnSaveGameLoaded, and every other member
        /// reads through it.
        /// </summary>
        private TradeRouteServiceData serviceData;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
            serviceData = null;
        }

        public void OnNewSession()
        {
            serviceData = dataService.Get<TradeRouteServiceData>(true);
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<TradeRouteServiceData>(false);
            // Loaded data may lack the warning counter or zone limits; they are created here so
            // later reads and writes do not hit null.
            if(serviceData.tradeRoutesWithErrorCount == null)
            {
                serviceData.tradeRoutesWithErrorCount = new ObservableData<int>();
            }
            
            if(serviceData.zoneLimits == null)
            {
                this.SetupZoneLimits();
            }

            await Task.Yield();
        }

        public void OnQuit()
        {
        }

        public void InitZoneResourceLimits()
        {
            this.SetupZoneLimits();
        }

        private void SetupZoneLimits()
        {
            int zc = zoneService.GetZoneCount();
            // One empty limit dictionary per zone, indexed by zone ID from zero; calling this
            // again discards all limits set so far.
            serviceData.zoneLimits = new ObservableDictionary<int, int>[zc];
            for(int i = 0; i < zc; i++)
            {
                serviceData.zoneLimits[i] = new ObservableDictionary<int, int>();
            }
        }

        public int GetResourceLimitForZone(int zoneID, int resourceID)
        {
            return serviceData.zoneLimits[zoneID][resourceID];
        }

        public void SetResourceLimitForZone(int zoneID, int resourceID, int newLimit)
        {
            var zoneLimits = serviceData.zoneLimits[zoneID];
            // The new limit is written into the zone's dictionary, then MarkDirty flags the change
            // for observers of that zone.
            zoneLimits.Value[resourceID] = newLimit;
            zoneLimits.MarkDirty();
        }

        public ObservableDictionary<int, int> GetResourceLimitObservableForZone(int zoneID)
        {
            return serviceData.zoneLimits[zoneID];
        }

        public void UpdateWarningsForTradeRoute(TradeRouteData tradeRoute)
        {
            // All four warnings are set on every call, so flags from an earlier call are always
            // overwritten.
            tradeRoute.SetWarningNoUnits(tradeRoute.vehicles.Count == 0);

            if (tradeRoute.waypoints.Count == 0)
            {
                // With no waypoints only this warning is raised; resource and same-waypoint
                // warnings are cleared since there is nothing to check.
                tradeRoute.SetWarningNoWaypoints(true);
                tradeRoute.SetWarningNoResources(false);
                tradeRoute.SetWarningSameWaypoints(false);
            }
            else
            {
                bool hasResources = true;
                bool hasDifferentWaypoints = false;

                TradeRouteWaypoint firstWaypoint = tradeRoute.waypoints[0];
                for (int i = 0, iMax = tradeRoute.waypoints.Count; i < iMax; ++i)
                {
                    TradeRouteWaypoint waypoint = tradeRoute.waypoints[i];

                    // A waypoint counts as having resources if either its input or output has a
                    // positive amount; one waypoint with neither raises the warning for the route.
                    if (!HasResourcesAssigned(waypoint.inputResources) && !HasResourcesAssigned(waypoint.outputResources))
                    {
                        hasResources = false;
                    }

                    // Waypoints are compared with Equals against the first; a route with one
                    // waypoint, or with all waypoints equal, gets the same-waypoints warning.
                    if (!waypoint.Equals(firstWaypoint))
                    {
                        hasDifferentWaypoints = true;
                    }

                    // Both outcomes are final once a bare waypoint and a differing waypoint have
                    // been seen, so the scan stops early.
                    if(hasResources == false && hasDifferentWaypoints == true)
                    {
                        break;
                    }
                }

                tradeRoute.SetWarningNoResources(!hasResources);
                tradeRoute.SetWarningSameWaypoints(!hasDifferentWaypoints);
                tradeRoute.SetWarningNoWaypoints(false);
            }

            // The global count is rebuilt after every change, since this route's flags may have
            // moved it up or down.
            UpdateTradeRoutesWithWarningsCount();
        }

        private void UpdateTradeRoutesWithWarningsCount()
        {
            // Counted again from zero over all live routes rather than adjusted by one.
            serviceData.tradeRoutesWithErrorCount.Value = 0;

            var tradeRouteIDs = GetTradeRoutes().Value;

            for (int j = 0, jMax = tradeRouteIDs.Count; j < jMax; ++j)
            {
                int tradeRouteID = tradeRouteIDs[j];
                TradeRouteData tradeRoute = GetTradeRouteData(tradeRouteID);
                
                if (tradeRoute.HasWarnings())
                {
                    serviceData.tradeRoutesWithErrorCount.Value += 1;
                }
            }
        }

        private bool HasResourcesAssigned(ResourceAmount[] resources)
        {
            for (int i = 0, iMax = resources.Length; i < iMax; ++i)
            {
                ResourceAmount resource = resources[i];
                // True on the first positive amount; an empty array or all-zero amounts give
                // false.
                if (resource.Amount > 0)
                {
					return true;
                }
            }

            return false;
        }

        public TradeRouteData SaveTradeRoute(TradeRouteData tradeRoute)
        {
            // ID 0 marks an unsaved route; only such routes get an ID, are counted and join the
            // live list, so saving an existing route again just replaces its stored entry.
            if (tradeRoute._id == 0)
            {
                //if the TradeRoute is new, we need to assign members to it and
                //initialize everything before saving it.

                int recycledID;
                var recycledIDs = serviceData.recycledIDs;

                // IDs freed by DeleteTradeRoute are reused before a new one is taken from the
                // counter.
                if (recycledIDs.TryDequeue(out recycledID))
                {
                    tradeRoute._id = recycledID;
                }
                else
                {
                    tradeRoute._id = serviceData.nextTradeRouteID;

                    serviceData.nextTradeRouteID++;
                }

                serviceData.tradeRouteCount++;

                var tradeRoutes = serviceData.tradeRoutes;
                tradeRoutes.Value.Add(tradeRoute._id);
            }

            //need to make sure that the TradeRouteData-array has the
            //appropriate size
            if (tradeRoute._id > serviceData.tradeRoutesData.Length)
            {
                // Grows when the ID would land one past the end. Example: length 4 and ID 5 need
                // index 4, so the array doubles to 8.
                Array.Resize(ref serviceData.tradeRoutesData, serviceData.tradeRoutesData.Length * 2);
            }

            serviceData.tradeRoutesData[tradeRoute._id - 1] = tradeRoute;
            serviceData.tradeRoutes.MarkDirty();

            UpdateWarningsForTradeRoute(tradeRoute);

            // Returns the entry just stored, which is the same object that was passed in.
            return serviceData.tradeRoutesData[tradeRoute._id - 1];
        }

        public bool DeleteTradeRoute(TradeRouteData tradeRoute)
        {
            // Deletes only a saved route whose stored entry still equals it; an unsaved route or a
            // stale copy returns false and changes nothing.
            if (tradeRoute._id > 0 && serviceData.tradeRoutesData[tradeRoute._id - 1] == tradeRoute)
            {
                serviceData.tradeRoutesData[tradeRoute._id - 1] = null;

                var tradeRoutes = serviceData.tradeRoutes;
                tradeRoutes.Value.Remove(tradeRoute._id);
                // The ID goes back into the reuse queue; the route object keeps its old _id value.
                serviceData.recycledIDs.Enqueue(tradeRoute._id);

                serviceData.tradeRouteCount--;

                serviceData.tradeRoutes.MarkDirty();
                UpdateTradeRoutesWithWarningsCount();

                return true;
            }

            return false;
        }

        public void ValidateAllTradeRoutesWithZone(int zoneID)
        {
            int vehicle;
            TradeRouteWaypoint checkWaypoint;

            var tradeRouteIDs = GetTradeRoutes().Value;

            for (int j = 0, jMax = tradeRouteIDs.Count; j < jMax; ++j)
            {
                int tradeRouteID = tradeRouteIDs[j];
                TradeRouteData tradeRoute = GetTradeRouteData(tradeRouteID);

                // Routes lacking waypoints or vehicles have nothing to update and are skipped.
                if (tradeRoute.waypoints == null || tradeRoute.waypoints.Count == 0
                   || tradeRoute.vehicles == null || tradeRoute.vehicles.Count == 0)
                {
                    continue;
                }

                for (int i = 0, iMax = tradeRoute.waypoints.Count; i < iMax; ++i)
                {
                    checkWaypoint = tradeRoute.waypoints[i];

                    // Only zone waypoints are matched; waypoints that target an entity are not
                    // matched by zone.
                    if (!checkWaypoint.useEntity && checkWaypoint.zoneID == zoneID)
                    {
                        for (int k = 0, kMax = tradeRoute.vehicles.Count; k < kMax; ++k)
                        {
                            vehicle = tradeRoute.vehicles[k];
                            unitService.UpdateUnitWaypoint(vehicle, tradeRoute, true);
                        }

                        // One match is enough: each vehicle on the route is updated once, however
                        // many waypoints use the zone.
                        break;
                    }
                }
            }
        }

        public ObservableData<List<int>> GetTradeRoutes()
        {
            return serviceData.tradeRoutes;
        }

        public TradeRouteData GetTradeRouteData(int id)
        {
            // IDs are one-based; ID 0 gives index -1 and throws IndexOutOfRangeException, and a
            // deleted ID returns null.
            return serviceData.tradeRoutesData[id - 1];
        }

        public ObservableData<int> GetTradeRouteWithErrorsCountObservable()
        {
            return serviceData.tradeRoutesWithErrorCount;
        }

        public bool IsTradeRouteValid(TradeRouteData tradeRoute)
        {
            // Reads the same-waypoints flag set by UpdateWarningsForTradeRoute, so the result is
            // only current if that ran after the last waypoint change.
            if (tradeRoute.waypoints.Count < 2 || tradeRoute.HasWarningSameWaypoints())
            {
                return false;
            }

            for (int i = 0, iMax = tradeRoute.waypoints.Count; i < iMax; ++i)
            {
                TradeRouteWaypoint waypoint = tradeRoute.waypoints[i];

                if (waypoint.useEntity == false)
                {
                    int buildingZoneId = waypoint.zoneID;
                    // A route is valid once any zone waypoint's zone has at least one landing
                    // stage building; entity waypoints never make it valid.
                    if (this.zoneQueryService
                        .GetBuildingAmount(buildingZoneId, ModIndexAccess.building_landingStage) > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
