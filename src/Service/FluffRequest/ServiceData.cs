/*
 * Per-zone fluff request state: every array has one entry per zone made by Setup. Slots of
 * requests are reused, the queues hold slot indices, and the two lookups map request IDs.
 */
using Components;
using System;
using System.Collections.Generic;

namespace Service.FluffRequest
{
    [Serializable]
    public class ServiceData
    {
        public FluffRequestComponent.BuildingFluffRequest[][] requests;
        public HashSet<int>[] canceledRequests;
        public Dictionary<int, int>[] requestLUT;
        public Dictionary<int, int>[] requestToEntityLUT;
        public int[] nextRequestID;
        public Queue<int>[] requestIndices;
        public Queue<int>[] constructionRequestIndices; // this is here for install to have priority
        public Queue<int>[] freeIndices;
        public int[] nextIndex;
    }
}
