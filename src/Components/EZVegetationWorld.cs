/*
 * Sets up an ECS world (Leopotam.EcsLite) that creates 44 component pools at construction and pins
 * each pool to a fixed pair: an index (0 or 1) and a single bit of a ulong mask. Every pool gets
 * the same kinds of typed helpers: ref access, add, get-or-add, presence tests, delete,
 * delete-if-present, and a dirty-marking call that hands the pool's pair, the entity and this
 * world to em._MarkComponentDirty. Each pair is written out four times per component (constructor,
 * MarkDirty, GetBitmaskInfo, Bitmask), and those copies must stay equal. Index 0 uses bits 0 to 36
 * and index 1 uses bits 57 to 63, so no two pools share a pair. Zone data lives in worldInfo,
 * which the constructor creates and __SetWorldInfo can replace. The IGlobalEcsWorld tag and entity
 * calls are forwarded to the EcsWorld base.
 */
using System.Runtime.CompilerServices;
using Data;
using Leopotam.EcsLite;

namespace Components 
{
    public partial class EZVegetationWorld : EcsWorld, IGlobalEcsWorld
    {
        /// <summary>
        /// Reads the zone through worldInfo on every access, so the value follows whichever
        /// WorldInfo was most recently stored by the constructor or by __SetWorldInfo.
        /// </summary>
        public int ZoneID
        {
            get
            {
                return worldInfo.ZoneId;
            }
        }

        /// <summary>
        /// Parameterless path: chains to the main constructor with zone 0, world id 0, no name and
        /// a default EcsWorld.Config, so it runs the same pool and bitmask setup.
        /// </summary>
        public EZVegetationWorld() : this(0, 0) { }

        /// <summary>
        /// The config is passed to the base by ref, so the base constructor works on this
        /// parameter's local copy and not on the caller's variable. After the base runs, the body
        /// does four things in order: service injection, Name, worldInfo, and then pool creation
        /// with bitmask pinning.
        /// </summary>
        public EZVegetationWorld(int zoneId, int id, string name = null, EcsWorld.Config cfg = default)
            : base(id, ref cfg)
        {
            // Runs before Name, worldInfo and every pool field are assigned below. Anything this
            // call reaches on the new world therefore still sees those members as the base
            // constructor and field initialisers left them.
            Framework.Core.GetInstance().InjectServicesFor(this, true);

            Name = name;
            // The zoneId argument is the value ZoneID reports until __SetWorldInfo swaps in
            // another WorldInfo.
            worldInfo = new WorldInfo(zoneId);

            // OVERRIDE BITMASK
            pTransformComponent = GetPool<TransformComponent>(256);
            // Each pool is created with GetPool and then immediately pinned to its pair. The
            // integer given to GetPool varies per pool (256, 16, 12, 4, 1 or -1) and is passed
            // through unchanged. The pair given here, for TransformComponent (0, 1 << 0 = 1), is
            // the same pair that the component's MarkDirty, GetBitmaskInfo and Bitmask members
            // repeat further down. Changing it here alone would make those members disagree with
            // the pool.
            pTransformComponent.OverrideInternalBitmask(0, 1 << 0);
            pRenderComponent = GetPool<RenderComponent>(-1);
            // RenderComponent: index 0, bit 1, mask value 2. Each following pool moves one bit
            // higher on index 0.
            pRenderComponent.OverrideInternalBitmask(0, 1 << 1);
            pDirtyComponent = GetPool<DirtyComponent>(16);
            pDirtyComponent.OverrideInternalBitmask(0, 1 << 2);
            pDataWatchComponent = GetPool<DataWatchComponent>(16);
            pDataWatchComponent.OverrideInternalBitmask(0, 1 << 3);
            pTimerComponent = GetPool<TimerComponent>(16);
            pTimerComponent.OverrideInternalBitmask(0, 1 << 4);
            pVisualsComponent = GetPool<VisualsComponent>(-1);
            pVisualsComponent.OverrideInternalBitmask(0, 1 << 5);
            pEntityGroupComponent = GetPool<EntityGroupComponent>(12);
            pEntityGroupComponent.OverrideInternalBitmask(0, 1 << 6);
            pTimerSetFlagAfterFinishComponent = GetPool<TimerSetFlagAfterFinishComponent>(16);
            pTimerSetFlagAfterFinishComponent.OverrideInternalBitmask(0, 1 << 7);
            pDeBuffComponent = GetPool<DeBuffComponent>(16);
            pDeBuffComponent.OverrideInternalBitmask(0, 1 << 8);
            pTransformChangedComponent = GetPool<TransformChangedComponent>(-1);
            pTransformChangedComponent.OverrideInternalBitmask(0, 1 << 9);
            pColliderComponent = GetPool<ColliderComponent>(-1);
            pColliderComponent.OverrideInternalBitmask(0, 1 << 10);
            pIterationsComponent = GetPool<IterationsComponent>(-1);
            // IterationsComponent takes bit 11, mask 2048. Pools continue in declaration order,
            // one bit each.
            pIterationsComponent.OverrideInternalBitmask(0, 1 << 11);
            pEntityDefinitionComponent = GetPool<EntityDefinitionComponent>(-1);
            pEntityDefinitionComponent.OverrideInternalBitmask(0, 1 << 12);
            pPathComponent = GetPool<PathComponent>(4);
            pPathComponent.OverrideInternalBitmask(0, 1 << 13);
            pPathfinderComponent = GetPool<PathfinderComponent>(4);
            pPathfinderComponent.OverrideInternalBitmask(0, 1 << 14);
            pRequestPathComponent = GetPool<RequestPathComponent>(4);
            pRequestPathComponent.OverrideInternalBitmask(0, 1 << 15);
            pOnPathReadyComponent = GetPool<OnPathReadyComponent>(4);
            pOnPathReadyComponent.OverrideInternalBitmask(0, 1 << 16);
            pCoarseGridComponent = GetPool<CoarseGridComponent>(4);
            pCoarseGridComponent.OverrideInternalBitmask(0, 1 << 17);
            pStopPathfinderComponent = GetPool<StopPathfinderComponent>(-1);
            pStopPathfinderComponent.OverrideInternalBitmask(0, 1 << 18);
            pPatrolComponent = GetPool<PatrolComponent>(-1);
            pPatrolComponent.OverrideInternalBitmask(0, 1 << 19);
            pEntityInfoComponent = GetPool<EntityInfoComponent>(-1);
            pEntityInfoComponent.OverrideInternalBitmask(0, 1 << 20);
            pAudioAmbientComponent = GetPool<AudioAmbientComponent>(12);
            pAudioAmbientComponent.OverrideInternalBitmask(0, 1 << 21);
            pAudioOnClickComponent = GetPool<AudioOnClickComponent>(12);
            pAudioOnClickComponent.OverrideInternalBitmask(0, 1 << 22);
            pChildrenComponent = GetPool<ChildrenComponent>(-1);
            pChildrenComponent.OverrideInternalBitmask(0, 1 << 23);
            pChangeGroundTypeComponent = GetPool<ChangeGroundTypeComponent>(-1);
            pChangeGroundTypeComponent.OverrideInternalBitmask(0, 1 << 24);
            pHighlightingComponent = GetPool<HighlightingComponent>(-1);
            pHighlightingComponent.OverrideInternalBitmask(0, 1 << 25);
            pChangedComponent = GetPool<ChangedComponent>(-1);
            pChangedComponent.OverrideInternalBitmask(0, 1 << 26);
            pLockedEntityComponent = GetPool<LockedEntityComponent>(16);
            pLockedEntityComponent.OverrideInternalBitmask(0, 1 << 27);
            pChangeAnimationComponent = GetPool<ChangeAnimationComponent>(-1);
            pChangeAnimationComponent.OverrideInternalBitmask(0, 1 << 28);
            pAnimationPathfinderComponent = GetPool<AnimationPathfinderComponent>(-1);
            pAnimationPathfinderComponent.OverrideInternalBitmask(0, 1 << 29);
            pUnitRelevantComponent = GetPool<UnitRelevantComponent>(-1);
            // 1 << 30 (1073741824) is the highest shift here that still fits a positive int
            // constant, so it can be written without the UL suffix.
            pUnitRelevantComponent.OverrideInternalBitmask(0, 1 << 30);
            pParentComponent = GetPool<ParentComponent>(-1);
            // From bit 31 onward the shift is written 1UL. As an int constant, 1 << 31 is
            // -2147483648, which cannot implicitly convert to the ulong mask that
            // ParentComponent's tuple members return. 1UL << 31 gives 2147483648.
            pParentComponent.OverrideInternalBitmask(0, 1UL << 31);
            pNavGraphCutComponent = GetPool<NavGraphCutComponent>(-1);
            // 1UL << 32 is 4294967296, which does not fit in 32 bits at all, so the ulong form is
            // mandatory here.
            pNavGraphCutComponent.OverrideInternalBitmask(0, 1UL << 32);
            pLightsComponent = GetPool<LightsComponent>(-1);
            pLightsComponent.OverrideInternalBitmask(0, 1UL << 33);
            pAudioVehicleComponent = GetPool<AudioVehicleComponent>(1);
            pAudioVehicleComponent.OverrideInternalBitmask(0, 1UL << 34);
            pEffectComponent = GetPool<EffectComponent>(-1);
            pEffectComponent.OverrideInternalBitmask(0, 1UL << 35);
            pTimeoutComponent = GetPool<TimeoutComponent>(256);
            // TimeoutComponent ends the index-0 run at bit 36 (68719476736). Bits 37 to 56 of
            // index 0 are left unassigned by this constructor.
            pTimeoutComponent.OverrideInternalBitmask(0, 1UL << 36);
            pRuinSetGroundTypesComponent = GetPool<RuinSetGroundTypesComponent>(-1);
            // The index switches to 1 here, and its bits start at 57 (1UL << 57 =
            // 144115188075855872). The seven index-1 pools then fill bits 57 to 63 in order.
            pRuinSetGroundTypesComponent.OverrideInternalBitmask(1, 1UL << 57);
            pRuinSetComponent = GetPool<RuinSetComponent>(-1);
            pRuinSetComponent.OverrideInternalBitmask(1, 1UL << 58);
            pSpawnChildEntityComponent = GetPool<SpawnChildEntityComponent>(-1);
            pSpawnChildEntityComponent.OverrideInternalBitmask(1, 1UL << 59);
            pGrowComponent = GetPool<GrowComponent>(-1);
            pGrowComponent.OverrideInternalBitmask(1, 1UL << 60);
            pFluffPathComponent = GetPool<FluffPathComponent>(-1);
            pFluffPathComponent.OverrideInternalBitmask(1, 1UL << 61);
            pRuinSetEntityComponent = GetPool<RuinSetEntityComponent>(-1);
            pRuinSetEntityComponent.OverrideInternalBitmask(1, 1UL << 62);
            pZoneBuffComponent = GetPool<ZoneBuffComponent>(-1);
            // Bit 63 (9223372036854775808) is the top bit of a ulong. A further shift of 1UL << 64
            // would not reach a new bit, because C# masks a ulong shift count to its low six bits:
            // 64 becomes 0 and the result would be 1. Any additional pool therefore needs a bit
            // that is still free or another index.
            pZoneBuffComponent.OverrideInternalBitmask(1, 1UL << 63);

        }

