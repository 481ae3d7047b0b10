/*
 * Holds BoneAttachmentSystem_Init's injected render and asset services and the reinit entity
 * filter it keeps.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BoneAttachmentSystem_Init
    {
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.Asset.IAssetService assetService;

        private EcsFilter<NoFilterData> reinit;
    }
}
