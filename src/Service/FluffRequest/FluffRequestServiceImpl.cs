/*
 * Queues building fluff requests per zone and hands them out. RequestBuildingFluff stores each
 * request in a reusable slot of the zone's array and puts the slot index on the Install queue or
 * the general queue. It also maps the ID to its slot and records the ID as pending on the
 * requester. Requests leave in queue order through GetRequest(zoneID, ref request), with Install
 * first, or by ID. Taking a request by ID, or deleting it, puts its ID in the canceled set, so the
 * queued copy is skipped when dequeued. Setup must run after OnNewSession or OnSaveGameLoaded has
 * set serviceData.
 */
using System.Threading.Tasks;
using Service.Zone;
using Service.Data;
using Framework.Services;
using Components;
using System.Collections.Generic;
using UnityEngine;
using System;
using Leopotam.EcsLite;
using Unity.Mathematics;
using static Components.FluffRequestComponent;

namespace Service.FluffRequest
{
    public class FluffRequestServiceImpl : IFluffRequestService
    {
        [InjectService] private IZoneService zoneService;
        [InjectService] private IDataService dataService;
        private ServiceData serviceData;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
            serviceData = dataService.Get<ServiceData>(true);
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<ServiceData>(false);
            if (serviceData == null) Framework.Logger.Error("You are trying to load a savegame that is no longer supported. Please start a new session.");
            await Task.Yield();
        }

        /// <summary>
        /// Allocates state for zone IDs 0 to zoneCount - 1 only when it is absent. Calling again
        /// keeps existing requests and ignores a changed zoneCount.
        /// </summary>
        public void Setup(int zoneCount)
        {
            if (serviceData.requests == null)
            {
                serviceData.requests = new BuildingFluffRequest[zoneCount][];
                serviceData.canceledRequests = new HashSet<int>[zoneCount];
                serviceData.nextRequestID = new int[zoneCount];
                serviceData.requestIndices = new Queue<int>[zoneCount];
                serviceData.freeIndices = new Queue<int>[zoneCount];
                serviceData.nextIndex = new int[zoneCount];
                serviceData.requestLUT = new Dictionary<int, int>[zoneCount];
                serviceData.requestToEntityLUT = new Dictionary<int, int>[zoneCount];

                // Initial slot count per zone; RequestBuildingFluff doubles the array whenever it
                // fills.
                const int requestCacheSize = 512;
                for (int zoneIndex = 0; zoneIndex < zoneCount; ++zoneIndex)
                {
                    serviceData.requests[zoneIndex] = new BuildingFluffRequest[requestCacheSize];
                    serviceData.canceledRequests[zoneIndex] = new HashSet<int>();
                    serviceData.requestLUT[zoneIndex] = new Dictionary<int, int>();
                    serviceData.requestToEntityLUT[zoneIndex] = new Dictionary<int, int>();
                    serviceData.nextRequestID[zoneIndex] = 0;                    
                    serviceData.requestIndices[zoneIndex] = new Queue<int>();
                    serviceData.freeIndices[zoneIndex] = new Queue<int>();
                    serviceData.nextIndex[zoneIndex] = 0;
                }
            }

           
            // Checked apart from the block above, so data that already has the other arrays but no
            // Install queues still gets them.
            if (serviceData.constructionRequestIndices == null)
            {
                serviceData.constructionRequestIndices = new Queue<int>[zoneCount];

                for (int i = 0; i < zoneCount; i++)
                {
                    serviceData.constructionRequestIndices[i] = new Queue<int>();
                }
            }

        }

