/*
 * Gives SettlerInventoryConsumptionSystem an injected asset service, one filter, adult and child
 * resource IDs and a currentDeltaTime float.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SettlerInventoryConsumptionSystem
    {
        [InjectService] private Service.Asset.IAssetService assetService;

        private EcsFilter<NoFilterData> filter;
        private int adultResourceID;
        private int childResourceID;
        private float currentDeltaTime;
    }
}
