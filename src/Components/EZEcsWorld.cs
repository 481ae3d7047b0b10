/*
 * Builds an EcsLite world for one zone that creates a pool for each component type and wraps each
 * pool in typed Get, GetOrAdd, Has, Add, Del and dirty-marking accessors. The constructor fetches
 * every pool once into a field and pins it to a fixed slot through OverrideInternalBitmask. A slot
 * is a word index (0 or 1) plus a single-bit ulong mask. Each component region then repeats that
 * same (index, mask) pair as literals: the MarkDirty methods pass it to em._MarkComponentDirty
 * together with this world, and GetBitmaskInfo and the Bitmask properties return it to callers. A
 * slot change has to be made in the constructor and in the matching region together, or the pair
 * reported for a component will no longer be the one its pool was given.
 */
namespace Components {
using Data;
using Framework;
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;

	public partial class EZEcsWorld: EcsWorld, IGlobalEcsWorld {

		/// <summary>
		/// Chains to the main constructor with zone 0 and world id 0, so name is null and cfg is
		/// default. The result is a full world with every pool and bitmask set up, not an empty
		/// shell.
		/// </summary>
		public EZEcsWorld(): this(0, 0) {

		}

		/// <summary>
		/// Reads through to the current WorldInfo instead of caching the value, so after
		/// __SetWorldInfo replaces that object this returns the new object's ZoneId.
		/// </summary>
		public int ZoneID => worldInfo.ZoneId;
		
