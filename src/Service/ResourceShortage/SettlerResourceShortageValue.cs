/*
 * Exposes one resource's shortage value from a dictionary held by reference, so each GetValue call
 * reads the entry as it stands at that moment.
 */
using System.Collections.Generic;
using Service.Data;

namespace Service.ResourceShortage
{
    public class SettlerResourceShortageValue : IValueProvider
    {
        private Dictionary<int, float> shortageDictionary;
        private int resourceID;

        private int lastValue;
        
        public SettlerResourceShortageValue(int resourceID, Dictionary<int, float> shortageDict )
        {
            this.resourceID = resourceID;
            this.shortageDictionary = shortageDict;
        }

        public bool HasValueChanged(out float data)
        {  
            data = GetValue();
            if (lastValue != data)
            {
                return true;
            }
            return false;
        }

        public float GetValue()
        {
            // A resource without an entry yields 0.
            shortageDictionary.TryGetValue(resourceID, out var output);
            return output;
        }
    }
}
