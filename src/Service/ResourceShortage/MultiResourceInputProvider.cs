/*
 * Sums the amounts of several resources in a zone inventory and reports when that sum changes. The
 * dictionary is kept by reference, so later edits to the inventory show up on the next call.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Service.Data;

namespace Service.ResourceShortage
{
    public class MultiResourceInputProvider : IValueProvider
    {
        readonly Dictionary<int, int> zoneSpecificInventory;
        readonly int[] resourceIDs;
        readonly int resourceIDLen;
        int lastValue;

        public MultiResourceInputProvider(Dictionary<int, int> zoneInventory,  params int[] resourcesIDToWatch)
        {
            this.zoneSpecificInventory = zoneInventory;
            this.resourceIDs = resourcesIDToWatch;
            this.resourceIDLen = resourceIDs.Length;
            
            lastValue = CalcValue();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        int CalcValue()
        {
            int multiResourceInputValue = 0;
            
            for(int i = 0, c = resourceIDLen; i < c; ++i)
            {
                int singleValue;
                // Missing IDs leave singleValue at 0 and add nothing; watching 3 and 5 with
                // inventory {3: 10} gives 10.
                zoneSpecificInventory.TryGetValue(resourceIDs[i], out singleValue);
                multiResourceInputValue += singleValue;
            }

            return multiResourceInputValue;
        }
        
        /// <summary>
        /// Compares with the value from the previous call or the constructor and then stores the
        /// new one, so each change is reported only once.
        /// </summary>
        public bool HasValueChanged(out float data)
        {
            int currentValue = CalcValue();
            
            bool changed = currentValue != lastValue;

            data = currentValue;
            lastValue = currentValue;
            
            return changed;
        }
        
        public float GetValue()
        {
            return CalcValue();
        }
    }
}
