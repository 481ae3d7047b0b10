using System;
using Service.Data;

namespace Service.ZoneHappiness
{
    [Serializable]
    public class ServiceData
    {
        /// <summary>
        /// Per-zone happiness before any adjustments are applied. The target and current values
        /// below move toward each other over time.
        /// </summary>
        public float[] baseHappiness;
        // from 0-1 The goal for this zone. The current value will adapt to this value over time.
        public ObservableData<float>[] targetHappiness; 
        //  from 0-1 This includes a time (if configued) in which the target value will applied
        public ObservableData<float>[] currentHappiness; 
    }
}
