using Framework.Services;

namespace Systems
{
    public partial class ExpeditionUnitOrderSystem
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Expedition.IExpeditionService expeditionService;
        [InjectService] private Service.Input.IInputService inputService;
        [InjectService] private Service.SelectEntity.ISelectEntityService selectEntityService;
        [InjectService] private Service.UI.IUIService uiService;
        [InjectService] private Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [InjectService] private Service.Unit.IUnitService unitService;
        [InjectService] private Service.Audio.IAudioService audioService;

        /// <summary>How long after a move order a second one counts as a double click.</summary>
        private const float DOUBLE_CLICK_TIME_IN_SECONDS = 0.3f;

        /// <summary>The outcomes of a move order that units comment on.</summary>
        private enum BarkType
        {
            Movement,
            CantReach,
            MoveToInteraction,
        }
    }
}