		/// <summary>
		/// The base EcsWorld is built first, with id and the config passed by reference; name is
		/// stored exactly as given, including null. The body then runs in a fixed order: service
		/// injection, WorldInfo creation, then the pools one by one.
		/// </summary>
		public EZEcsWorld(int zoneId, int id, string name = null, Config cfg = default) : base(id, ref cfg) {
			// Injection runs before any pool is created or any field below is assigned; the second
			// argument is passed as true.
			Core.GetInstance().InjectServicesFor(this, true);
			this.Name = name;

			// The zone id is held only inside this WorldInfo, with no separate field, which is why
			// ZoneID and __worldinfo both follow later replacements.
			worldInfo = new Data.WorldInfo(zoneId);

			// Each GetPool call takes an integer argument that differs per type (128, 16, 95, 64,
			// 12, 1 or -1 in this constructor). Keeping the returned pool in a field lets every
			// accessor below skip the generic type lookup.
			pTransformComponent = GetPool<TransformComponent>(128);
			// Pins the Transform pool to word 0, mask 1ul (bit 0); the Transform region repeats
			// exactly (0, 1ul). In word 0 each following pool takes the next bit, so the mask
			// doubles each time: Render 2 (bit 1), Dirty 4 (bit 2), DataWatch 8 (bit 3), and so
			// on.
			pTransformComponent.OverrideInternalBitmask(0, 1ul);
			pRenderComponent = GetPool<RenderComponent>(-1);
			pRenderComponent.OverrideInternalBitmask(0, 2ul);
			pDirtyComponent = GetPool<DirtyComponent>(16);
			pDirtyComponent.OverrideInternalBitmask(0, 4ul);
			pDataWatchComponent = GetPool<DataWatchComponent>(16);
			pDataWatchComponent.OverrideInternalBitmask(0, 8ul);
			pTimerComponent = GetPool<TimerComponent>(16);
			pTimerComponent.OverrideInternalBitmask(0, 16ul);
			pVisualsComponent = GetPool<VisualsComponent>(-1);
			pVisualsComponent.OverrideInternalBitmask(0, 32ul);
			pEntityGroupComponent = GetPool<EntityGroupComponent>(12);
			pEntityGroupComponent.OverrideInternalBitmask(0, 64ul);
			pTimerSetFlagAfterFinishComponent = GetPool<TimerSetFlagAfterFinishComponent>(16);
			pTimerSetFlagAfterFinishComponent.OverrideInternalBitmask(0, 128ul);
			pDeBuffComponent = GetPool<DeBuffComponent>(16);
			pDeBuffComponent.OverrideInternalBitmask(0, 256ul);
			pTransformChangedComponent = GetPool<TransformChangedComponent>(-1);
			pTransformChangedComponent.OverrideInternalBitmask(0, 512ul);
			pColliderComponent = GetPool<ColliderComponent>(-1);
			pColliderComponent.OverrideInternalBitmask(0, 1024ul);
			pIterationsComponent = GetPool<IterationsComponent>(-1);
			pIterationsComponent.OverrideInternalBitmask(0, 2048ul);
			pEntityDefinitionComponent = GetPool<EntityDefinitionComponent>(-1);
			pEntityDefinitionComponent.OverrideInternalBitmask(0, 4096ul);
			pPathComponent = GetPool<PathComponent>(-1);
			pPathComponent.OverrideInternalBitmask(0, 8192ul);
			pPathfinderComponent = GetPool<PathfinderComponent>(-1);
			pPathfinderComponent.OverrideInternalBitmask(0, 16384ul);
			pRequestPathComponent = GetPool<RequestPathComponent>(-1);
			pRequestPathComponent.OverrideInternalBitmask(0, 32768ul);
			pOnPathReadyComponent = GetPool<OnPathReadyComponent>(-1);
			pOnPathReadyComponent.OverrideInternalBitmask(0, 65536ul);
			pCoarseGridComponent = GetPool<CoarseGridComponent>(95);
			pCoarseGridComponent.OverrideInternalBitmask(0, 131072ul);
			pStopPathfinderComponent = GetPool<StopPathfinderComponent>(-1);
			pStopPathfinderComponent.OverrideInternalBitmask(0, 262144ul);
			pPatrolComponent = GetPool<PatrolComponent>(-1);
			pPatrolComponent.OverrideInternalBitmask(0, 524288ul);
			pEntityInfoComponent = GetPool<EntityInfoComponent>(-1);
			pEntityInfoComponent.OverrideInternalBitmask(0, 1048576ul);
			pAudioAmbientComponent = GetPool<AudioAmbientComponent>(95);
			pAudioAmbientComponent.OverrideInternalBitmask(0, 2097152ul);
			pAudioOnClickComponent = GetPool<AudioOnClickComponent>(95);
			pAudioOnClickComponent.OverrideInternalBitmask(0, 4194304ul);
			pChildrenComponent = GetPool<ChildrenComponent>(-1);
			pChildrenComponent.OverrideInternalBitmask(0, 8388608ul);
			pChangeGroundTypeComponent = GetPool<ChangeGroundTypeComponent>(-1);
			pChangeGroundTypeComponent.OverrideInternalBitmask(0, 16777216ul);
			pHighlightingComponent = GetPool<HighlightingComponent>(-1);
			pHighlightingComponent.OverrideInternalBitmask(0, 33554432ul);
			pChangedComponent = GetPool<ChangedComponent>(-1);
			pChangedComponent.OverrideInternalBitmask(0, 67108864ul);
			pLockedEntityComponent = GetPool<LockedEntityComponent>(16);
			pLockedEntityComponent.OverrideInternalBitmask(0, 134217728ul);
			pChangeAnimationComponent = GetPool<ChangeAnimationComponent>(-1);
			pChangeAnimationComponent.OverrideInternalBitmask(0, 268435456ul);
			pAnimationPathfinderComponent = GetPool<AnimationPathfinderComponent>(-1);
			pAnimationPathfinderComponent.OverrideInternalBitmask(0, 536870912ul);
			pUnitRelevantComponent = GetPool<UnitRelevantComponent>(-1);
			pUnitRelevantComponent.OverrideInternalBitmask(0, 1073741824ul);
			pParentComponent = GetPool<ParentComponent>(-1);
			pParentComponent.OverrideInternalBitmask(0, 2147483648ul);
			pNavGraphCutComponent = GetPool<NavGraphCutComponent>(-1);
			// 4294967296 is 2^32, the first mask that no longer fits in 32 bits, so these masks
			// work only as ulong. NavGraphCut occupies bit 32 of word 0.
			pNavGraphCutComponent.OverrideInternalBitmask(0, 4294967296ul);
			pLightsComponent = GetPool<LightsComponent>(-1);
			pLightsComponent.OverrideInternalBitmask(0, 8589934592ul);
			pAudioVehicleComponent = GetPool<AudioVehicleComponent>(1);
			pAudioVehicleComponent.OverrideInternalBitmask(0, 17179869184ul);
			pEffectComponent = GetPool<EffectComponent>(-1);
			pEffectComponent.OverrideInternalBitmask(0, 34359738368ul);
			pTimeoutComponent = GetPool<TimeoutComponent>(128);
			pTimeoutComponent.OverrideInternalBitmask(0, 68719476736ul);
			pCustomNameComponent = GetPool<CustomNameComponent>(16);
			// 137438953472 is 2^37, so CustomName takes bit 37, the highest bit used in word 0.
			// Bits 0 through 37 of word 0 each belong to exactly one pool.
			pCustomNameComponent.OverrideInternalBitmask(0, 137438953472ul);
			pTownCenterComponent = GetPool<TownCenterComponent>(-1);
			// From here the slots move to word 1 and start at 4194304, which is 2^22, instead of
			// at bit 0. Each later pool again doubles the mask, and bits 0–21 of word 1 are not
			// assigned in this constructor.
			pTownCenterComponent.OverrideInternalBitmask(1, 4194304ul);
			pBuildingProximityComponent = GetPool<BuildingProximityComponent>(-1);
			pBuildingProximityComponent.OverrideInternalBitmask(1, 8388608ul);
			pFluffPathComponent = GetPool<FluffPathComponent>(-1);
			pFluffPathComponent.OverrideInternalBitmask(1, 16777216ul);
			pAnimationBuildingComponent = GetPool<AnimationBuildingComponent>(-1);
			pAnimationBuildingComponent.OverrideInternalBitmask(1, 33554432ul);
			pBuildingInhabitantsComponent = GetPool<BuildingInhabitantsComponent>(-1);
			pBuildingInhabitantsComponent.OverrideInternalBitmask(1, 67108864ul);
			pFieldOfInfluenceMalusComponent = GetPool<FieldOfInfluenceMalusComponent>(-1);
			pFieldOfInfluenceMalusComponent.OverrideInternalBitmask(1, 134217728ul);
			pBuffTriggerComponent = GetPool<BuffTriggerComponent>(-1);
			pBuffTriggerComponent.OverrideInternalBitmask(1, 268435456ul);
			pZoneBuffComponent = GetPool<ZoneBuffComponent>(-1);
			pZoneBuffComponent.OverrideInternalBitmask(1, 536870912ul);
			pResourceCleanerComponent = GetPool<ResourceCleanerComponent>(-1);
			pResourceCleanerComponent.OverrideInternalBitmask(1, 1073741824ul);
			pNeedsResourceCleaningComponent = GetPool<NeedsResourceCleaningComponent>(-1);
			pNeedsResourceCleaningComponent.OverrideInternalBitmask(1, 2147483648ul);
			pCellProductionComponent = GetPool<CellProductionComponent>(-1);
			pCellProductionComponent.OverrideInternalBitmask(1, 4294967296ul);
			pBuildingUpgradeComponent = GetPool<BuildingUpgradeComponent>(-1);
			pBuildingUpgradeComponent.OverrideInternalBitmask(1, 8589934592ul);
			pManualProductionComponent = GetPool<ManualProductionComponent>(95);
			pManualProductionComponent.OverrideInternalBitmask(1, 17179869184ul);
			pProductionQueueComponent = GetPool<ProductionQueueComponent>(95);
			pProductionQueueComponent.OverrideInternalBitmask(1, 34359738368ul);
			pCharacterComponent = GetPool<CharacterComponent>(-1);
			pCharacterComponent.OverrideInternalBitmask(1, 68719476736ul);
			pBuildingWarningComponent = GetPool<BuildingWarningComponent>(-1);
			pBuildingWarningComponent.OverrideInternalBitmask(1, 137438953472ul);
			pGroundRequirmentComponent = GetPool<GroundRequirmentComponent>(-1);
			pGroundRequirmentComponent.OverrideInternalBitmask(1, 274877906944ul);
			pEntityOccupiedByComponent = GetPool<EntityOccupiedByComponent>(-1);
			pEntityOccupiedByComponent.OverrideInternalBitmask(1, 549755813888ul);
			pEntityOccupationComponent = GetPool<EntityOccupationComponent>(-1);
			pEntityOccupationComponent.OverrideInternalBitmask(1, 1099511627776ul);
			pResourceSlotComponent = GetPool<ResourceSlotComponent>(-1);
			pResourceSlotComponent.OverrideInternalBitmask(1, 2199023255552ul);
			pResourceSlotRequirementComponent = GetPool<ResourceSlotRequirementComponent>(-1);
			pResourceSlotRequirementComponent.OverrideInternalBitmask(1, 4398046511104ul);
			pZoneSpecializationComponent = GetPool<ZoneSpecializationComponent>(-1);
			pZoneSpecializationComponent.OverrideInternalBitmask(1, 8796093022208ul);
			pZoneStateInfluenceComponent = GetPool<ZoneStateInfluenceComponent>(-1);
			pZoneStateInfluenceComponent.OverrideInternalBitmask(1, 17592186044416ul);
			pRoadConnectionToTownCenterComponent = GetPool<RoadConnectionToTownCenterComponent>(95);
			pRoadConnectionToTownCenterComponent.OverrideInternalBitmask(1, 35184372088832ul);
			pGridSizeComponent = GetPool<GridSizeComponent>(95);
			pGridSizeComponent.OverrideInternalBitmask(1, 70368744177664ul);
			pBoneAttachmentComponent = GetPool<BoneAttachmentComponent>(-1);
			pBoneAttachmentComponent.OverrideInternalBitmask(1, 140737488355328ul);
			pProcessingFluffComponent = GetPool<ProcessingFluffComponent>(64);
			pProcessingFluffComponent.OverrideInternalBitmask(1, 281474976710656ul);
			pCancelFluffComponent = GetPool<CancelFluffComponent>(64);
			pCancelFluffComponent.OverrideInternalBitmask(1, 562949953421312ul);
			pFluffRequestComponent = GetPool<FluffRequestComponent>(95);
			pFluffRequestComponent.OverrideInternalBitmask(1, 1125899906842624ul);
			pStorageComponent = GetPool<StorageComponent>(-1);
			pStorageComponent.OverrideInternalBitmask(1, 2251799813685248ul);
			pTargetComponent = GetPool<TargetComponent>(-1);
			pTargetComponent.OverrideInternalBitmask(1, 4503599627370496ul);
			pConsumeEntityComponent = GetPool<ConsumeEntityComponent>(-1);
			pConsumeEntityComponent.OverrideInternalBitmask(1, 9007199254740992ul);
			pFieldOfInfluenceComponent = GetPool<FieldOfInfluenceComponent>(-1);
			pFieldOfInfluenceComponent.OverrideInternalBitmask(1, 18014398509481984ul);
			pSpawnEntityComponent = GetPool<SpawnEntityComponent>(-1);
			pSpawnEntityComponent.OverrideInternalBitmask(1, 36028797018963968ul);
			pConvertResourcesComponent = GetPool<ConvertResourcesComponent>(16);
			pConvertResourcesComponent.OverrideInternalBitmask(1, 72057594037927936ul);
			pEntityRequirementsComponent = GetPool<EntityRequirementsComponent>(-1);
			pEntityRequirementsComponent.OverrideInternalBitmask(1, 144115188075855872ul);
			pResourceRequirementsComponent = GetPool<ResourceRequirementsComponent>(-1);
			pResourceRequirementsComponent.OverrideInternalBitmask(1, 288230376151711744ul);
			pWorkersComponent = GetPool<WorkersComponent>(16);
			pWorkersComponent.OverrideInternalBitmask(1, 576460752303423488ul);
			pProductionComponent = GetPool<ProductionComponent>(-1);
			pProductionComponent.OverrideInternalBitmask(1, 1152921504606846976ul);
			pBuildingConstructionComponent = GetPool<BuildingConstructionComponent>(16);
			pBuildingConstructionComponent.OverrideInternalBitmask(1, 2305843009213693952ul);
			pBuildingCostsComponent = GetPool<BuildingCostsComponent>(16);
			pBuildingCostsComponent.OverrideInternalBitmask(1, 4611686018427387904ul);
			pBuildingCategoryComponent = GetPool<BuildingCategoryComponent>(-1);
			// 9223372036854775808 is 2^63, the top bit of a ulong, so BuildingCategory takes the
			// last bit of word 1. Word 1 therefore holds bits 22 through 63 with no room above,
			// and a further pool would need another word index.
			pBuildingCategoryComponent.OverrideInternalBitmask(1, 9223372036854775808ul);
		}