        public int RequestBuildingFluff(
            int zoneID,
            int requestingEntity,
            Vector3 targetPosition,
            int targetEntity,
            FluffRequestComponent.FluffRequestType requestType,
            int data)
        {

            BuildingFluffRequest request = new BuildingFluffRequest();
            // IDs count up per zone from 0 and are not reused within a zone; equal IDs can exist
            // in different zones, so every lookup is keyed by zone too.
            request.requestID = serviceData.nextRequestID[zoneID];
            serviceData.nextRequestID[zoneID]++;
            request.targetPosition = targetPosition;
            request.requestingEntity = requestingEntity;
            request.targetEntity = targetEntity;
            request.fluffRequestType = requestType;
            request.data0 = data;

            if (requestType == FluffRequestComponent.FluffRequestType.Install)
            {
                request.maxRefluffAmount = 0;
            }
            else
            {
                request.maxRefluffAmount = 0;
            }


            // Get request index
            int requestIndex;
            // A freed slot is reused first; slots are freed only when GetRequest dequeues them.
            // Otherwise the next fresh slot is taken, and the array doubles once nextIndex reaches
            // its length. For example, taking slot 511 of 512 sets nextIndex to 512 and grows the
            // array to 1024.
            if (!serviceData.freeIndices[zoneID].TryDequeue(out requestIndex))
            {
                requestIndex = serviceData.nextIndex[zoneID];
                if (++serviceData.nextIndex[zoneID] == serviceData.requests[zoneID].Length)
                    Array.Resize(ref serviceData.requests[zoneID], serviceData.requests[zoneID].Length * 2);
            }

            // Store request and index + LUT
            serviceData.requests[zoneID][requestIndex] = request;

            // Install requests get their own queue, which GetRequest drains before the general
            // one.
            if (request.fluffRequestType != FluffRequestComponent.FluffRequestType.Install)
            {
                serviceData.requestIndices[zoneID].Enqueue(requestIndex);
            }
            else
            {
                serviceData.constructionRequestIndices[zoneID].Enqueue(requestIndex);
            }

            // The lookup entry can outlive the slot, so GetRequest by ID also compares the stored
            // request's ID.
            serviceData.requestLUT[zoneID][request.requestID] = requestIndex;

            // Add to pending requests
            IGlobalEcsWorld globalEcsWorld = EcsUtils.GetGlobalEcsWorld(requestingEntity);
            // Casts the requester's world to EZEcsWorld unchecked; the pending entry stays until
            // DeleteBuildingFluffRequest removes it.
            FluffRequestComponent.AddPendingRequest(ref ((EZEcsWorld)globalEcsWorld).GetFluffRequestComponent(requestingEntity), request.requestID);

            return request.requestID;
        }

        /// <summary>
        /// Creates a request and claims it at once by ID, so it is never given out from its queue.
        /// Returns false if the requester, or a target other than the requester, is no longer
        /// alive.
        /// </summary>
        public bool RequestBuildingFluffImmediate(
            int zoneID,
            int requestingEntity,
            Vector3 targetPosition,
            int targetEntity,
            FluffRequestComponent.FluffRequestType requestType,
            int data,
            ref FluffRequestComponent.BuildingFluffRequest request)
        {
            int requestID = RequestBuildingFluff(zoneID, requestingEntity, targetPosition, targetEntity, requestType, data);
            return GetRequest(zoneID, requestID, ref request);
        }


