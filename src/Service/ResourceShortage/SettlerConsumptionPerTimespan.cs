/*
 * Reports how much of one resource a zone's settlers consume over a fixed timespan, based on the
 * adult and child counts in the shared zone inventory. The consumption data is looked up once in
 * the constructor, and HasValueChanged compares each new amount with the previous one.
 */
using System.Collections.Generic;
using Data;
using Framework;
using Framework.Services;
using Service.Data;
using Service.ZoneConsumption;

namespace Service.ResourceShortage
{
    public class SettlerConsumptionPerTimespan : IValueProvider
    {
        [InjectService] IZoneConsumptionService zoneConsumptionService;
    
        ResourceConsumption consumption;
        private Dictionary<int, int> zoneInventory;

        int resourceID;
        float lastValue;
        float timespan;
        
        public SettlerConsumptionPerTimespan(int resourceID, float timespan, Dictionary<int, int> zoneInventory)
        {
            // Services must be injected first, because the consumption lookup below uses the
            // injected zone consumption service.
            Core.GetInstance().InjectServicesFor(this, true);
        
            this.resourceID = resourceID;
            this.timespan = timespan;

            this.zoneInventory = zoneInventory;
            
            consumption = zoneConsumptionService.GetDefaultConsumptionDataByResourceID(resourceID);
            lastValue = GetValue();
        }
        
        public float GetValue()
        {
            // Counts missing from the inventory default to 0.
            zoneInventory.TryGetValue(ModIndexAccess.res_adult, out var adults);
            zoneInventory.TryGetValue(ModIndexAccess.res_child, out var children);
            return consumption.GetAmount(timespan, adults, children);
        }

        public bool HasValueChanged(out float data)
        {
            float currentValue = GetValue();
            bool changed = currentValue != lastValue;
            data = currentValue;
            lastValue = currentValue;
            
            return changed;
        }
        
        
    }
}
