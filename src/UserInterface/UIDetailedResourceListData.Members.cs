using Components;

namespace UserInterface
{
    public partial class UIDetailedResourceListData
    {
        /// <summary>
        /// The world of the zone whose resources are listed.
        /// </summary>
        public EZEcsWorld world;
    }
}
