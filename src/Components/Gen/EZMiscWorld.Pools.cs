// World glue of EZMiscWorld: its component pools, the entity manager that marks components dirty and
// the WorldInfo it was built for. The constructor fills the pools and injects the services.
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Components
{
    public partial class EZMiscWorld
    {
        /// <summary>
        /// Set by injection, not saved; after a load it is available only once
        /// InjectServicesAfterLoad has called InjectServicesFor.
        /// </summary>
        [InjectService] private IEntityManagerService em;

        // Saved with the world, which has no formatter of its own and is read field by field.
        [UnityEngine.SerializeField] private Data.WorldInfo worldInfo;

        /// <summary>A world read from a save was made without its constructor: its services are injected here.</summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void InjectServicesAfterLoad()
        {
            // OnDeserialized fires after the serializer has read this object, so em is unset while
            // the fields are being read and is filled only here.
            Framework.Core.GetInstance().InjectServicesFor(this, true);
        }

        /// <summary>
        /// The pools down to TimeoutComponent are the block every world class declares in this
        /// order; each world keeps its own pool per type, and entity ids only index pools of the
        /// world they belong to.
        /// </summary>
        public EcsPool<TransformComponent> pTransformComponent;
        public EcsPool<RenderComponent> pRenderComponent;
        public EcsPool<DirtyComponent> pDirtyComponent;
        public EcsPool<DataWatchComponent> pDataWatchComponent;
        public EcsPool<TimerComponent> pTimerComponent;
        public EcsPool<VisualsComponent> pVisualsComponent;
        public EcsPool<EntityGroupComponent> pEntityGroupComponent;
        public EcsPool<TimerSetFlagAfterFinishComponent> pTimerSetFlagAfterFinishComponent;
        public EcsPool<DeBuffComponent> pDeBuffComponent;
        public EcsPool<TransformChangedComponent> pTransformChangedComponent;
        public EcsPool<ColliderComponent> pColliderComponent;
        public EcsPool<IterationsComponent> pIterationsComponent;
        public EcsPool<EntityDefinitionComponent> pEntityDefinitionComponent;
        public EcsPool<PathComponent> pPathComponent;
        public EcsPool<PathfinderComponent> pPathfinderComponent;
        public EcsPool<RequestPathComponent> pRequestPathComponent;
        public EcsPool<OnPathReadyComponent> pOnPathReadyComponent;
        public EcsPool<CoarseGridComponent> pCoarseGridComponent;
        public EcsPool<StopPathfinderComponent> pStopPathfinderComponent;
        public EcsPool<PatrolComponent> pPatrolComponent;
        public EcsPool<EntityInfoComponent> pEntityInfoComponent;
        public EcsPool<AudioAmbientComponent> pAudioAmbientComponent;
        public EcsPool<AudioOnClickComponent> pAudioOnClickComponent;
        public EcsPool<ChildrenComponent> pChildrenComponent;
        public EcsPool<ChangeGroundTypeComponent> pChangeGroundTypeComponent;
        public EcsPool<HighlightingComponent> pHighlightingComponent;
        public EcsPool<ChangedComponent> pChangedComponent;
        public EcsPool<LockedEntityComponent> pLockedEntityComponent;
        public EcsPool<ChangeAnimationComponent> pChangeAnimationComponent;
        public EcsPool<AnimationPathfinderComponent> pAnimationPathfinderComponent;
        public EcsPool<UnitRelevantComponent> pUnitRelevantComponent;
        public EcsPool<ParentComponent> pParentComponent;
        public EcsPool<NavGraphCutComponent> pNavGraphCutComponent;
        public EcsPool<LightsComponent> pLightsComponent;
        public EcsPool<AudioVehicleComponent> pAudioVehicleComponent;
        public EcsPool<EffectComponent> pEffectComponent;
        public EcsPool<TimeoutComponent> pTimeoutComponent;
        /// <summary>
        /// From here the pools differ between worlds: SlotBasedInventoryComponent is also pooled in
        /// EZInterWorld and GridSizeComponent in EZEcsWorld, each world keeping its own entries.
        /// </summary>
        public EcsPool<MainMenuRuinSetComponent> pMainMenuRuinSetComponent;
        public EcsPool<CellProductionModeComponent> pCellProductionModeComponent;
        public EcsPool<SlotBasedInventoryComponent> pSlotBasedInventoryComponent;
        public EcsPool<GridSizeComponent> pGridSizeComponent;
        /// <summary>
        /// Like every pool field, null until assigned; using a pool before the world has set it
        /// throws NullReferenceException.
        /// </summary>
        public EcsPool<BuildingModeComponent> pBuildingModeComponent;
    }
}
