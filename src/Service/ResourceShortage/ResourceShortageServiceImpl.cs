/*
 * Carries out resource shortage consequences for each zone. Buckets are copied from the mod
 * settings and wired to value providers that read the zone's inventory and consumption shortages.
 * Each tick, every bucket reports how many consequences are due, and those are carried out by
 * killing adults or children through the settler service. Tick only does work after InitZones has
 * set the zone and bucket counts. OnSaveGameLoaded calls InitZones with false to rewire loaded
 * buckets, while OnNewSession only fetches data and does not call it. ResourceInputProvider,
 * defined here too, feeds a bucket's curve with a live inventory count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Data;
using Framework.Services;
using Components;
using Service.Asset;
using Service.Data;
using Service.Settler;
using Service.Zone;
using Service.ZoneConsumption;
using Service.ZoneInventory;
using UnityEngine;

namespace Service.ResourceShortage
{
  public class ResourceShortageServiceImpl : DORLAREXEcsWorld, IResourceShortageService
  {
    [InjectService]
    private IZoneInventoryService zoneInventoryService;
    [InjectService]
    private IAssetService assetService;
    [InjectService]
    private IDataService dataService;
    [InjectService]
    private ISettlerService settlerService;

    [InjectService]
    private IZoneService zoneService;

    [InjectService]
    private IZoneConsumptionService zoneConsumptionService;

    /// <summary>
    /// Set by OnNewSession or OnSaveGameLoaded; its zoneData array is indexed by zone id.
    /// </summary>
    private ResourceShortageServiceData serviceData;
    /// <summary>
    /// Both counts are cached by InitZones; until it runs they are 0, so Tick loops over nothing.
    /// </summary>
    private int zoneAmount;
    private int resourceShortageBucketsAmount;
    private float consumptionTick;

    public async Task InitializeAsync()
    {
      await Task.Yield();
    }

    public void OnNewSession()
    {
      // Only fetches the data; unlike OnSaveGameLoaded, InitZones is not called here.
      serviceData = dataService.Get<ResourceShortageServiceData>(true);
    }

    public async Task OnSaveGameLoaded()
    {
      serviceData = dataService.Get<ResourceShortageServiceData>(false);
      // Passing false keeps the loaded buckets and only rewires their providers and zone shortage
      // references.
      InitZones(false);
      assetService.GetSettings();
      await Task.Yield();
    }

    public void OnQuit()
    {
      // noop
    }

    public void OnExitSession()
    {
      if (serviceData != null)
      {
        serviceData.zoneData = null;
      }
    }

    public void InitZones(bool createNewStructure)
    {
      ModSettings modSettings = assetService.GetSettings();
      consumptionTick = modSettings.settlers.consumptionTick;
      zoneAmount = zoneService.GetZoneCount();
      // The bucket count comes from the settings for every zone, so loaded zone data must hold at
      // least this many buckets or the indexing in the loop below throws.
      resourceShortageBucketsAmount = modSettings.resources.resourceShortages.Count;
      if (createNewStructure)
      {
        // One entry per zone, indexed by zone id 0 to zoneAmount - 1.
        serviceData.zoneData = new ResourceShortageZoneData[zoneAmount];
      }

      for (int zoneId = 0; zoneId < zoneAmount; zoneId++)
      {
        // Held by ref so the assignments below land in the array element itself.
        ref ResourceShortageZoneData zoneData = ref serviceData.zoneData[zoneId];
        if (createNewStructure)
        {
          // fill the buckets
          zoneData.resourceShortageBuckets = modSettings.resources.resourceShortages.ToArray(); // this is a copy
        }

        // Refreshed on every InitZones call, whether the structure is new or loaded.
        zoneData.zoneShortages = zoneConsumptionService.GetConsumptionShortage(zoneId);
        for (int i = 0, n = resourceShortageBucketsAmount; i < n; i++)
        {
          // Bucket order follows the order of the settings list.
          InitResourceShortageBucket(ref zoneData.resourceShortageBuckets[i], zoneId);
        }
      }
    }

    /// <summary>
    /// Wires a bucket to three providers, each chosen by one of its configured enums and each
    /// reading the zone's inventory or shortage map: one for the curve input (settler counts), one
    /// for the bucket maximum and one for the fill value. An enum value that no case matches leaves
    /// that provider unset. Order matters here: the max provider must be set before
    /// UpdateBucketSize, and the curve value is reset only after all providers are in place.
    /// </summary>
    private void InitResourceShortageBucket(ref ResourceShortageBucket bucket, int zoneId)
    {
      Dictionary<int, int> zoneInventory = zoneInventoryService._GetZoneInventory(zoneId).Value; // safe state, this value is filled
      Dictionary<int, float> shortages = zoneConsumptionService.GetConsumptionShortage(zoneId);
      float consumptionTick = assetService.GetSettings().settlers.consumptionTick;

      bucket.SetConsumptionTick(consumptionTick);

      // set the bucket values provider based on the configuration
      switch (bucket.curveInput)
      {
        case ResourceShortageBucket.BucketSizeCurveInput.ADULT_CHILD:
          // Curve input combines the adult and child inventory counts.
          bucket.SetCurveInputProvider(new MultiResourceInputProvider(zoneInventory, new[] { ModIndexAccess.res_adult, ModIndexAccess.res_child }));
          break;
        case ResourceShortageBucket.BucketSizeCurveInput.ADULT:
          bucket.SetCurveInputProvider(new ResourceInputProvider(zoneInventory, ModIndexAccess.res_adult));
          break;
        case ResourceShortageBucket.BucketSizeCurveInput.CHILD:
          bucket.SetCurveInputProvider(new ResourceInputProvider(zoneInventory, ModIndexAccess.res_child));
          break;
      }

      switch (bucket.bucketSizeInput)
      {
        case ResourceShortageBucket.BucketSizeInput.FOOD:
          // The bucket maximum is the settler consumption of food over one consumption tick.
          bucket.SetBucketMaxProvider(new SettlerConsumptionPerTimespan(ModIndexAccess.res_food, consumptionTick, zoneInventory));
          break;
        case ResourceShortageBucket.BucketSizeInput.WATER:
          bucket.SetBucketMaxProvider(new SettlerConsumptionPerTimespan(ModIndexAccess.res_water, consumptionTick, zoneInventory));
          break;
      }

      // Needs the max provider from the switch above, so it must stay after it.
      bucket.UpdateBucketSize();

      switch (bucket.bucketFillFunction)
      {
        case ResourceShortageBucket.BucketFillFunction.FOOD_PERCENTAGE:
          bucket.SetBucketFillValueProvider(new SettlerConsumptionPerTimespan(ModIndexAccess.res_food, consumptionTick, zoneInventory));
          break;
        case ResourceShortageBucket.BucketFillFunction.WATER_PERCENTAGE:
          bucket.SetBucketFillValueProvider(new SettlerConsumptionPerTimespan(ModIndexAccess.res_water, consumptionTick, zoneInventory));
          break;
        case ResourceShortageBucket.BucketFillFunction.FOOD_SHORTAGE:
          // Shortage-based fill reads the zone's consumption shortage map instead of the
          // inventory.
          bucket.SetBucketFillValueProvider(new SettlerResourceShortageValue(ModIndexAccess.res_food, shortages));
          break;
        case ResourceShortageBucket.BucketFillFunction.WATER_SHORTAGE:
          bucket.SetBucketFillValueProvider(new SettlerResourceShortageValue(ModIndexAccess.res_water, shortages));
          break;
      }
      bucket.ResetCurrentCurveValue();
    }

    public void Tick(float scaledDeltaTime)
    {
      // Each zone from 0 to zoneAmount - 1 is checked once per call.
      for(int i = 0,n = zoneAmount; i < n; i++)
      {
        CheckZoneForResourceShortages(i, scaledDeltaTime);
      }
    }

    /// <summary>
    /// For each bucket, Update returns how many consequences are due, and the loop pops and tries
    /// consequences until that many have succeeded. Failed attempts use up a retry budget equal to
    /// the number of configured consequences, which resets on each success. Example: with 3
    /// consequences and 2 due, three failures in a row bring the budget to -1 and the loop gives
    /// up.
    /// </summary>
    private void CheckZoneForResourceShortages(int zoneId, float deltaTime)
    {
      ResourceShortageZoneData data = serviceData.zoneData[zoneId];
      for(int i = 0, n = resourceShortageBucketsAmount; i < n; i++)
      {
        ref ResourceShortageBucket bucket = ref data.resourceShortageBuckets[i];

        int consequenceAmount = bucket.Update();
        // avoid infinity loops 
        // if we go through all the possible consequences and are not able to execute one, then get out here
        int retryAmount = bucket.consequences.Length;
        while (consequenceAmount > 0)
        {
          retryAmount--;
          // With no consequences, the loop exits before any consequence is tried.
          if(retryAmount < 0)
          {
            break;
          }
          ResourceShortageBucket.BucketConsequenceType consequence = bucket.PopConsequence();
          if (ExecuteConsequence(zoneId, consequence))
          {
            consequenceAmount--;
            retryAmount = bucket.consequences.Length; // reset
          }
        }
        
      }
    }

    /// <summary>
    /// Returns true only when the settler service reports exactly one settler removed. Any other
    /// count returns false and spends one retry in the caller, and any other consequence type
    /// throws.
    /// </summary>
    private bool ExecuteConsequence(int zoneId, ResourceShortageBucket.BucketConsequenceType consequence)
    {
      switch (consequence)
      {
        case ResourceShortageBucket.BucketConsequenceType.KILL_ADULT:
          return settlerService.TryToKillAdult(zoneId, 1) == 1;
        case ResourceShortageBucket.BucketConsequenceType.KILL_CHILD:
          return settlerService.TryToKillChild(zoneId, 1) == 1;
        default:
          throw new Exception($"ResourceShortageConsequence '${consequence}' not implemented!");
      }
    }
  }

  // value of the inventory
  public class ResourceInputProvider : IValueProvider
  {
    /// <summary>
    /// Kept by reference, so each read looks up the dictionary as it is at that moment and sees
    /// later changes to it.
    /// </summary>
    private readonly Dictionary<int, int> zoneSpecificInventory;
    private int resourceID;
    /// <summary>
    /// Value seen at the last HasValueChanged call; the constructor seeds it.
    /// </summary>
    private int lastValue;
    public ResourceInputProvider (Dictionary<int,int> zoneInventory, int resourceIDToWatch)
    {
      this.zoneSpecificInventory = zoneInventory;
      this.resourceID = resourceIDToWatch;
      // The indexer throws if the resource key is absent, while GetValue falls back to 0.
      this.lastValue = zoneInventory[resourceIDToWatch];
    }

    public float GetValue()
    {
      // A missing key leaves data at 0.
      zoneSpecificInventory.TryGetValue(resourceID, out int data);
      return data;
    }

    /// <summary>
    /// Compares the current count with the stored one and then stores the current count. Example:
    /// last 5 and now 7 returns true with data 7, and a second call without any inventory change
    /// returns false.
    /// </summary>
    public bool HasValueChanged(out float data)
    {
      int tempData = this.zoneSpecificInventory[resourceID];
      bool changed = tempData != lastValue;
      lastValue = tempData;
      data = tempData;
      return changed;
    }
  }
}
