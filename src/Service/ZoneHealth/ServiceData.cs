using System;
using Service.Data;

namespace Service.ZoneHealth
{
    [Serializable]
    public class ServiceData
    {
        /// <summary>
        /// Per-zone health before radiation and notification buffs. Clamped to 0..1 by
        /// SetBaseHealth.
        /// </summary>
        public float[] baseHealth;
        // from 0-1 The goal for this zone. The current value will adapt to this value over time.
        public ObservableData<float>[] targetHealth; 
        //  from 0-1 This includes a time (if configued) in which the target value will applied
        public ObservableData<float>[] currentHealth; 
    }
}
