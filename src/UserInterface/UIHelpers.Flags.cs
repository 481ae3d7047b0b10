using System;
using System.Collections.Generic;
using UnityEngine.Pool;

namespace UserInterface
{
    public static partial class UIHelpers
    {
        /// <summary>
        /// Returns the values of the flags enum enumType that are set in bitmask, in the order of
        /// the enum's values (zero values are skipped). The list comes from
        /// CollectionPool&lt;List&lt;uint&gt;, uint&gt;, so the caller releases it into that pool.
        /// The enum's values are looked up once per type and kept in enumValuesLUT.
        /// </summary>
        public static List<uint> GetSetFlags(ulong bitmask, Type enumType)
        {
            if (enumValuesLUT.TryGetValue(enumType, out Array values) == false)
            {
                values = Enum.GetValues(enumType);
                enumValuesLUT[enumType] = values;
            }

            List<uint> result = CollectionPool<List<uint>, uint>.Get();
            for (int i = 0, l = values.Length; i < l; i++)
            {
                ulong flag = Convert.ToUInt64(values.GetValue(i));
                if (flag != 0 && (bitmask & flag) == flag)
                {
                    result.Add((uint)flag);
                }
            }
            return result;
        }
    }
}
