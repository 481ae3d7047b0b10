/*
 * Data for a resource tooltip: the resource id, the source of its data, and a zone or world index.
 */
using UnityEngine;

namespace UserInterface
{
    public class UIDef_ResourceTooltipData : UITooltipDataBase
    {
        [Tooltip("The id of the resource. If isWorldResources is set to true this should contain the entityID of the world resource.")]
        public int resourceID;
        public UIResourceOutput.ResourceDataType resourceDataType;
        public int zoneWorldIndex;
    }
}
