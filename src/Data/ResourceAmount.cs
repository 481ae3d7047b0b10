using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// An amount of one resource, e.g. a cost, a reward or the content of an inventory slot. The
    /// default value (resource ID 0, amount 0) stands for an empty slot.
    /// </summary>
    [System.Serializable]
    public struct ResourceAmount
    {
        [SerializeField, JsonProperty("resourceID")]
        private int resourceID;

        [SerializeField, JsonProperty("amount")]
        private int amount;

        public ResourceAmount(int resourceID, int amount)
        {
            this.resourceID = resourceID;
            this.amount = amount;
        }

        [JsonIgnore]
        public int ResourceID => resourceID;

        [JsonIgnore]
        public int Amount => amount;

        /// <summary>
        /// Empties the entry: no resource, amount 0.
        /// </summary>
        public void Clear()
        {
            resourceID = 0;
            amount = 0;
        }

        /// <summary>
        /// Sets the entry to the given resource with amount 0.
        /// </summary>
        public void Clear(int resourceID)
        {
            this.resourceID = resourceID;
            amount = 0;
        }

        public void IncreaseAmount(int increase)
        {
            amount += increase;
        }

        /// <summary>
        /// The same resource with the amount scaled by factor, rounded to the nearest whole unit;
        /// e.g. 5 with factor 1.5 gives 8.
        /// </summary>
        public ResourceAmount NewWithAppliedFactor(float factor)
        {
            return new ResourceAmount(resourceID, Mathf.RoundToInt(amount * factor));
        }
    }
}