		/// <summary>
		/// Replaces the whole WorldInfo object and touches nothing else, so the pools keep their
		/// slots and only ZoneID and __worldinfo change what they report.
		/// </summary>
		public void __SetWorldInfo(WorldInfo worldInfo) {
			this.worldInfo = worldInfo;
		}

		/// <summary>
		/// Returns the stored WorldInfo object itself: the one __SetWorldInfo last set, or the one
		/// the constructor created.
		/// </summary>
		public WorldInfo __worldinfo => worldInfo;

		#region Transform Pool

		/// <summary>
		/// Returns a reference into the pool's storage, so writes through it change the component
		/// in place. EcsLite pools keep structs in a dense array that Add may grow, so hold the
		/// reference only until the next Add to this pool.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformComponent GetTransformComponent(int entity) {
			return ref pTransformComponent.Get(entity);
		}

		/// <summary>
		/// Checks Has first so that Add runs only for an entity without a Transform; otherwise it
		/// hands back a reference to the existing one. Either branch yields a writable reference
		/// into the pool, with the same lifetime limit as GetTransformComponent.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformComponent GetOrAddTransformComponent(int entity) {
			var pool = pTransformComponent;
			return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
		}

		/// <summary>
		/// Resolves the world that owns the packed id with GetPackedWorld&lt;EZEcsWorld&gt;, then
		/// asks that world, not this one, using the same integer as the entity argument. On
		/// success, result receives a copy of the struct, so changes to it do not reach the pool;
		/// when the component is absent, result is default and false is returned.
		/// </summary>
		public bool HasTransformComponent(int packedEntity, out TransformComponent result) {
			var world = GetPackedWorld<EZEcsWorld>(packedEntity);
			if (world.HasTransformComponent(packedEntity)) {
				result = world.GetTransformComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		/// <summary>
		/// Single-world check; the packed overload above calls it on the resolved world.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasTransformComponent(int entity) {
			return pTransformComponent.Has(entity);
		}

		/// <summary>
		/// Adds straight to the pool without a Has check. Use GetOrAddTransformComponent when the
		/// entity may already carry a Transform.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TransformComponent AddTransformComponent(int entity) {
			return ref pTransformComponent.Add(entity);
		}

		/// <summary>
		/// Removes without checking first; DelTransformComponentIfPresent below is the guarded
		/// form.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTransformComponent(int entity) {
			pTransformComponent.Del(entity);
		}

		/// <summary>
		/// Reads Has first and skips Del entirely when the entity has no Transform.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTransformComponentIfPresent(int entity) {
			var pool = pTransformComponent;
			if (pool.Has(entity)) {
				pool.Del(entity);
			}
		}

		/// <summary>
		/// Forwards the entity, the Transform slot (0, 1ul) and this world to
		/// em._MarkComponentDirty. The pair must stay equal to the one set in the constructor, or
		/// another component's bit would be marked.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTransformComponent(int entity) {
			em._MarkComponentDirty(entity, 0, 1ul, this);
		}

		/// <summary>
		/// Returns the same literal pair as the constructor override: word 0, bit 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int index, ulong bitMask) GetBitmaskInfoTransformComponent() {
			return (0, 1ul);
		}

		/// <summary>
		/// Property form of GetBitmaskInfoTransformComponent; it builds a new tuple with the same
		/// two values on every read.
		/// </summary>
		public (int index, ulong bitMask) BitmaskTransformComponent => (0, 1ul);

		#endregion

		#region Render Pool

		/// <summary>
		/// The Render region mirrors Transform, with slot (0, 2ul), which is word 0, bit 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RenderComponent GetRenderComponent(int entity) {
			return ref pRenderComponent.Get(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RenderComponent GetOrAddRenderComponent(int entity) {
			var pool = pRenderComponent;
			return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
		}

		/// <summary>
		/// Same flow as the Transform overload: finds the owning world from the packed id, then
		/// returns a copy of its Render component, or default with false.
		/// </summary>
		public bool HasRenderComponent(int packedEntity, out RenderComponent result) {
			var world = GetPackedWorld<EZEcsWorld>(packedEntity);
			if (world.HasRenderComponent(packedEntity)) {
				result = world.GetRenderComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasRenderComponent(int entity) {
			return pRenderComponent.Has(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref RenderComponent AddRenderComponent(int entity) {
			return ref pRenderComponent.Add(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelRenderComponent(int entity) {
			pRenderComponent.Del(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelRenderComponentIfPresent(int entity) {
			var pool = pRenderComponent;
			if (pool.Has(entity)) {
				pool.Del(entity);
			}
		}

		/// <summary>
		/// 2ul is 1 &lt;&lt; 1, matching the constructor's override for the Render pool; a mismatch
		/// would mark a different component dirty.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyRenderComponent(int entity) {
			em._MarkComponentDirty(entity, 0, 2ul, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int index, ulong bitMask) GetBitmaskInfoRenderComponent() {
			return (0, 2ul);
		}

		public (int index, ulong bitMask) BitmaskRenderComponent => (0, 2ul);

		#endregion

		#region Dirty Pool

		/// <summary>
		/// The Dirty region uses slot (0, 4ul), which is word 0, bit 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DirtyComponent GetDirtyComponent(int entity) {
			return ref pDirtyComponent.Get(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DirtyComponent GetOrAddDirtyComponent(int entity) {
			var pool = pDirtyComponent;
			return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
		}

		public bool HasDirtyComponent(int packedEntity, out DirtyComponent result) {
			var world = GetPackedWorld<EZEcsWorld>(packedEntity);
			if (world.HasDirtyComponent(packedEntity)) {
				result = world.GetDirtyComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasDirtyComponent(int entity) {
			return pDirtyComponent.Has(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DirtyComponent AddDirtyComponent(int entity) {
			return ref pDirtyComponent.Add(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDirtyComponent(int entity) {
			pDirtyComponent.Del(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDirtyComponentIfPresent(int entity) {
			var pool = pDirtyComponent;
			if (pool.Has(entity)) {
				pool.Del(entity);
			}
		}

		/// <summary>
		/// Marks the Dirty component itself as changed with slot (0, 4ul), through the same
		/// em._MarkComponentDirty path as every other component.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyDirtyComponent(int entity) {
			em._MarkComponentDirty(entity, 0, 4ul, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int index, ulong bitMask) GetBitmaskInfoDirtyComponent() {
			return (0, 4ul);
		}

		public (int index, ulong bitMask) BitmaskDirtyComponent => (0, 4ul);

		#endregion

		#region DataWatch Pool

		/// <summary>
		/// The DataWatch region uses slot (0, 8ul), which is word 0, bit 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DataWatchComponent GetDataWatchComponent(int entity) {
			return ref pDataWatchComponent.Get(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DataWatchComponent GetOrAddDataWatchComponent(int entity) {
			var pool = pDataWatchComponent;
			return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
		}

		public bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result) {
			var world = GetPackedWorld<EZEcsWorld>(packedEntity);
			if (world.HasDataWatchComponent(packedEntity)) {
				result = world.GetDataWatchComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasDataWatchComponent(int entity) {
			return pDataWatchComponent.Has(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref DataWatchComponent AddDataWatchComponent(int entity) {
			return ref pDataWatchComponent.Add(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDataWatchComponent(int entity) {
			pDataWatchComponent.Del(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelDataWatchComponentIfPresent(int entity) {
			var pool = pDataWatchComponent;
			if (pool.Has(entity)) {
				pool.Del(entity);
			}
		}

		/// <summary>
		/// 8ul is 1 &lt;&lt; 3, matching the DataWatch override in the constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyDataWatchComponent(int entity) {
			em._MarkComponentDirty(entity, 0, 8ul, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int index, ulong bitMask) GetBitmaskInfoDataWatchComponent() {
			return (0, 8ul);
		}

		public (int index, ulong bitMask) BitmaskDataWatchComponent => (0, 8ul);

		#endregion

		#region Timer Pool

		/// <summary>
		/// The Timer region uses slot (0, 16ul), which is word 0, bit 4.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerComponent GetTimerComponent(int entity) {
			return ref pTimerComponent.Get(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerComponent GetOrAddTimerComponent(int entity) {
			var pool = pTimerComponent;
			return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
		}

		/// <summary>
		/// Packed lookup as for Transform; result is a copy of the Timer struct, so edit timers
		/// through GetTimerComponent instead.
		/// </summary>
		public bool HasTimerComponent(int packedEntity, out TimerComponent result) {
			var world = GetPackedWorld<EZEcsWorld>(packedEntity);
			if (world.HasTimerComponent(packedEntity)) {
				result = world.GetTimerComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasTimerComponent(int entity) {
			return pTimerComponent.Has(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref TimerComponent AddTimerComponent(int entity) {
			return ref pTimerComponent.Add(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimerComponent(int entity) {
			pTimerComponent.Del(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelTimerComponentIfPresent(int entity) {
			var pool = pTimerComponent;
			if (pool.Has(entity)) {
				pool.Del(entity);
			}
		}

		/// <summary>
		/// 16ul is 1 &lt;&lt; 4, matching the Timer override in the constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyTimerComponent(int entity) {
			em._MarkComponentDirty(entity, 0, 16ul, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int index, ulong bitMask) GetBitmaskInfoTimerComponent() {
			return (0, 16ul);
		}

		public (int index, ulong bitMask) BitmaskTimerComponent => (0, 16ul);

		#endregion

		#region Visuals Pool

		/// <summary>
		/// The Visuals region uses slot (0, 32ul), which is word 0, bit 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref VisualsComponent GetVisualsComponent(int entity) {
			return ref pVisualsComponent.Get(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref VisualsComponent GetOrAddVisualsComponent(int entity) {
			var pool = pVisualsComponent;
			return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
		}

		public bool HasVisualsComponent(int packedEntity, out VisualsComponent result) {
			var world = GetPackedWorld<EZEcsWorld>(packedEntity);
			if (world.HasVisualsComponent(packedEntity)) {
				result = world.GetVisualsComponent(packedEntity);
				return true;
			}

			result = default;
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool HasVisualsComponent(int entity) {
			return pVisualsComponent.Has(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref VisualsComponent AddVisualsComponent(int entity) {
			return ref pVisualsComponent.Add(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelVisualsComponent(int entity) {
			pVisualsComponent.Del(entity);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void DelVisualsComponentIfPresent(int entity) {
			var pool = pVisualsComponent;
			if (pool.Has(entity)) {
				pool.Del(entity);
			}
		}

		/// <summary>
		/// 32ul is 1 &lt;&lt; 5, matching the override given to the Visuals pool.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void MarkDirtyVisualsComponent(int entity) {
			em._MarkComponentDirty(entity, 0, 32ul, this);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public (int index, ulong bitMask) GetBitmaskInfoVisualsComponent() {
			return (0, 32ul);
		}

		public (int index, ulong bitMask) BitmaskVisualsComponent => (0, 32ul);

		#endregion

		#region EntityGroup Pool

		/// <summary>
		/// The constructor pins the EntityGroup pool to (0, 64ul), which is word 0, bit 6. Like the
		/// other Get accessors, this returns a reference into that pool's storage.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ref EntityGroupComponent GetEntityGroupComponent(int entity) {
			return ref pEntityGroupComponent.Get(entity);
		}

		#endregion

	}

}