        // @formatter:off
        public void __SetWorldInfo(Data.WorldInfo worldInfo)
        {
            // Replaces the stored WorldInfo outright. From this call on, ZoneID and __worldinfo
            // both report values from the new instance.
            this.worldInfo = worldInfo;
        }

        /// <summary>
        /// Read-only access to the same worldInfo field that ZoneID reads through.
        /// </summary>
        public Data.WorldInfo __worldinfo => worldInfo;

        #region TransformComponent
            /// <summary>
            /// Returns a ref into pTransformComponent's storage for the entity, so assignments
            /// through it change the stored component without any write-back step. No presence
            /// check is made here. When the entity may lack the component, call
            /// HasTransformComponent first or use GetOrAddTransformComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TransformComponent GetTransformComponent(int entity) {
                return ref pTransformComponent.Get(entity);
            }
            /// <summary>
            /// Copies the pool field into a local, checks Has, and only reaches Add when the entity
            /// has no component yet. Repeated calls therefore hand back the same stored slot
            /// instead of adding twice. Either branch yields a ref the caller can write through.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TransformComponent GetOrAddTransformComponent(int entity) {
                var pool = pTransformComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the world from packedEntity through EcsWorld.GetPackedWorld rather than
            /// using this, so the answer can come from a different EZVegetationWorld than the one
            /// the call is made on. The same integer is then passed as the entity to that world's
            /// HasTransformComponent and GetTransformComponent. On a miss, result is set to default
            /// and false is returned, so callers must check the bool before using result.
            /// </summary>
            public bool HasTransformComponent(int packedEntity, out Components.TransformComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasTransformComponent(packedEntity)) {
                    result = world.GetTransformComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            /// <summary>
            /// Presence test on this world's own pool only. The out-parameter overload above uses
            /// this same method, but on the world it looked up.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasTransformComponent(int entity) {
                return pTransformComponent.Has(entity);
            }
            /// <summary>
            /// Adds to pTransformComponent without checking presence first.
            /// GetOrAddTransformComponent is the variant that accepts an entity that already holds
            /// the component.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TransformComponent AddTransformComponent(int entity) {
                return ref pTransformComponent.Add(entity);
            }
            /// <summary>
            /// Removes with no presence check. DelTransformComponentIfPresent wraps the same call
            /// behind pool.Has for callers that cannot be sure the component exists.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTransformComponent(int entity) {
                pTransformComponent.Del(entity);
            }
            /// <summary>
            /// Calls Del only when Has reports the component, so callers need no check of their own
            /// and an absent component is simply left alone.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTransformComponentIfPresent(int entity) {
                var pool = pTransformComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Hands em._MarkComponentDirty the entity, index 0, mask 1 &lt;&lt; 0 (value 1) and
            /// this world. The pair must stay identical to the one pinned in the constructor and to
            /// the one returned by the two members below. Editing one copy alone lets them drift
            /// apart. The call relies on em holding a value whenever it runs.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyTransformComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 0, this);
            }
            /// <summary>
            /// Returns the constant pair (0, 1): index 0 and bit 0 of that index's mask. The int
            /// constant 1 &lt;&lt; 0 converts implicitly to the ulong tuple element.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoTransformComponent() {
                return (0, 1 << 0);
            }
            /// <summary>
            /// Same pair as GetBitmaskInfoTransformComponent, exposed as an expression-bodied
            /// property that rebuilds the tuple from constants on every read. It must change
            /// together with the constructor and MarkDirty copies.
            /// </summary>
            public (int component, ulong bitmask) BitmaskTransformComponent => (0, 1 << 0);

        #endregion

        #region RenderComponent
            /// <summary>
            /// Ref access into pRenderComponent, a pool created with -1 in the constructor. Writes
            /// through the returned ref land in the pool, and there is no presence check.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RenderComponent GetRenderComponent(int entity) {
                return ref pRenderComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RenderComponent GetOrAddRenderComponent(int entity) {
                var pool = pRenderComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Answers for the world that owns packedEntity, found through GetPackedWorld, not
            /// necessarily for this instance. When that world has no RenderComponent for the value,
            /// result is default and the method returns false.
            /// </summary>
            public bool HasRenderComponent(int packedEntity, out Components.RenderComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasRenderComponent(packedEntity)) {
                    result = world.GetRenderComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasRenderComponent(int entity) {
                return pRenderComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RenderComponent AddRenderComponent(int entity) {
                return ref pRenderComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRenderComponent(int entity) {
                pRenderComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRenderComponentIfPresent(int entity) {
                var pool = pRenderComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks RenderComponent dirty with pair (0, 1 &lt;&lt; 1), mask value 2, matching the
            /// constructor's OverrideInternalBitmask call for pRenderComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyRenderComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 1, this);
            }
            /// <summary>
            /// Returns (0, 2): index 0, bit 1. This is the same literal as the constructor,
            /// MarkDirty and BitmaskRenderComponent, and all four must agree.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoRenderComponent() {
                return (0, 1 << 1);
            }
            public (int component, ulong bitmask) BitmaskRenderComponent => (0, 1 << 1);

        #endregion

        #region DirtyComponent
            /// <summary>
            /// Ref into pDirtyComponent, created with 16. As with every Get here, a missing
            /// component is not checked for.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.DirtyComponent GetDirtyComponent(int entity) {
                return ref pDirtyComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.DirtyComponent GetOrAddDirtyComponent(int entity) {
                var pool = pDirtyComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// World lookup by packed value, then a Has and Get on that world's pDirtyComponent.
            /// Result stays default on the false path.
            /// </summary>
            public bool HasDirtyComponent(int packedEntity, out Components.DirtyComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasDirtyComponent(packedEntity)) {
                    result = world.GetDirtyComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasDirtyComponent(int entity) {
                return pDirtyComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.DirtyComponent AddDirtyComponent(int entity) {
                return ref pDirtyComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelDirtyComponent(int entity) {
                pDirtyComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelDirtyComponentIfPresent(int entity) {
                var pool = pDirtyComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Dirty-marks DirtyComponent itself through em with index 0 and mask 1 &lt;&lt; 2 (4).
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyDirtyComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 2, this);
            }
            /// <summary>
            /// Pair (0, 4) for DirtyComponent: bit 2 of index 0. It mirrors the constructor line
            /// for pDirtyComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoDirtyComponent() {
                return (0, 1 << 2);
            }
            public (int component, ulong bitmask) BitmaskDirtyComponent => (0, 1 << 2);

        #endregion

        #region DataWatchComponent
            /// <summary>
            /// Ref into pDataWatchComponent, created with 16. The type is named without the
            /// Components. prefix used elsewhere, and both refer to the same namespace this class
            /// sits in.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref DataWatchComponent GetDataWatchComponent(int entity) {
                return ref pDataWatchComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref DataWatchComponent GetOrAddDataWatchComponent(int entity) {
                var pool = pDataWatchComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Looks up the owning world from packedEntity and reads DataWatchComponent there. A
            /// false return means result holds default and should not be used.
            /// </summary>
            public bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasDataWatchComponent(packedEntity)) {
                    result = world.GetDataWatchComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasDataWatchComponent(int entity) {
                return pDataWatchComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref DataWatchComponent AddDataWatchComponent(int entity) {
                return ref pDataWatchComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelDataWatchComponent(int entity) {
                pDataWatchComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelDataWatchComponentIfPresent(int entity) {
                var pool = pDataWatchComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Passes index 0 and mask 1 &lt;&lt; 3 (8) with this world to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyDataWatchComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 3, this);
            }
            /// <summary>
            /// Pair (0, 8), bit 3. Keep it equal to the value pinned for pDataWatchComponent in the
            /// constructor.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoDataWatchComponent() {
                return (0, 1 << 3);
            }
            public (int component, ulong bitmask) BitmaskDataWatchComponent => (0, 1 << 3);

        #endregion

        #region TimerComponent
            /// <summary>
            /// Ref into pTimerComponent (constructor argument 16). Callers that do not know whether
            /// the timer exists should use GetOrAddTimerComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimerComponent GetTimerComponent(int entity) {
                return ref pTimerComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimerComponent GetOrAddTimerComponent(int entity) {
                var pool = pTimerComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Cross-world lookup: the world comes from the packed value, and the answer is that
            /// world's TimerComponent or default with false.
            /// </summary>
            public bool HasTimerComponent(int packedEntity, out Components.TimerComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasTimerComponent(packedEntity)) {
                    result = world.GetTimerComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasTimerComponent(int entity) {
                return pTimerComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimerComponent AddTimerComponent(int entity) {
                return ref pTimerComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTimerComponent(int entity) {
                pTimerComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTimerComponentIfPresent(int entity) {
                var pool = pTimerComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 4 = 16, sent to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyTimerComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 4, this);
            }
            /// <summary>
            /// Returns (0, 16), bit 4 of index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoTimerComponent() {
                return (0, 1 << 4);
            }
            public (int component, ulong bitmask) BitmaskTimerComponent => (0, 1 << 4);

        #endregion

        #region VisualsComponent
            /// <summary>
            /// Ref into pVisualsComponent, created with -1. It is the same ref-return pattern as
            /// the other Get members.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.VisualsComponent GetVisualsComponent(int entity) {
                return ref pVisualsComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.VisualsComponent GetOrAddVisualsComponent(int entity) {
                var pool = pVisualsComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Uses GetPackedWorld to find the world for packedEntity and queries its
            /// VisualsComponent. On false, result is default.
            /// </summary>
            public bool HasVisualsComponent(int packedEntity, out Components.VisualsComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasVisualsComponent(packedEntity)) {
                    result = world.GetVisualsComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasVisualsComponent(int entity) {
                return pVisualsComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.VisualsComponent AddVisualsComponent(int entity) {
                return ref pVisualsComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelVisualsComponent(int entity) {
                pVisualsComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelVisualsComponentIfPresent(int entity) {
                var pool = pVisualsComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks VisualsComponent dirty with index 0, mask 1 &lt;&lt; 5 (32).
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyVisualsComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 5, this);
            }
            /// <summary>
            /// Pair (0, 32), bit 5. It must match the constructor's pin for pVisualsComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoVisualsComponent() {
                return (0, 1 << 5);
            }
            public (int component, ulong bitmask) BitmaskVisualsComponent => (0, 1 << 5);

        #endregion

        #region EntityGroupComponent
            /// <summary>
            /// Ref into pEntityGroupComponent, created with 12. There is no presence check.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityGroupComponent GetEntityGroupComponent(int entity) {
                return ref pEntityGroupComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityGroupComponent GetOrAddEntityGroupComponent(int entity) {
                var pool = pEntityGroupComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the packed entity's world, then Has and Get on its EntityGroupComponent
            /// pool. Result defaults on a miss.
            /// </summary>
            public bool HasEntityGroupComponent(int packedEntity, out Components.EntityGroupComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasEntityGroupComponent(packedEntity)) {
                    result = world.GetEntityGroupComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasEntityGroupComponent(int entity) {
                return pEntityGroupComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityGroupComponent AddEntityGroupComponent(int entity) {
                return ref pEntityGroupComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEntityGroupComponent(int entity) {
                pEntityGroupComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEntityGroupComponentIfPresent(int entity) {
                var pool = pEntityGroupComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 6 = 64, passed to em along with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyEntityGroupComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 6, this);
            }
            /// <summary>
            /// Returns (0, 64) for bit 6, the same pair used at construction.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoEntityGroupComponent() {
                return (0, 1 << 6);
            }
            public (int component, ulong bitmask) BitmaskEntityGroupComponent => (0, 1 << 6);

        #endregion

        #region TimerSetFlagAfterFinishComponent
            /// <summary>
            /// Ref into pTimerSetFlagAfterFinishComponent, created with 16.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int entity) {
                return ref pTimerSetFlagAfterFinishComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int entity) {
                var pool = pTimerSetFlagAfterFinishComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Packed-entity variant: the owning world is found first, and only that world's pool
            /// is consulted. Result is default when false.
            /// </summary>
            public bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out Components.TimerSetFlagAfterFinishComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasTimerSetFlagAfterFinishComponent(packedEntity)) {
                    result = world.GetTimerSetFlagAfterFinishComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasTimerSetFlagAfterFinishComponent(int entity) {
                return pTimerSetFlagAfterFinishComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int entity) {
                return ref pTimerSetFlagAfterFinishComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTimerSetFlagAfterFinishComponent(int entity) {
                pTimerSetFlagAfterFinishComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTimerSetFlagAfterFinishComponentIfPresent(int entity) {
                var pool = pTimerSetFlagAfterFinishComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1 &lt;&lt; 7 (128) go to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyTimerSetFlagAfterFinishComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 7, this);
            }
            /// <summary>
            /// Pair (0, 128), bit 7. The constructor, MarkDirty and the Bitmask property repeat it.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoTimerSetFlagAfterFinishComponent() {
                return (0, 1 << 7);
            }
            public (int component, ulong bitmask) BitmaskTimerSetFlagAfterFinishComponent => (0, 1 << 7);

        #endregion

        #region DeBuffComponent
            /// <summary>
            /// Ref into pDeBuffComponent, constructor argument 16. Writes through the ref update
            /// the pool's slot.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.DeBuffComponent GetDeBuffComponent(int entity) {
                return ref pDeBuffComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.DeBuffComponent GetOrAddDeBuffComponent(int entity) {
                var pool = pDeBuffComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// GetPackedWorld chooses the world, and DeBuffComponent is read there. On false,
            /// result is left at default.
            /// </summary>
            public bool HasDeBuffComponent(int packedEntity, out Components.DeBuffComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasDeBuffComponent(packedEntity)) {
                    result = world.GetDeBuffComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasDeBuffComponent(int entity) {
                return pDeBuffComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.DeBuffComponent AddDeBuffComponent(int entity) {
                return ref pDeBuffComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelDeBuffComponent(int entity) {
                pDeBuffComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelDeBuffComponentIfPresent(int entity) {
                var pool = pDeBuffComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks DeBuffComponent with index 0 and mask 1 &lt;&lt; 8 (256).
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyDeBuffComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 8, this);
            }
            /// <summary>
            /// Returns (0, 256), bit 8 of index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoDeBuffComponent() {
                return (0, 1 << 8);
            }
            public (int component, ulong bitmask) BitmaskDeBuffComponent => (0, 1 << 8);

        #endregion

        #region TransformChangedComponent
            /// <summary>
            /// Ref into pTransformChangedComponent, created with -1. It is distinct from
            /// pTransformComponent and has its own bit.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TransformChangedComponent GetTransformChangedComponent(int entity) {
                return ref pTransformChangedComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TransformChangedComponent GetOrAddTransformChangedComponent(int entity) {
                var pool = pTransformChangedComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Looks at the world owning packedEntity, not this one, for TransformChangedComponent.
            /// Default with false on a miss.
            /// </summary>
            public bool HasTransformChangedComponent(int packedEntity, out Components.TransformChangedComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasTransformChangedComponent(packedEntity)) {
                    result = world.GetTransformChangedComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasTransformChangedComponent(int entity) {
                return pTransformChangedComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TransformChangedComponent AddTransformChangedComponent(int entity) {
                return ref pTransformChangedComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTransformChangedComponent(int entity) {
                pTransformChangedComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTransformChangedComponentIfPresent(int entity) {
                var pool = pTransformChangedComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 9 = 512, handed to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyTransformChangedComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 9, this);
            }
            /// <summary>
            /// Pair (0, 512), bit 9. It must stay equal to the constructor pin for
            /// pTransformChangedComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoTransformChangedComponent() {
                return (0, 1 << 9);
            }
            public (int component, ulong bitmask) BitmaskTransformChangedComponent => (0, 1 << 9);

        #endregion

        #region ColliderComponent
            /// <summary>
            /// Ref into pColliderComponent, created with -1. No check that the entity holds one.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ColliderComponent GetColliderComponent(int entity) {
                return ref pColliderComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ColliderComponent GetOrAddColliderComponent(int entity) {
                var pool = pColliderComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// World lookup from the packed value, then Has and Get on its ColliderComponent.
            /// Result is default on false.
            /// </summary>
            public bool HasColliderComponent(int packedEntity, out Components.ColliderComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasColliderComponent(packedEntity)) {
                    result = world.GetColliderComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasColliderComponent(int entity) {
                return pColliderComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ColliderComponent AddColliderComponent(int entity) {
                return ref pColliderComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelColliderComponent(int entity) {
                pColliderComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelColliderComponentIfPresent(int entity) {
                var pool = pColliderComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1 &lt;&lt; 10 (1024) go to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyColliderComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 10, this);
            }
            /// <summary>
            /// Returns (0, 1024): bit 10 of index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoColliderComponent() {
                return (0, 1 << 10);
            }
            public (int component, ulong bitmask) BitmaskColliderComponent => (0, 1 << 10);

        #endregion

        #region IterationsComponent
            /// <summary>
            /// Ref into pIterationsComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.IterationsComponent GetIterationsComponent(int entity) {
                return ref pIterationsComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.IterationsComponent GetOrAddIterationsComponent(int entity) {
                var pool = pIterationsComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// The answering world is the packed entity's own, found through GetPackedWorld. The
            /// false path sets result to default.
            /// </summary>
            public bool HasIterationsComponent(int packedEntity, out Components.IterationsComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasIterationsComponent(packedEntity)) {
                    result = world.GetIterationsComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasIterationsComponent(int entity) {
                return pIterationsComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.IterationsComponent AddIterationsComponent(int entity) {
                return ref pIterationsComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelIterationsComponent(int entity) {
                pIterationsComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelIterationsComponentIfPresent(int entity) {
                var pool = pIterationsComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks IterationsComponent with index 0, mask 1 &lt;&lt; 11 = 2048.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyIterationsComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 11, this);
            }
            /// <summary>
            /// Pair (0, 2048), bit 11, the same literal pinned in the constructor.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoIterationsComponent() {
                return (0, 1 << 11);
            }
            public (int component, ulong bitmask) BitmaskIterationsComponent => (0, 1 << 11);

        #endregion

        #region EntityDefinitionComponent
            /// <summary>
            /// Ref into pEntityDefinitionComponent, created with -1. Use
            /// GetOrAddEntityDefinitionComponent when presence is unknown.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityDefinitionComponent GetEntityDefinitionComponent(int entity) {
                return ref pEntityDefinitionComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int entity) {
                var pool = pEntityDefinitionComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the owning world, then reads EntityDefinitionComponent there. False means
            /// result is default.
            /// </summary>
            public bool HasEntityDefinitionComponent(int packedEntity, out Components.EntityDefinitionComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasEntityDefinitionComponent(packedEntity)) {
                    result = world.GetEntityDefinitionComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasEntityDefinitionComponent(int entity) {
                return pEntityDefinitionComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityDefinitionComponent AddEntityDefinitionComponent(int entity) {
                return ref pEntityDefinitionComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEntityDefinitionComponent(int entity) {
                pEntityDefinitionComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEntityDefinitionComponentIfPresent(int entity) {
                var pool = pEntityDefinitionComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 12 (4096), passed to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyEntityDefinitionComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 12, this);
            }
            /// <summary>
            /// Returns (0, 4096) for bit 12.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoEntityDefinitionComponent() {
                return (0, 1 << 12);
            }
            public (int component, ulong bitmask) BitmaskEntityDefinitionComponent => (0, 1 << 12);

        #endregion

        #region PathComponent
            /// <summary>
            /// Ref into pPathComponent, created with 4, the value shared by the pathfinding-related
            /// pools from here through CoarseGridComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PathComponent GetPathComponent(int entity) {
                return ref pPathComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PathComponent GetOrAddPathComponent(int entity) {
                var pool = pPathComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Path lookup on the packed entity's world. A miss leaves result at default and
            /// returns false.
            /// </summary>
            public bool HasPathComponent(int packedEntity, out Components.PathComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasPathComponent(packedEntity)) {
                    result = world.GetPathComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasPathComponent(int entity) {
                return pPathComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PathComponent AddPathComponent(int entity) {
                return ref pPathComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelPathComponent(int entity) {
                pPathComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelPathComponentIfPresent(int entity) {
                var pool = pPathComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 13 = 8192, sent to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyPathComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 13, this);
            }
            /// <summary>
            /// Pair (0, 8192), bit 13. Keep it equal to the constructor pin for pPathComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoPathComponent() {
                return (0, 1 << 13);
            }
            public (int component, ulong bitmask) BitmaskPathComponent => (0, 1 << 13);

        #endregion

        #region PathfinderComponent
            /// <summary>
            /// Ref into pPathfinderComponent (constructor argument 4). No presence check.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PathfinderComponent GetPathfinderComponent(int entity) {
                return ref pPathfinderComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PathfinderComponent GetOrAddPathfinderComponent(int entity) {
                var pool = pPathfinderComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Finds the world for packedEntity and reads its PathfinderComponent. Result is
            /// default when false.
            /// </summary>
            public bool HasPathfinderComponent(int packedEntity, out Components.PathfinderComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasPathfinderComponent(packedEntity)) {
                    result = world.GetPathfinderComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasPathfinderComponent(int entity) {
                return pPathfinderComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PathfinderComponent AddPathfinderComponent(int entity) {
                return ref pPathfinderComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelPathfinderComponent(int entity) {
                pPathfinderComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelPathfinderComponentIfPresent(int entity) {
                var pool = pPathfinderComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks PathfinderComponent with index 0 and mask 1 &lt;&lt; 14 (16384).
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyPathfinderComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 14, this);
            }
            /// <summary>
            /// Returns (0, 16384), bit 14.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoPathfinderComponent() {
                return (0, 1 << 14);
            }
            public (int component, ulong bitmask) BitmaskPathfinderComponent => (0, 1 << 14);

        #endregion

        #region RequestPathComponent
            /// <summary>
            /// Ref into pRequestPathComponent, created with 4.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RequestPathComponent GetRequestPathComponent(int entity) {
                return ref pRequestPathComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RequestPathComponent GetOrAddRequestPathComponent(int entity) {
                var pool = pRequestPathComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Cross-world presence-and-read for RequestPathComponent. On false, result is default.
            /// </summary>
            public bool HasRequestPathComponent(int packedEntity, out Components.RequestPathComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasRequestPathComponent(packedEntity)) {
                    result = world.GetRequestPathComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasRequestPathComponent(int entity) {
                return pRequestPathComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RequestPathComponent AddRequestPathComponent(int entity) {
                return ref pRequestPathComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRequestPathComponent(int entity) {
                pRequestPathComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRequestPathComponentIfPresent(int entity) {
                var pool = pRequestPathComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 15 = 32768, handed to em.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyRequestPathComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 15, this);
            }
            /// <summary>
            /// Pair (0, 32768), bit 15, repeated in the constructor and the Bitmask property.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoRequestPathComponent() {
                return (0, 1 << 15);
            }
            public (int component, ulong bitmask) BitmaskRequestPathComponent => (0, 1 << 15);

        #endregion

        #region OnPathReadyComponent
            /// <summary>
            /// Ref into pOnPathReadyComponent, created with 4.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.OnPathReadyComponent GetOnPathReadyComponent(int entity) {
                return ref pOnPathReadyComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.OnPathReadyComponent GetOrAddOnPathReadyComponent(int entity) {
                var pool = pOnPathReadyComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Looks up the packed entity's world and tests its OnPathReadyComponent pool. Result
            /// is default when absent.
            /// </summary>
            public bool HasOnPathReadyComponent(int packedEntity, out Components.OnPathReadyComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasOnPathReadyComponent(packedEntity)) {
                    result = world.GetOnPathReadyComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasOnPathReadyComponent(int entity) {
                return pOnPathReadyComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.OnPathReadyComponent AddOnPathReadyComponent(int entity) {
                return ref pOnPathReadyComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelOnPathReadyComponent(int entity) {
                pOnPathReadyComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelOnPathReadyComponentIfPresent(int entity) {
                var pool = pOnPathReadyComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1 &lt;&lt; 16 (65536) go to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyOnPathReadyComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 16, this);
            }
            /// <summary>
            /// Returns (0, 65536): bit 16 of index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoOnPathReadyComponent() {
                return (0, 1 << 16);
            }
            public (int component, ulong bitmask) BitmaskOnPathReadyComponent => (0, 1 << 16);

        #endregion

        #region CoarseGridComponent
            /// <summary>
            /// Ref into pCoarseGridComponent, created with 4. There is no presence check, as
            /// elsewhere.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.CoarseGridComponent GetCoarseGridComponent(int entity) {
                return ref pCoarseGridComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.CoarseGridComponent GetOrAddCoarseGridComponent(int entity) {
                var pool = pCoarseGridComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the world from packedEntity, then Has and Get on its CoarseGridComponent.
            /// Default with false on a miss.
            /// </summary>
            public bool HasCoarseGridComponent(int packedEntity, out Components.CoarseGridComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasCoarseGridComponent(packedEntity)) {
                    result = world.GetCoarseGridComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasCoarseGridComponent(int entity) {
                return pCoarseGridComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.CoarseGridComponent AddCoarseGridComponent(int entity) {
                return ref pCoarseGridComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelCoarseGridComponent(int entity) {
                pCoarseGridComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelCoarseGridComponentIfPresent(int entity) {
                var pool = pCoarseGridComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks CoarseGridComponent with index 0, mask 1 &lt;&lt; 17 = 131072.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyCoarseGridComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 17, this);
            }
            /// <summary>
            /// Pair (0, 131072), bit 17, matching the constructor pin for pCoarseGridComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoCoarseGridComponent() {
                return (0, 1 << 17);
            }
            public (int component, ulong bitmask) BitmaskCoarseGridComponent => (0, 1 << 17);

        #endregion

        #region StopPathfinderComponent
            /// <summary>
            /// Ref into pStopPathfinderComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.StopPathfinderComponent GetStopPathfinderComponent(int entity) {
                return ref pStopPathfinderComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.StopPathfinderComponent GetOrAddStopPathfinderComponent(int entity) {
                var pool = pStopPathfinderComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Packed-entity world lookup for StopPathfinderComponent. Result is default on false.
            /// </summary>
            public bool HasStopPathfinderComponent(int packedEntity, out Components.StopPathfinderComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasStopPathfinderComponent(packedEntity)) {
                    result = world.GetStopPathfinderComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasStopPathfinderComponent(int entity) {
                return pStopPathfinderComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.StopPathfinderComponent AddStopPathfinderComponent(int entity) {
                return ref pStopPathfinderComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelStopPathfinderComponent(int entity) {
                pStopPathfinderComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelStopPathfinderComponentIfPresent(int entity) {
                var pool = pStopPathfinderComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 18 (262144), sent with this world to em.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyStopPathfinderComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 18, this);
            }
            /// <summary>
            /// Returns (0, 262144), bit 18.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoStopPathfinderComponent() {
                return (0, 1 << 18);
            }
            public (int component, ulong bitmask) BitmaskStopPathfinderComponent => (0, 1 << 18);

        #endregion

        #region PatrolComponent
            /// <summary>
            /// Ref into pPatrolComponent, created with -1. Writes through the ref modify the stored
            /// patrol data.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PatrolComponent GetPatrolComponent(int entity) {
                return ref pPatrolComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PatrolComponent GetOrAddPatrolComponent(int entity) {
                var pool = pPatrolComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Reads PatrolComponent from the world that GetPackedWorld returns for packedEntity. A
            /// false return leaves result at default.
            /// </summary>
            public bool HasPatrolComponent(int packedEntity, out Components.PatrolComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasPatrolComponent(packedEntity)) {
                    result = world.GetPatrolComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasPatrolComponent(int entity) {
                return pPatrolComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.PatrolComponent AddPatrolComponent(int entity) {
                return ref pPatrolComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelPatrolComponent(int entity) {
                pPatrolComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelPatrolComponentIfPresent(int entity) {
                var pool = pPatrolComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1 &lt;&lt; 19 = 524288 are passed to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyPatrolComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 19, this);
            }
            /// <summary>
            /// Pair (0, 524288), bit 19. Change it only together with the constructor, MarkDirty
            /// and Bitmask copies.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoPatrolComponent() {
                return (0, 1 << 19);
            }
            public (int component, ulong bitmask) BitmaskPatrolComponent => (0, 1 << 19);

        #endregion

        #region EntityInfoComponent
            /// <summary>
            /// Ref into pEntityInfoComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityInfoComponent GetEntityInfoComponent(int entity) {
                return ref pEntityInfoComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityInfoComponent GetOrAddEntityInfoComponent(int entity) {
                var pool = pEntityInfoComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Owning world first, then Has and Get on its EntityInfoComponent pool. Default result
            /// on a miss.
            /// </summary>
            public bool HasEntityInfoComponent(int packedEntity, out Components.EntityInfoComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasEntityInfoComponent(packedEntity)) {
                    result = world.GetEntityInfoComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasEntityInfoComponent(int entity) {
                return pEntityInfoComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EntityInfoComponent AddEntityInfoComponent(int entity) {
                return ref pEntityInfoComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEntityInfoComponent(int entity) {
                pEntityInfoComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEntityInfoComponentIfPresent(int entity) {
                var pool = pEntityInfoComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks EntityInfoComponent with index 0, mask 1 &lt;&lt; 20 (1048576).
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyEntityInfoComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 20, this);
            }
            /// <summary>
            /// Returns (0, 1048576): bit 20 of index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoEntityInfoComponent() {
                return (0, 1 << 20);
            }
            public (int component, ulong bitmask) BitmaskEntityInfoComponent => (0, 1 << 20);

        #endregion

        #region AudioAmbientComponent
            /// <summary>
            /// Ref into pAudioAmbientComponent, created with 12, the same argument as
            /// AudioOnClickComponent and EntityGroupComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioAmbientComponent GetAudioAmbientComponent(int entity) {
                return ref pAudioAmbientComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioAmbientComponent GetOrAddAudioAmbientComponent(int entity) {
                var pool = pAudioAmbientComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Looks up the packed entity's world and reads AudioAmbientComponent there. Result is
            /// default when false.
            /// </summary>
            public bool HasAudioAmbientComponent(int packedEntity, out Components.AudioAmbientComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasAudioAmbientComponent(packedEntity)) {
                    result = world.GetAudioAmbientComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasAudioAmbientComponent(int entity) {
                return pAudioAmbientComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioAmbientComponent AddAudioAmbientComponent(int entity) {
                return ref pAudioAmbientComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAudioAmbientComponent(int entity) {
                pAudioAmbientComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAudioAmbientComponentIfPresent(int entity) {
                var pool = pAudioAmbientComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 21 = 2097152, handed to em.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyAudioAmbientComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 21, this);
            }
            /// <summary>
            /// Pair (0, 2097152), bit 21.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoAudioAmbientComponent() {
                return (0, 1 << 21);
            }
            public (int component, ulong bitmask) BitmaskAudioAmbientComponent => (0, 1 << 21);

        #endregion

        #region AudioOnClickComponent
            /// <summary>
            /// Ref into pAudioOnClickComponent, created with 12.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioOnClickComponent GetAudioOnClickComponent(int entity) {
                return ref pAudioOnClickComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioOnClickComponent GetOrAddAudioOnClickComponent(int entity) {
                var pool = pAudioOnClickComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Cross-world check for AudioOnClickComponent. The false path sets result to default.
            /// </summary>
            public bool HasAudioOnClickComponent(int packedEntity, out Components.AudioOnClickComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasAudioOnClickComponent(packedEntity)) {
                    result = world.GetAudioOnClickComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasAudioOnClickComponent(int entity) {
                return pAudioOnClickComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioOnClickComponent AddAudioOnClickComponent(int entity) {
                return ref pAudioOnClickComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAudioOnClickComponent(int entity) {
                pAudioOnClickComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAudioOnClickComponentIfPresent(int entity) {
                var pool = pAudioOnClickComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1 &lt;&lt; 22 (4194304) go to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyAudioOnClickComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 22, this);
            }
            /// <summary>
            /// Returns (0, 4194304), bit 22, as pinned in the constructor.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoAudioOnClickComponent() {
                return (0, 1 << 22);
            }
            public (int component, ulong bitmask) BitmaskAudioOnClickComponent => (0, 1 << 22);

        #endregion

        #region ChildrenComponent
            /// <summary>
            /// Ref into pChildrenComponent, created with -1. No presence check.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChildrenComponent GetChildrenComponent(int entity) {
                return ref pChildrenComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChildrenComponent GetOrAddChildrenComponent(int entity) {
                var pool = pChildrenComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// World found from packedEntity, then its ChildrenComponent is tested and read. Result
            /// is default on false.
            /// </summary>
            public bool HasChildrenComponent(int packedEntity, out Components.ChildrenComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasChildrenComponent(packedEntity)) {
                    result = world.GetChildrenComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasChildrenComponent(int entity) {
                return pChildrenComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChildrenComponent AddChildrenComponent(int entity) {
                return ref pChildrenComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChildrenComponent(int entity) {
                pChildrenComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChildrenComponentIfPresent(int entity) {
                var pool = pChildrenComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks ChildrenComponent with index 0, mask 1 &lt;&lt; 23 = 8388608.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyChildrenComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 23, this);
            }
            /// <summary>
            /// Pair (0, 8388608), bit 23. Its counterpart ParentComponent uses bit 31.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoChildrenComponent() {
                return (0, 1 << 23);
            }
            public (int component, ulong bitmask) BitmaskChildrenComponent => (0, 1 << 23);

        #endregion

        #region ChangeGroundTypeComponent
            /// <summary>
            /// Ref into pChangeGroundTypeComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangeGroundTypeComponent GetChangeGroundTypeComponent(int entity) {
                return ref pChangeGroundTypeComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int entity) {
                var pool = pChangeGroundTypeComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Packed-entity lookup on the owning world for ChangeGroundTypeComponent. Default with
            /// false on a miss.
            /// </summary>
            public bool HasChangeGroundTypeComponent(int packedEntity, out Components.ChangeGroundTypeComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasChangeGroundTypeComponent(packedEntity)) {
                    result = world.GetChangeGroundTypeComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasChangeGroundTypeComponent(int entity) {
                return pChangeGroundTypeComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangeGroundTypeComponent AddChangeGroundTypeComponent(int entity) {
                return ref pChangeGroundTypeComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChangeGroundTypeComponent(int entity) {
                pChangeGroundTypeComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChangeGroundTypeComponentIfPresent(int entity) {
                var pool = pChangeGroundTypeComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 24 (16777216), sent to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyChangeGroundTypeComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 24, this);
            }
            /// <summary>
            /// Returns (0, 16777216), bit 24.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoChangeGroundTypeComponent() {
                return (0, 1 << 24);
            }
            public (int component, ulong bitmask) BitmaskChangeGroundTypeComponent => (0, 1 << 24);

        #endregion

        #region HighlightingComponent
            /// <summary>
            /// Ref into pHighlightingComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.HighlightingComponent GetHighlightingComponent(int entity) {
                return ref pHighlightingComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.HighlightingComponent GetOrAddHighlightingComponent(int entity) {
                var pool = pHighlightingComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Reads HighlightingComponent from the world that owns packedEntity. On false, result
            /// is default.
            /// </summary>
            public bool HasHighlightingComponent(int packedEntity, out Components.HighlightingComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasHighlightingComponent(packedEntity)) {
                    result = world.GetHighlightingComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasHighlightingComponent(int entity) {
                return pHighlightingComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.HighlightingComponent AddHighlightingComponent(int entity) {
                return ref pHighlightingComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelHighlightingComponent(int entity) {
                pHighlightingComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelHighlightingComponentIfPresent(int entity) {
                var pool = pHighlightingComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1 &lt;&lt; 25 = 33554432, passed with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyHighlightingComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 25, this);
            }
            /// <summary>
            /// Pair (0, 33554432), bit 25, mirrored by the constructor pin for
            /// pHighlightingComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoHighlightingComponent() {
                return (0, 1 << 25);
            }
            public (int component, ulong bitmask) BitmaskHighlightingComponent => (0, 1 << 25);

        #endregion

        #region ChangedComponent
            /// <summary>
            /// Ref into pChangedComponent, created with -1. It is separate from DirtyComponent and
            /// TransformChangedComponent, each of which has its own bit.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangedComponent GetChangedComponent(int entity) {
                return ref pChangedComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangedComponent GetOrAddChangedComponent(int entity) {
                var pool = pChangedComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the world by packed value and tests its ChangedComponent pool. Result stays
            /// default if absent.
            /// </summary>
            public bool HasChangedComponent(int packedEntity, out Components.ChangedComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasChangedComponent(packedEntity)) {
                    result = world.GetChangedComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasChangedComponent(int entity) {
                return pChangedComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangedComponent AddChangedComponent(int entity) {
                return ref pChangedComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChangedComponent(int entity) {
                pChangedComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChangedComponentIfPresent(int entity) {
                var pool = pChangedComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks ChangedComponent with index 0, mask 1 &lt;&lt; 26 (67108864).
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyChangedComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 26, this);
            }
            /// <summary>
            /// Returns (0, 67108864): bit 26 of index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoChangedComponent() {
                return (0, 1 << 26);
            }
            public (int component, ulong bitmask) BitmaskChangedComponent => (0, 1 << 26);

        #endregion

        #region LockedEntityComponent
            /// <summary>
            /// Ref into pLockedEntityComponent, created with 16.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.LockedEntityComponent GetLockedEntityComponent(int entity) {
                return ref pLockedEntityComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.LockedEntityComponent GetOrAddLockedEntityComponent(int entity) {
                var pool = pLockedEntityComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// World lookup from packedEntity, then Has and Get on its LockedEntityComponent. False
            /// leaves result at default.
            /// </summary>
            public bool HasLockedEntityComponent(int packedEntity, out Components.LockedEntityComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasLockedEntityComponent(packedEntity)) {
                    result = world.GetLockedEntityComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasLockedEntityComponent(int entity) {
                return pLockedEntityComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.LockedEntityComponent AddLockedEntityComponent(int entity) {
                return ref pLockedEntityComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelLockedEntityComponent(int entity) {
                pLockedEntityComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelLockedEntityComponentIfPresent(int entity) {
                var pool = pLockedEntityComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 27 = 134217728, handed to em.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyLockedEntityComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 27, this);
            }
            /// <summary>
            /// Pair (0, 134217728), bit 27.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoLockedEntityComponent() {
                return (0, 1 << 27);
            }
            public (int component, ulong bitmask) BitmaskLockedEntityComponent => (0, 1 << 27);

        #endregion

        #region ChangeAnimationComponent
            /// <summary>
            /// Ref into pChangeAnimationComponent, created with -1. No presence check.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangeAnimationComponent GetChangeAnimationComponent(int entity) {
                return ref pChangeAnimationComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangeAnimationComponent GetOrAddChangeAnimationComponent(int entity) {
                var pool = pChangeAnimationComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Cross-world read of ChangeAnimationComponent. Result is default on the false path.
            /// </summary>
            public bool HasChangeAnimationComponent(int packedEntity, out Components.ChangeAnimationComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasChangeAnimationComponent(packedEntity)) {
                    result = world.GetChangeAnimationComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasChangeAnimationComponent(int entity) {
                return pChangeAnimationComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ChangeAnimationComponent AddChangeAnimationComponent(int entity) {
                return ref pChangeAnimationComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChangeAnimationComponent(int entity) {
                pChangeAnimationComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelChangeAnimationComponentIfPresent(int entity) {
                var pool = pChangeAnimationComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1 &lt;&lt; 28 (268435456) go to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyChangeAnimationComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 28, this);
            }
            /// <summary>
            /// Returns (0, 268435456), bit 28, the same pair pinned at construction.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoChangeAnimationComponent() {
                return (0, 1 << 28);
            }
            public (int component, ulong bitmask) BitmaskChangeAnimationComponent => (0, 1 << 28);

        #endregion

        #region AnimationPathfinderComponent
            /// <summary>
            /// Ref into pAnimationPathfinderComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AnimationPathfinderComponent GetAnimationPathfinderComponent(int entity) {
                return ref pAnimationPathfinderComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int entity) {
                var pool = pAnimationPathfinderComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Looks up the owning world for packedEntity and reads AnimationPathfinderComponent
            /// there. Default with false on a miss.
            /// </summary>
            public bool HasAnimationPathfinderComponent(int packedEntity, out Components.AnimationPathfinderComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasAnimationPathfinderComponent(packedEntity)) {
                    result = world.GetAnimationPathfinderComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasAnimationPathfinderComponent(int entity) {
                return pAnimationPathfinderComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AnimationPathfinderComponent AddAnimationPathfinderComponent(int entity) {
                return ref pAnimationPathfinderComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAnimationPathfinderComponent(int entity) {
                pAnimationPathfinderComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAnimationPathfinderComponentIfPresent(int entity) {
                var pool = pAnimationPathfinderComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks AnimationPathfinderComponent with index 0, mask 1 &lt;&lt; 29 = 536870912.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyAnimationPathfinderComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 29, this);
            }
            /// <summary>
            /// Pair (0, 536870912), bit 29.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoAnimationPathfinderComponent() {
                return (0, 1 << 29);
            }
            public (int component, ulong bitmask) BitmaskAnimationPathfinderComponent => (0, 1 << 29);

        #endregion

        #region UnitRelevantComponent
            /// <summary>
            /// Ref into pUnitRelevantComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.UnitRelevantComponent GetUnitRelevantComponent(int entity) {
                return ref pUnitRelevantComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.UnitRelevantComponent GetOrAddUnitRelevantComponent(int entity) {
                var pool = pUnitRelevantComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Packed-entity world lookup for UnitRelevantComponent. Result is default when false.
            /// </summary>
            public bool HasUnitRelevantComponent(int packedEntity, out Components.UnitRelevantComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasUnitRelevantComponent(packedEntity)) {
                    result = world.GetUnitRelevantComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasUnitRelevantComponent(int entity) {
                return pUnitRelevantComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.UnitRelevantComponent AddUnitRelevantComponent(int entity) {
                return ref pUnitRelevantComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelUnitRelevantComponent(int entity) {
                pUnitRelevantComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelUnitRelevantComponentIfPresent(int entity) {
                var pool = pUnitRelevantComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1 &lt;&lt; 30 (1073741824). This is the last shift written on an int,
            /// because bit 31 would make the int constant negative.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyUnitRelevantComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1 << 30, this);
            }
            /// <summary>
            /// Returns (0, 1073741824), bit 30. The int constant is still positive, so it converts
            /// implicitly to the ulong element.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoUnitRelevantComponent() {
                return (0, 1 << 30);
            }
            public (int component, ulong bitmask) BitmaskUnitRelevantComponent => (0, 1 << 30);

        #endregion

        #region ParentComponent
            /// <summary>
            /// Ref into pParentComponent, created with -1. No presence check.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ParentComponent GetParentComponent(int entity) {
                return ref pParentComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ParentComponent GetOrAddParentComponent(int entity) {
                var pool = pParentComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the world from packedEntity and reads its ParentComponent. On false, result
            /// is default.
            /// </summary>
            public bool HasParentComponent(int packedEntity, out Components.ParentComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasParentComponent(packedEntity)) {
                    result = world.GetParentComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasParentComponent(int entity) {
                return pParentComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ParentComponent AddParentComponent(int entity) {
                return ref pParentComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelParentComponent(int entity) {
                pParentComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelParentComponentIfPresent(int entity) {
                var pool = pParentComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1UL &lt;&lt; 31 = 2147483648. The UL suffix is required because the
            /// int form 1 &lt;&lt; 31 equals -2147483648 and cannot convert to ulong.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyParentComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1UL << 31, this);
            }
            /// <summary>
            /// Pair (0, 2147483648), bit 31. It is written with 1UL here, in MarkDirty, in the
            /// property and in the constructor, and all four must stay the same.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoParentComponent() {
                return (0, 1UL << 31);
            }
            public (int component, ulong bitmask) BitmaskParentComponent => (0, 1UL << 31);

        #endregion

        #region NavGraphCutComponent
            /// <summary>
            /// Ref into pNavGraphCutComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.NavGraphCutComponent GetNavGraphCutComponent(int entity) {
                return ref pNavGraphCutComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.NavGraphCutComponent GetOrAddNavGraphCutComponent(int entity) {
                var pool = pNavGraphCutComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// World found from the packed value, then Has and Get on its NavGraphCutComponent.
            /// Default result on a miss.
            /// </summary>
            public bool HasNavGraphCutComponent(int packedEntity, out Components.NavGraphCutComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasNavGraphCutComponent(packedEntity)) {
                    result = world.GetNavGraphCutComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasNavGraphCutComponent(int entity) {
                return pNavGraphCutComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.NavGraphCutComponent AddNavGraphCutComponent(int entity) {
                return ref pNavGraphCutComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelNavGraphCutComponent(int entity) {
                pNavGraphCutComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelNavGraphCutComponentIfPresent(int entity) {
                var pool = pNavGraphCutComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1UL &lt;&lt; 32 (4294967296), the first bit above the 32-bit range,
            /// sent to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyNavGraphCutComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1UL << 32, this);
            }
            /// <summary>
            /// Returns (0, 4294967296): bit 32 of index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoNavGraphCutComponent() {
                return (0, 1UL << 32);
            }
            public (int component, ulong bitmask) BitmaskNavGraphCutComponent => (0, 1UL << 32);

        #endregion

        #region LightsComponent
            /// <summary>
            /// Ref into pLightsComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.LightsComponent GetLightsComponent(int entity) {
                return ref pLightsComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.LightsComponent GetOrAddLightsComponent(int entity) {
                var pool = pLightsComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Looks up the packed entity's world and tests its LightsComponent pool. False leaves
            /// result at default.
            /// </summary>
            public bool HasLightsComponent(int packedEntity, out Components.LightsComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasLightsComponent(packedEntity)) {
                    result = world.GetLightsComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasLightsComponent(int entity) {
                return pLightsComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.LightsComponent AddLightsComponent(int entity) {
                return ref pLightsComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelLightsComponent(int entity) {
                pLightsComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelLightsComponentIfPresent(int entity) {
                var pool = pLightsComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Marks LightsComponent with index 0, mask 1UL &lt;&lt; 33 = 8589934592.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyLightsComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1UL << 33, this);
            }
            /// <summary>
            /// Pair (0, 8589934592), bit 33.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoLightsComponent() {
                return (0, 1UL << 33);
            }
            public (int component, ulong bitmask) BitmaskLightsComponent => (0, 1UL << 33);

        #endregion

        #region AudioVehicleComponent
            /// <summary>
            /// Ref into pAudioVehicleComponent, the only pool created with 1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioVehicleComponent GetAudioVehicleComponent(int entity) {
                return ref pAudioVehicleComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioVehicleComponent GetOrAddAudioVehicleComponent(int entity) {
                var pool = pAudioVehicleComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Cross-world read for AudioVehicleComponent through GetPackedWorld. Result is default
            /// on false.
            /// </summary>
            public bool HasAudioVehicleComponent(int packedEntity, out Components.AudioVehicleComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasAudioVehicleComponent(packedEntity)) {
                    result = world.GetAudioVehicleComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasAudioVehicleComponent(int entity) {
                return pAudioVehicleComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.AudioVehicleComponent AddAudioVehicleComponent(int entity) {
                return ref pAudioVehicleComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAudioVehicleComponent(int entity) {
                pAudioVehicleComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelAudioVehicleComponentIfPresent(int entity) {
                var pool = pAudioVehicleComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0 and mask 1UL &lt;&lt; 34 (17179869184) go to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyAudioVehicleComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1UL << 34, this);
            }
            /// <summary>
            /// Returns (0, 17179869184), bit 34.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoAudioVehicleComponent() {
                return (0, 1UL << 34);
            }
            public (int component, ulong bitmask) BitmaskAudioVehicleComponent => (0, 1UL << 34);

        #endregion

        #region EffectComponent
            /// <summary>
            /// Ref into pEffectComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EffectComponent GetEffectComponent(int entity) {
                return ref pEffectComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EffectComponent GetOrAddEffectComponent(int entity) {
                var pool = pEffectComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Owning world first, then EffectComponent presence and read. Default with false on a
            /// miss.
            /// </summary>
            public bool HasEffectComponent(int packedEntity, out Components.EffectComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasEffectComponent(packedEntity)) {
                    result = world.GetEffectComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasEffectComponent(int entity) {
                return pEffectComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.EffectComponent AddEffectComponent(int entity) {
                return ref pEffectComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEffectComponent(int entity) {
                pEffectComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelEffectComponentIfPresent(int entity) {
                var pool = pEffectComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1UL &lt;&lt; 35 = 34359738368, handed to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyEffectComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1UL << 35, this);
            }
            /// <summary>
            /// Pair (0, 34359738368), bit 35, as pinned in the constructor.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoEffectComponent() {
                return (0, 1UL << 35);
            }
            public (int component, ulong bitmask) BitmaskEffectComponent => (0, 1UL << 35);

        #endregion

        #region TimeoutComponent
            /// <summary>
            /// Ref into pTimeoutComponent, created with 256 like pTransformComponent.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimeoutComponent GetTimeoutComponent(int entity) {
                return ref pTimeoutComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimeoutComponent GetOrAddTimeoutComponent(int entity) {
                var pool = pTimeoutComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Packed-entity lookup on the owning world for TimeoutComponent. Result is default
            /// when false.
            /// </summary>
            public bool HasTimeoutComponent(int packedEntity, out Components.TimeoutComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasTimeoutComponent(packedEntity)) {
                    result = world.GetTimeoutComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasTimeoutComponent(int entity) {
                return pTimeoutComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.TimeoutComponent AddTimeoutComponent(int entity) {
                return ref pTimeoutComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTimeoutComponent(int entity) {
                pTimeoutComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelTimeoutComponentIfPresent(int entity) {
                var pool = pTimeoutComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 0, mask 1UL &lt;&lt; 36 (68719476736), the highest bit used on index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyTimeoutComponent(int entity) {
                em._MarkComponentDirty(entity, 0, 1UL << 36, this);
            }
            /// <summary>
            /// Returns (0, 68719476736), bit 36. This is the last pair with index 0 in this class.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoTimeoutComponent() {
                return (0, 1UL << 36);
            }
            public (int component, ulong bitmask) BitmaskTimeoutComponent => (0, 1UL << 36);

        #endregion

        #region RuinSetGroundTypesComponent
            /// <summary>
            /// Ref into pRuinSetGroundTypesComponent, created with -1. It is the first pool pinned
            /// to index 1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetGroundTypesComponent GetRuinSetGroundTypesComponent(int entity) {
                return ref pRuinSetGroundTypesComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetGroundTypesComponent GetOrAddRuinSetGroundTypesComponent(int entity) {
                var pool = pRuinSetGroundTypesComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the world from packedEntity and reads RuinSetGroundTypesComponent there. On
            /// false, result is default.
            /// </summary>
            public bool HasRuinSetGroundTypesComponent(int packedEntity, out Components.RuinSetGroundTypesComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasRuinSetGroundTypesComponent(packedEntity)) {
                    result = world.GetRuinSetGroundTypesComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasRuinSetGroundTypesComponent(int entity) {
                return pRuinSetGroundTypesComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetGroundTypesComponent AddRuinSetGroundTypesComponent(int entity) {
                return ref pRuinSetGroundTypesComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRuinSetGroundTypesComponent(int entity) {
                pRuinSetGroundTypesComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRuinSetGroundTypesComponentIfPresent(int entity) {
                var pool = pRuinSetGroundTypesComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// The index argument is 1 here, not 0, with mask 1UL &lt;&lt; 57 = 144115188075855872.
            /// Both values must match the constructor pin.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyRuinSetGroundTypesComponent(int entity) {
                em._MarkComponentDirty(entity, 1, 1UL << 57, this);
            }
            /// <summary>
            /// Pair (1, 144115188075855872): bit 57 of index 1. The same bit number on index 0 is a
            /// different pair, so the index must travel with the mask.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoRuinSetGroundTypesComponent() {
                return (1, 1UL << 57);
            }
            /// <summary>
            /// Property copy of (1, 1UL &lt;&lt; 57). It is rebuilt from constants on each read,
            /// like every Bitmask property here.
            /// </summary>
            public (int component, ulong bitmask) BitmaskRuinSetGroundTypesComponent => (1, 1UL << 57);

        #endregion

        #region RuinSetComponent
            /// <summary>
            /// Ref into pRuinSetComponent, created with -1. It is distinct from
            /// RuinSetEntityComponent and RuinSetGroundTypesComponent, each of which has its own
            /// bit.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetComponent GetRuinSetComponent(int entity) {
                return ref pRuinSetComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetComponent GetOrAddRuinSetComponent(int entity) {
                var pool = pRuinSetComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// World lookup from the packed value, then Has and Get on its RuinSetComponent.
            /// Default with false on a miss.
            /// </summary>
            public bool HasRuinSetComponent(int packedEntity, out Components.RuinSetComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasRuinSetComponent(packedEntity)) {
                    result = world.GetRuinSetComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasRuinSetComponent(int entity) {
                return pRuinSetComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetComponent AddRuinSetComponent(int entity) {
                return ref pRuinSetComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRuinSetComponent(int entity) {
                pRuinSetComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRuinSetComponentIfPresent(int entity) {
                var pool = pRuinSetComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 1 and mask 1UL &lt;&lt; 58 (288230376151711744) go to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyRuinSetComponent(int entity) {
                em._MarkComponentDirty(entity, 1, 1UL << 58, this);
            }
            /// <summary>
            /// Returns (1, 288230376151711744), bit 58.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoRuinSetComponent() {
                return (1, 1UL << 58);
            }
            public (int component, ulong bitmask) BitmaskRuinSetComponent => (1, 1UL << 58);

        #endregion

        #region SpawnChildEntityComponent
            /// <summary>
            /// Ref into pSpawnChildEntityComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.SpawnChildEntityComponent GetSpawnChildEntityComponent(int entity) {
                return ref pSpawnChildEntityComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.SpawnChildEntityComponent GetOrAddSpawnChildEntityComponent(int entity) {
                var pool = pSpawnChildEntityComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Cross-world read of SpawnChildEntityComponent. The false path leaves result at
            /// default.
            /// </summary>
            public bool HasSpawnChildEntityComponent(int packedEntity, out Components.SpawnChildEntityComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasSpawnChildEntityComponent(packedEntity)) {
                    result = world.GetSpawnChildEntityComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasSpawnChildEntityComponent(int entity) {
                return pSpawnChildEntityComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.SpawnChildEntityComponent AddSpawnChildEntityComponent(int entity) {
                return ref pSpawnChildEntityComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelSpawnChildEntityComponent(int entity) {
                pSpawnChildEntityComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelSpawnChildEntityComponentIfPresent(int entity) {
                var pool = pSpawnChildEntityComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 1, mask 1UL &lt;&lt; 59 = 576460752303423488, passed to
            /// em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtySpawnChildEntityComponent(int entity) {
                em._MarkComponentDirty(entity, 1, 1UL << 59, this);
            }
            /// <summary>
            /// Pair (1, 576460752303423488), bit 59.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoSpawnChildEntityComponent() {
                return (1, 1UL << 59);
            }
            public (int component, ulong bitmask) BitmaskSpawnChildEntityComponent => (1, 1UL << 59);

        #endregion

        #region GrowComponent
            /// <summary>
            /// Ref into pGrowComponent, created with -1. No presence check.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.GrowComponent GetGrowComponent(int entity) {
                return ref pGrowComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.GrowComponent GetOrAddGrowComponent(int entity) {
                var pool = pGrowComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Finds the world owning packedEntity and reads its GrowComponent. Result is default
            /// when false.
            /// </summary>
            public bool HasGrowComponent(int packedEntity, out Components.GrowComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasGrowComponent(packedEntity)) {
                    result = world.GetGrowComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasGrowComponent(int entity) {
                return pGrowComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.GrowComponent AddGrowComponent(int entity) {
                return ref pGrowComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelGrowComponent(int entity) {
                pGrowComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelGrowComponentIfPresent(int entity) {
                var pool = pGrowComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 1 and mask 1UL &lt;&lt; 60 (1152921504606846976) go to em with this world.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyGrowComponent(int entity) {
                em._MarkComponentDirty(entity, 1, 1UL << 60, this);
            }
            /// <summary>
            /// Returns (1, 1152921504606846976), bit 60, as pinned at construction.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoGrowComponent() {
                return (1, 1UL << 60);
            }
            public (int component, ulong bitmask) BitmaskGrowComponent => (1, 1UL << 60);

        #endregion

        #region FluffPathComponent
            /// <summary>
            /// Ref into pFluffPathComponent, created with -1. It is unrelated to pPathComponent's
            /// bit 13 on index 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.FluffPathComponent GetFluffPathComponent(int entity) {
                return ref pFluffPathComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.FluffPathComponent GetOrAddFluffPathComponent(int entity) {
                var pool = pFluffPathComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Packed-entity world lookup for FluffPathComponent. On false, result is default.
            /// </summary>
            public bool HasFluffPathComponent(int packedEntity, out Components.FluffPathComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasFluffPathComponent(packedEntity)) {
                    result = world.GetFluffPathComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasFluffPathComponent(int entity) {
                return pFluffPathComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.FluffPathComponent AddFluffPathComponent(int entity) {
                return ref pFluffPathComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelFluffPathComponent(int entity) {
                pFluffPathComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelFluffPathComponentIfPresent(int entity) {
                var pool = pFluffPathComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 1, mask 1UL &lt;&lt; 61 = 2305843009213693952, handed to em.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyFluffPathComponent(int entity) {
                em._MarkComponentDirty(entity, 1, 1UL << 61, this);
            }
            /// <summary>
            /// Pair (1, 2305843009213693952), bit 61.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoFluffPathComponent() {
                return (1, 1UL << 61);
            }
            public (int component, ulong bitmask) BitmaskFluffPathComponent => (1, 1UL << 61);

        #endregion

        #region RuinSetEntityComponent
            /// <summary>
            /// Ref into pRuinSetEntityComponent, created with -1.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetEntityComponent GetRuinSetEntityComponent(int entity) {
                return ref pRuinSetEntityComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetEntityComponent GetOrAddRuinSetEntityComponent(int entity) {
                var pool = pRuinSetEntityComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// Resolves the owning world and tests its RuinSetEntityComponent pool. Default result
            /// on a miss.
            /// </summary>
            public bool HasRuinSetEntityComponent(int packedEntity, out Components.RuinSetEntityComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasRuinSetEntityComponent(packedEntity)) {
                    result = world.GetRuinSetEntityComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasRuinSetEntityComponent(int entity) {
                return pRuinSetEntityComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.RuinSetEntityComponent AddRuinSetEntityComponent(int entity) {
                return ref pRuinSetEntityComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRuinSetEntityComponent(int entity) {
                pRuinSetEntityComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelRuinSetEntityComponentIfPresent(int entity) {
                var pool = pRuinSetEntityComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 1 and mask 1UL &lt;&lt; 62 (4611686018427387904) go to em._MarkComponentDirty.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyRuinSetEntityComponent(int entity) {
                em._MarkComponentDirty(entity, 1, 1UL << 62, this);
            }
            /// <summary>
            /// Returns (1, 4611686018427387904), bit 62.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoRuinSetEntityComponent() {
                return (1, 1UL << 62);
            }
            public (int component, ulong bitmask) BitmaskRuinSetEntityComponent => (1, 1UL << 62);

        #endregion

        #region ZoneBuffComponent
            /// <summary>
            /// Ref into pZoneBuffComponent, created with -1. It is the last pool pinned in the
            /// constructor.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ZoneBuffComponent GetZoneBuffComponent(int entity) {
                return ref pZoneBuffComponent.Get(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ZoneBuffComponent GetOrAddZoneBuffComponent(int entity) {
                var pool = pZoneBuffComponent;
                if (pool.Has(entity))
                    return ref pool.Get(entity);
                return ref pool.Add(entity);
            }
            /// <summary>
            /// World from packedEntity, then ZoneBuffComponent presence and read there. Result is
            /// default when false.
            /// </summary>
            public bool HasZoneBuffComponent(int packedEntity, out Components.ZoneBuffComponent result) {
                var world = EcsWorld.GetPackedWorld<EZVegetationWorld>(packedEntity);
                if (world.HasZoneBuffComponent(packedEntity)) {
                    result = world.GetZoneBuffComponent(packedEntity);
                    return true;
                }
                result = default;
                return false;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public bool HasZoneBuffComponent(int entity) {
                return pZoneBuffComponent.Has(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public ref Components.ZoneBuffComponent AddZoneBuffComponent(int entity) {
                return ref pZoneBuffComponent.Add(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelZoneBuffComponent(int entity) {
                pZoneBuffComponent.Del(entity);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            // ReSharper disable once InconsistentNaming
            public void DelZoneBuffComponentIfPresent(int entity) {
                var pool = pZoneBuffComponent;
                if (pool.Has(entity))
                    pool.Del(entity);
            }
            /// <summary>
            /// Index 1, mask 1UL &lt;&lt; 63 = 9223372036854775808, the top bit of the ulong, sent
            /// with this world to em.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void MarkDirtyZoneBuffComponent(int entity) {
                em._MarkComponentDirty(entity, 1, 1UL << 63, this);
            }
            /// <summary>
            /// Pair (1, 9223372036854775808). Bit 63 is the highest a ulong shift can reach, since
            /// the shift count is masked to 0 through 63.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]

            public (int component, ulong bitmask) GetBitmaskInfoZoneBuffComponent() {
                return (1, 1UL << 63);
            }
            /// <summary>
            /// Final Bitmask property: (1, 1UL &lt;&lt; 63), kept in step with the constructor and
            /// MarkZoneBuff copies.
            /// </summary>
            public (int component, ulong bitmask) BitmaskZoneBuffComponent => (1, 1UL << 63);

        #endregion

        /// <summary>
        /// Explicit IGlobalEcsWorld implementation, reachable only through an interface reference.
        /// The base. prefix binds to EcsWorld's AddTag, which keeps the call from resolving to any
        /// same-named member of this partial class.
        /// </summary>
        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1) {
            base.AddTag(packedEntity, tag1);
        }

        /// <summary>
        /// Two-tag overload, forwarded with the arguments in the same order.
        /// </summary>
        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2) {
            base.AddTag(packedEntity, tag1, tag2);
        }

        /// <summary>
        /// Three-tag overload, the widest AddTag form the interface offers here. More tags need
        /// repeated calls or SetTagMask.
        /// </summary>
        void IGlobalEcsWorld.AddTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) {
            base.AddTag(packedEntity, tag1, tag2, tag3);
        }

        /// <summary>
        /// Returns whatever EcsWorld.GetTagMask reports for the packed entity, unchanged.
        /// </summary>
        ulong IGlobalEcsWorld.GetTagMask(int packedEntity) {
            return base.GetTagMask(packedEntity);
        }

        /// <summary>
        /// Passes setMask straight to the base, so the interface caller supplies the full mask
        /// value rather than individual tags.
        /// </summary>
        void IGlobalEcsWorld.SetTagMask(int packedEntity, ulong setMask) {
            base.SetTagMask(packedEntity, setMask);
        }

        /// <summary>
        /// One-tag RemoveTag, forwarded to the base.
        /// </summary>
        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1) {
            base.RemoveTag(packedEntity, tag1);
        }

        /// <summary>
        /// Two-tag RemoveTag, forwarded in the same order.
        /// </summary>
        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2) {
            base.RemoveTag(packedEntity, tag1, tag2);
        }

        /// <summary>
        /// Three-tag RemoveTag, matching the widest AddTag overload.
        /// </summary>
        void IGlobalEcsWorld.RemoveTag(int packedEntity, ulong tag1, ulong tag2, ulong tag3) {
            base.RemoveTag(packedEntity, tag1, tag2, tag3);
        }

        /// <summary>
        /// Forwards the bitmask test to EcsWorld.HasTagAll and returns its answer as is.
        /// </summary>
        bool IGlobalEcsWorld.HasTagAll(int packedEntity, ulong bitmask) {
            return base.HasTagAll(packedEntity, bitmask);
        }

        /// <summary>
        /// Forwards the bitmask test to EcsWorld.HasTagSome and returns its answer as is.
        /// </summary>
        bool IGlobalEcsWorld.HasTagSome(int packedEntity, ulong bitmask) {
            return base.HasTagSome(packedEntity, bitmask);
        }

        /// <summary>
        /// Returns the base method's ref directly, so the interface caller holds the same reference
        /// into entity data that EcsWorld.GetEntityData hands out.
        /// </summary>
        ref EcsWorld.EntityData IGlobalEcsWorld.GetEntityData(int packedEntity) {
            return ref base.GetEntityData(packedEntity);
        }

        /// <summary>
        /// Validity check for a packed entity, answered entirely by the EcsWorld base.
        /// </summary>
        bool IGlobalEcsWorld.IsEntityValid(int packedEntity) {
            return base.IsEntityValid(packedEntity);
        }
    }
}
