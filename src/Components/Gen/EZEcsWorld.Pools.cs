// World glue of EZEcsWorld: its component pools, the entity manager that marks components dirty and
// the WorldInfo it was built for. The constructor fills the pools and injects the services.
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Components
{
    public partial class EZEcsWorld
    {
        /// <summary>
        /// Filled by the service framework through the InjectService attribute, not by anything in
        /// this part; it stays null until that injection has run, and both aliases below return
        /// whatever it holds at the moment they are read.
        /// </summary>
        [InjectService] private IEntityManagerService em;

        /// <summary>
        /// The pieces of this world name the entity manager also as dirtyMgr and
        /// ComponentBitmaskUtility when they mark a component dirty; both are the same service.
        /// </summary>
        private IEntityManagerService dirtyMgr => em;

        /// <summary>
        /// Read through on every access, so if em is replaced later both aliases follow it at once;
        /// neither keeps a reference of its own.
        /// </summary>
        private IEntityManagerService ComponentBitmaskUtility => em;

        /// <summary>
        /// Private and without a SerializeField attribute, unlike the worldInfo of EZInterWorld and
        /// EZMiscWorld; it is null until assigned.
        /// </summary>
        private Data.WorldInfo worldInfo;

        /// <summary>
        /// Each field is a Leopotam.EcsLite pool, which belongs to one world and holds at most one
        /// struct component of its type per entity. Get and Add return a ref, so changes must be
        /// made through that ref: copying the struct into a local and editing the copy leaves the
        /// stored component unchanged. Adding a component the entity already has is rejected in
        /// debug builds, so check Has first where the component may already be present.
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
        /// <summary>
        /// Last of the pools that all four world classes declare in this same order from
        /// TransformComponent on; pools of one component type in different worlds are separate, and
        /// an entity id only indexes the pools of its own world.
        /// </summary>
        public EcsPool<TimeoutComponent> pTimeoutComponent;
        /// <summary>
        /// From here on the pools are not in every world: CustomNameComponent and
        /// CharacterComponent also exist in EZInterWorld, FluffPathComponent and ZoneBuffComponent
        /// in EZVegetationWorld and GridSizeComponent in EZMiscWorld, each as a separate pool with
        /// its own entries.
        /// </summary>
        public EcsPool<CustomNameComponent> pCustomNameComponent;
        public EcsPool<TownCenterComponent> pTownCenterComponent;
        public EcsPool<BuildingProximityComponent> pBuildingProximityComponent;
        public EcsPool<FluffPathComponent> pFluffPathComponent;
        public EcsPool<AnimationBuildingComponent> pAnimationBuildingComponent;
        public EcsPool<BuildingInhabitantsComponent> pBuildingInhabitantsComponent;
        public EcsPool<FieldOfInfluenceMalusComponent> pFieldOfInfluenceMalusComponent;
        public EcsPool<BuffTriggerComponent> pBuffTriggerComponent;
        public EcsPool<ZoneBuffComponent> pZoneBuffComponent;
        public EcsPool<ResourceCleanerComponent> pResourceCleanerComponent;
        public EcsPool<NeedsResourceCleaningComponent> pNeedsResourceCleaningComponent;
        public EcsPool<CellProductionComponent> pCellProductionComponent;
        public EcsPool<BuildingUpgradeComponent> pBuildingUpgradeComponent;
        public EcsPool<ManualProductionComponent> pManualProductionComponent;
        public EcsPool<ProductionQueueComponent> pProductionQueueComponent;
        public EcsPool<CharacterComponent> pCharacterComponent;
        public EcsPool<BuildingWarningComponent> pBuildingWarningComponent;
        public EcsPool<GroundRequirmentComponent> pGroundRequirmentComponent;
        public EcsPool<EntityOccupiedByComponent> pEntityOccupiedByComponent;
        public EcsPool<EntityOccupationComponent> pEntityOccupationComponent;
        public EcsPool<ResourceSlotComponent> pResourceSlotComponent;
        public EcsPool<ResourceSlotRequirementComponent> pResourceSlotRequirementComponent;
        public EcsPool<ZoneSpecializationComponent> pZoneSpecializationComponent;
        public EcsPool<ZoneStateInfluenceComponent> pZoneStateInfluenceComponent;
        public EcsPool<RoadConnectionToTownCenterComponent> pRoadConnectionToTownCenterComponent;
        public EcsPool<GridSizeComponent> pGridSizeComponent;
        public EcsPool<BoneAttachmentComponent> pBoneAttachmentComponent;
        public EcsPool<ProcessingFluffComponent> pProcessingFluffComponent;
        public EcsPool<CancelFluffComponent> pCancelFluffComponent;
        public EcsPool<FluffRequestComponent> pFluffRequestComponent;
        public EcsPool<StorageComponent> pStorageComponent;
        public EcsPool<TargetComponent> pTargetComponent;
        public EcsPool<ConsumeEntityComponent> pConsumeEntityComponent;
        public EcsPool<FieldOfInfluenceComponent> pFieldOfInfluenceComponent;
        public EcsPool<SpawnEntityComponent> pSpawnEntityComponent;
        public EcsPool<ConvertResourcesComponent> pConvertResourcesComponent;
        public EcsPool<EntityRequirementsComponent> pEntityRequirementsComponent;
        public EcsPool<ResourceRequirementsComponent> pResourceRequirementsComponent;
        public EcsPool<WorkersComponent> pWorkersComponent;
        public EcsPool<ProductionComponent> pProductionComponent;
        public EcsPool<BuildingConstructionComponent> pBuildingConstructionComponent;
        public EcsPool<BuildingCostsComponent> pBuildingCostsComponent;
        /// <summary>
        /// Like every pool field, null until assigned; calling a pool before the world has set it
        /// throws NullReferenceException.
        /// </summary>
        public EcsPool<BuildingCategoryComponent> pBuildingCategoryComponent;
    }
}
