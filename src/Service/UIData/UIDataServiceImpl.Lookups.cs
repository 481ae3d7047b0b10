using System;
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

            return GetUIDataForEnum<T>(Array.IndexOf(Enum.GetValues(typeof(T)), enumValue));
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
