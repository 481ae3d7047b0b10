using System;
using System.Linq;
using Assets;

namespace Service.UIData
{
    public partial class UIDataServiceImpl
    {
        /// <summary>
        /// Flag enums are looked up by their flag value, the others by the position of the value
        /// in the enum, like the two overloads that take the number.
        /// </summary>
        public EnumUIData GetUIDataForEnum<T>(T enumValue) where T : Enum
        {
            if (uiDataBitmaskLUT != null && uiDataBitmaskLUT.ContainsKey(typeof(T)))
            {
                return GetUIDataForEnum<T>(Convert.ToUInt32(enumValue));
            }

            return GetUIDataForEnum<T>(Array.IndexOf(DistinctEnumValues(typeof(T)), enumValue));
        }

        /// <summary>
        /// The enum's values in Enum.GetValues order, each once: an alias (QueryType.Tree) shares
        /// its value with another member, and Enum.GetValues lists that value once for each name.
        /// </summary>
        private static object[] DistinctEnumValues(Type enumType)
        {
            return Enum.GetValues(enumType).Cast<object>().Distinct().ToArray();
        }

        /// <summary>
        /// Localization keys are hashed the same way as every other string ID of the content.
        /// </summary>
        public int GetLocaHash(string locaKey)
        {
            return locaKey.ToID();
        }
    }
}
