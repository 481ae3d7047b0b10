using Components;
using GentlyUI.UIElements;

namespace UserInterface
{
    /// <summary>
    /// Data of the buff list of a building (UIDef_Buffs).
    /// </summary>
    public class UIDef_BuffsData
    {
        public int entity;
        public EZEcsWorld zoneWorld;

        /// <summary>
        /// An existing grid to fill; when null the definition adds its own.
        /// </summary>
        public FlexibleGridLayout layout;
    }
}
