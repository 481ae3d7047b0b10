// The selection tags MWAGlobal names (see Components.EntityTagBits).

namespace Components
{
    public partial class MWAGlobal
    {
        public const ulong TAG_SEL = EntityTagBits.SELECTED;
        public const ulong TAG_OBJECT = EntityTagBits.SELECTABLE_OBJECT;
        public const ulong TAG_SELCITY = EntityTagBits.SELECTED_CITY;
    }
}
