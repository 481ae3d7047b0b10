/*
 * Counts how much of each resource has been produced since individual callers asked to track it.
 * Callers register a tracker per resource ID with RequestResourceProductionTracking.
 * ResourceProduced and ResourcesProduced add to every tracker of that resource, and
 * GetProducedResourceAmount reads one back. The tracking table lives in ServiceData, which the
 * data service supplies on a new session or a save load.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Data;
using Framework;
using Framework.Services;
using UnityEngine;


namespace Service.ResourceProductionInfo
{
    [Serializable]
    public class ServiceData
    {
        public Dictionary<int, Dictionary<object,int>> trackedResources; //resourceID => <Identifier, producedAmount>

    }
    
    public class ResourceProductionInfoServiceImpl : IResourceProductionInfoService
    {
        [InjectService]
        Service.Data.IDataService dataService;

        [InjectService]
        Asset.IAssetService assetService;
        
        ServiceData serviceData;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }
        
        public void OnExitSession()
        {
        }

        public void OnQuit()
        {
        }

        public void OnNewSession()
        {
            serviceData = dataService.Get<ServiceData>(true);
            // A new session starts with an empty table, replacing whatever the returned data held.
            serviceData.trackedResources = new Dictionary<int, Dictionary<object, int>>();

        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<ServiceData>(false);
            await Task.Yield();
        }
        
        /// <summary>
        /// Returns false and leaves the count untouched when this identifier already tracks this
        /// resource; otherwise its count starts at 0. The resource's inner table is created on the
        /// first request for it.
        /// </summary>
        public bool RequestResourceProductionTracking(int resId, object identifier)
        {
            if(!serviceData.trackedResources.TryGetValue(resId, out var idToProducedResAmount))
            {
                idToProducedResAmount = new Dictionary<object, int>();   
                serviceData.trackedResources.Add(resId, idToProducedResAmount);
            }

            if (idToProducedResAmount.ContainsKey(identifier))
            {
                return false;
            }
            
            idToProducedResAmount.Add(identifier, 0);
            return true;
        }

        public void DeleteTrackingRequest(int resId, object identifier)
        {
            // A missing resource leaves the out value null, so the check below covers both an
            // untracked resource and an empty table.
            serviceData.trackedResources.TryGetValue(resId, out var idToProducedResAmount);
            if (idToProducedResAmount != null && idToProducedResAmount.Count > 0)
            {
                idToProducedResAmount.Remove(identifier);
            }
        }

        /// <summary>
        /// Removes the identifier from every resource's table; tables left empty stay in the
        /// dictionary.
        /// </summary>
        public void DeleteAllTrackingRequests(object identifier)
        {
            foreach (KeyValuePair<int,Dictionary<object,int>> kvp in serviceData.trackedResources)
            {
                kvp.Value.Remove(identifier);
            }
        }
        
        public void ResourceProduced(ResourceAmount resourceAmount)
        {
            int resId = resourceAmount.ResourceID;
            int amount = resourceAmount.Amount;
            
            serviceData.trackedResources.TryGetValue(resId, out var idToProducedResAmount);

            //Is tracked?
            if (idToProducedResAmount != null && idToProducedResAmount.Count > 0)
            {
                // The pairs are copied first because writing through the indexer while enumerating
                // the dictionary itself would invalidate the enumerator. Example: trackers at 5
                // and 0 with 3 produced become 8 and 3.
                var keyValuePairs = new List<KeyValuePair<object, int>>(idToProducedResAmount);
                for (int i = 0, c = keyValuePairs.Count; i < c; i++)
                {
                    idToProducedResAmount[keyValuePairs[i].Key] = keyValuePairs[i].Value + amount;
                }
            }
        }

        public void ResourcesProduced(ResourceAmount[] resourceAmount)
        {
            for (int i = 0, c = resourceAmount.Length; i < c; i++)
            {
                ResourceProduced(resourceAmount[i]);
            }
        }

        public int GetProducedResourceAmount(int resId, object identifier)
        {
            serviceData.trackedResources.TryGetValue(resId, out var idToProducedResAmount);
            if (idToProducedResAmount != null && idToProducedResAmount.Count > 0)
            {
                if (idToProducedResAmount.TryGetValue(identifier, out var outAmount))
                {
                    return outAmount;
                }
            }
            
            // -1 marks an untracked pair, which callers can tell apart from a tracked count of 0.
            return -1;
        }

    }
}