        /// <summary>
        /// Cancels whether the request is still queued or already accepted. If it can still be
        /// claimed, claiming marks it canceled, and the private overload drops its lookup and
        /// pending entries. If AcceptRequest recorded a living entity for it, a cancel component is
        /// added to that entity; worlds other than EZEcsWorld throw.
        /// </summary>
        public void DeleteBuildingFluffRequest(int zoneID, int requestID)
        {
            BuildingFluffRequest request = new BuildingFluffRequest();
            
            if (GetRequest(zoneID, requestID, ref request))
            {
                DeleteBuildingFluffRequest(zoneID, ref request, true);
            }

            int requestingEntity;
            if (serviceData.requestToEntityLUT[zoneID].TryGetValue(requestID, out requestingEntity))
            {
                if (EcsWorld.IsPackedEntityAlive(requestingEntity)) // If request is done then do not send a cancel
                {
                    IGlobalEcsWorld globalEcsWorld = EcsUtils.GetGlobalEcsWorld(requestingEntity);
                    if (globalEcsWorld is EZEcsWorld)
                    {
                        ((EZEcsWorld)globalEcsWorld).GetOrAddCancelFluffComponent(requestingEntity);
                    }
                    else
                    {
                        throw new Exception($"World {globalEcsWorld.GetType()} is not supported. Please implement");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the next valid request of the zone, Install first, or false when neither queue
        /// holds one.
        /// </summary>
        public bool GetRequest(int zoneID, ref BuildingFluffRequest request)
        {
            Queue<int> requestIndices = serviceData.constructionRequestIndices[zoneID];
            if (GetRequest(requestIndices, zoneID, ref request)) return true;
            return GetRequest(serviceData.requestIndices[zoneID], zoneID, ref request);
        }

        /// <summary>
        /// Each dequeued slot is freed at once, valid or not. The caller therefore holds a copy,
        /// and the next RequestBuildingFluff may overwrite that slot.
        /// </summary>
        private bool GetRequest(Queue<int> requestIndices, int zoneID, ref BuildingFluffRequest request)
        {
            
            while (requestIndices.TryDequeue(out int requestIndex))
            {
                request = serviceData.requests[zoneID][requestIndex];
                serviceData.freeIndices[zoneID].Enqueue(requestIndex);
                if (IsRequestValid(zoneID, ref request))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Claims by ID; the lookup entry is removed even when validation fails, so a repeated call
        /// returns false. A valid request is marked canceled because its index is still queued and
        /// must be skipped later.
        /// </summary>
        public bool GetRequest(int zoneID, int requestID, ref BuildingFluffRequest request)
        {
            Dictionary<int, int> requestLUT = serviceData.requestLUT[zoneID];
            int requestIndex;
            if (requestLUT.TryGetValue(requestID, out requestIndex) && serviceData.requests[zoneID][requestIndex].requestID == requestID)
            {
                request = serviceData.requests[zoneID][requestIndex];
                requestLUT.Remove(request.requestID);
                if (IsRequestValid(zoneID, ref request))
                {
                    // Make sure request is marked as canceled!
                    serviceData.canceledRequests[zoneID].Add(request.requestID);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Records the entity that took the request; DeleteBuildingFluffRequest sends it a cancel
        /// until FinishRequest clears this entry.
        /// </summary>
        public void AcceptRequest(int zoneID, int requestID, int entity)
        {
            serviceData.requestToEntityLUT[zoneID][requestID] = entity;
        }


        public void FinishRequest(int zoneID, int requestID, int entity)
        {
            if (serviceData.requestToEntityLUT[zoneID].ContainsKey(requestID)) serviceData.requestToEntityLUT[zoneID].Remove(requestID);
        }

        /// <summary>
        /// Queues and slots are left alone; a slot is freed when its index is dequeued.
        /// IsRequestValid passes false, because a dead entity makes the request fail again on any
        /// later check.
        /// </summary>
        private void DeleteBuildingFluffRequest(int zoneID, ref BuildingFluffRequest request, bool addToCanceledRequests)
        {
            if (addToCanceledRequests) serviceData.canceledRequests[zoneID].Add(request.requestID);

            Dictionary<int, int> requestLUT = serviceData.requestLUT[zoneID];
            if (requestLUT.ContainsKey(request.requestID)) requestLUT.Remove(request.requestID);

            // Remove from pending requests
            if (EcsWorld.IsPackedEntityAlive(request.requestingEntity))
            {
                FluffRequestComponent.RemovePendingRequest(ref ((EZEcsWorld)EcsUtils.GetGlobalEcsWorld(request.requestingEntity)).GetFluffRequestComponent(request.requestingEntity), request.requestID);
            }
        }

        /// <summary>
        /// Checks run in this order. A cancel mark is consumed, so one mark skips one dequeue. Then
        /// the requester must be alive, and the target too unless it is the requester. A request
        /// that fails on a dead entity is deleted.
        /// </summary>
        private bool IsRequestValid(int zoneID, ref BuildingFluffRequest request)
        {
            var canceledRequests = serviceData.canceledRequests[zoneID];
            if (canceledRequests.Contains(request.requestID))
            {
                canceledRequests.Remove(request.requestID);
                return false;
            }

            if (!EcsWorld.IsPackedEntityAlive(request.requestingEntity))
            {
                DeleteBuildingFluffRequest(zoneID, ref request, false);
                return false;
            }

            if (request.targetEntity != request.requestingEntity && !EcsWorld.IsPackedEntityAlive(request.targetEntity))
            {
                DeleteBuildingFluffRequest(zoneID, ref request, false);
                return false;
            }

            return true;
        }
    }
}
