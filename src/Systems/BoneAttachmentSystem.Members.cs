/*
 * Declares the state of BoneAttachmentSystem: an injected render service and one entity filter,
 * settlers.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BoneAttachmentSystem
    {
        [InjectService] private Service.Render.IRenderService renderService;

        private EcsFilter<NoFilterData> settlers;
    }
}
