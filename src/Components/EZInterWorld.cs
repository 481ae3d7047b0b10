/*
 * Holds one ECS world for entities that belong to no zone, builds a fixed set of component pools
 * when constructed, and gives typed shortcuts to them. The constructor asks the framework core to
 * inject services first, then stores the name and a new WorldInfo for the zone id, then creates
 * each pool and pins it to its own (word index, bit mask) pair. The per-component members call
 * Get, Add, Has and Del on the matching pool field. The MarkDirty and Bitmask members repeat the
 * pair the constructor pinned, so the two must change together.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;
using Data;
using Components;

namespace Components {
    /// <summary>
    /// A inter World owns and governs entities and components. This world holds entities and components
    /// that are independent of all zones.
    /// </summary>
    public partial class EZInterWorld : EcsWorld, IGlobalEcsWorld
    {
        /// <summary>
        /// Currently corresponding zone id of this world
        /// </summary>
        public int ZoneID { get { return worldInfo.ZoneId; } }    

        /// <summary>
        /// Parameterless form chains to the main constructor with zone id 0, world id 0, no name
        /// and the default Config, so it runs the same service injection and the same pool setup.
        /// </summary>
        public EZInterWorld() : this(0, 0, null, default) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="zoneId">Which ZoneId corresonds with this world</param>
        /// <param name="id">The Identifier of the world</param>
        /// <param name="name">Optional name of the world (used for debugging)</param>
        /// <param name="cfg">Which config this world should use</param>
        public EZInterWorld(int zoneId, int id, string name = null, Config cfg = default) : base(id, cfg)
        {
            
                // Service injection is the first step, ahead of Name, worldInfo and every pool, so
                // at that moment none of the pool fields below has been assigned yet.
                Framework.Core.GetInstance().InjectServicesFor(this, injectLogger_ : true);
            // Name takes the argument as given; with the defaulted parameter it is null.
            Name = name;

            // init world info
            this.worldInfo = new WorldInfo(zoneId);

            

            // initialize all component pools with configured sizes
            pTransformComponent = GetPool<TransformComponent>(512);
            // Each pool is pinned to a pair of word index and single-bit mask. Word 0 gets one bit
            // per pool in order, so TransformComponent is (0, 1ul), bit 0, and RenderComponent
            // below is (0, 2ul), bit 1. The same literal pairs appear in this type's MarkDirty,
            // GetBitmaskInfo and Bitmask members, so a change here needs the same change there.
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
            // The GetPool argument is the only thing that varies per type in these calls (512, 16,
            // 12, 4, 2 or -1), and each value is passed to the base world unchanged.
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
            pCoarseGridComponent = GetPool<CoarseGridComponent>(4);
            pCoarseGridComponent.OverrideInternalBitmask(0, 131072ul);
            pStopPathfinderComponent = GetPool<StopPathfinderComponent>(-1);
            pStopPathfinderComponent.OverrideInternalBitmask(0, 262144ul);
            pPatrolComponent = GetPool<PatrolComponent>(-1);
            pPatrolComponent.OverrideInternalBitmask(0, 524288ul);
            pEntityInfoComponent = GetPool<EntityInfoComponent>(-1);
            pEntityInfoComponent.OverrideInternalBitmask(0, 1048576ul);
            pAudioAmbientComponent = GetPool<AudioAmbientComponent>(12);
            pAudioAmbientComponent.OverrideInternalBitmask(0, 2097152ul);
            pAudioOnClickComponent = GetPool<AudioOnClickComponent>(12);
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
            // 2147483648ul is 2^31, bit 31 of word 0. The ul suffix keeps this mask and the larger
            // ones as 64-bit unsigned values.
            pParentComponent.OverrideInternalBitmask(0, 2147483648ul);
            pNavGraphCutComponent = GetPool<NavGraphCutComponent>(-1);
            // 4294967296ul is 2^32, the first mask above 32 bits. It still fits inside the 64-bit
            // word 0.
            pNavGraphCutComponent.OverrideInternalBitmask(0, 4294967296ul);
            pLightsComponent = GetPool<LightsComponent>(-1);
            pLightsComponent.OverrideInternalBitmask(0, 8589934592ul);
            pAudioVehicleComponent = GetPool<AudioVehicleComponent>(12);
            pAudioVehicleComponent.OverrideInternalBitmask(0, 17179869184ul);
            pEffectComponent = GetPool<EffectComponent>(-1);
            pEffectComponent.OverrideInternalBitmask(0, 34359738368ul);
            pTimeoutComponent = GetPool<TimeoutComponent>(512);
            pTimeoutComponent.OverrideInternalBitmask(0, 68719476736ul);
            pCustomNameComponent = GetPool<CustomNameComponent>(16);
            // 137438953472ul is 2^37, the last bit of word 0 used in this list. No pool here is
            // given bit 38 or bit 39 of word 0.
            pCustomNameComponent.OverrideInternalBitmask(0, 137438953472ul);
            pRuinSetComponent = GetPool<RuinSetComponent>(-1);
            // The word index switches to 1 from this pool on. The masks continue at
            // 1099511627776ul, which is 2^40, and rise one bit per pool, so within each index
            // every mask is a distinct single bit.
            pRuinSetComponent.OverrideInternalBitmask(1, 1099511627776ul);
            pExpeditionFloatingUIComponent = GetPool<ExpeditionFloatingUIComponent>(2);
            pExpeditionFloatingUIComponent.OverrideInternalBitmask(1, 2199023255552ul);
            pVehiclePhysicsComponent = GetPool<VehiclePhysicsComponent>(-1);
            pVehiclePhysicsComponent.OverrideInternalBitmask(1, 4398046511104ul);
            pRuinVisualParentComponent = GetPool<RuinVisualParentComponent>(-1);
            pRuinVisualParentComponent.OverrideInternalBitmask(1, 8796093022208ul);
            pPOIInventoryComponent = GetPool<POIInventoryComponent>(-1);
            pPOIInventoryComponent.OverrideInternalBitmask(1, 17592186044416ul);
            pUnitProximityComponent = GetPool<UnitProximityComponent>(-1);
            pUnitProximityComponent.OverrideInternalBitmask(1, 35184372088832ul);
            pPOIResourceProductionComponent = GetPool<POIResourceProductionComponent>(-1);
            pPOIResourceProductionComponent.OverrideInternalBitmask(1, 70368744177664ul);
            pPathPreviewComponent = GetPool<PathPreviewComponent>(-1);
            pPathPreviewComponent.OverrideInternalBitmask(1, 140737488355328ul);
            pCharacterComponent = GetPool<CharacterComponent>(-1);
            pCharacterComponent.OverrideInternalBitmask(1, 281474976710656ul);
            pRuinSetEntityComponent = GetPool<RuinSetEntityComponent>(-1);
            pRuinSetEntityComponent.OverrideInternalBitmask(1, 562949953421312ul);
            pPOITriggerAreaComponent = GetPool<POITriggerAreaComponent>(-1);
            pPOITriggerAreaComponent.OverrideInternalBitmask(1, 1125899906842624ul);
            pMovingPOIInteractableComponent = GetPool<MovingPOIInteractableComponent>(-1);
            pMovingPOIInteractableComponent.OverrideInternalBitmask(1, 2251799813685248ul);
            pPOIComponent = GetPool<POIComponent>(-1);
            pPOIComponent.OverrideInternalBitmask(1, 4503599627370496ul);
            pSettlerInventoryConsumptionComponent = GetPool<SettlerInventoryConsumptionComponent>(-1);
            pSettlerInventoryConsumptionComponent.OverrideInternalBitmask(1, 9007199254740992ul);
            pMovingToPOIInteractionComponent = GetPool<MovingToPOIInteractionComponent>(-1);
            pMovingToPOIInteractionComponent.OverrideInternalBitmask(1, 18014398509481984ul);
            pRuinVisualComponent = GetPool<RuinVisualComponent>(-1);
            pRuinVisualComponent.OverrideInternalBitmask(1, 36028797018963968ul);
            pTradeComponent = GetPool<TradeComponent>(-1);
            pTradeComponent.OverrideInternalBitmask(1, 72057594037927936ul);
            pPOIInteractableComponent = GetPool<POIInteractableComponent>(-1);
            pPOIInteractableComponent.OverrideInternalBitmask(1, 144115188075855872ul);
            pTradingPostComponent = GetPool<TradingPostComponent>(-1);
            pTradingPostComponent.OverrideInternalBitmask(1, 288230376151711744ul);
            pTradeRouteComponent = GetPool<TradeRouteComponent>(-1);
            pTradeRouteComponent.OverrideInternalBitmask(1, 576460752303423488ul);
            pWeaponComponent = GetPool<WeaponComponent>(-1);
            pWeaponComponent.OverrideInternalBitmask(1, 1152921504606846976ul);
            pHealthComponent = GetPool<HealthComponent>(-1);
            pHealthComponent.OverrideInternalBitmask(1, 2305843009213693952ul);
            pSlotBasedInventoryComponent = GetPool<SlotBasedInventoryComponent>(-1);
            pSlotBasedInventoryComponent.OverrideInternalBitmask(1, 4611686018427387904ul);
            pUnitComponent = GetPool<UnitComponent>(-1);
            // 9223372036854775808ul is 2^63, the top bit of a ulong, so this last pool takes the
            // highest bit of word 1. Another pool could not fit in word 1 above it and would need
            // a different index.
            pUnitComponent.OverrideInternalBitmask(1, 9223372036854775808ul);
        }
        /// <summary>
        /// Replaces the stored WorldInfo as a whole. ZoneID and __worldinfo read the field on each
        /// access, so they report the new value from the next call on.
        /// </summary>
        public void __SetWorldInfo(WorldInfo worldInfo)
        {
            this.worldInfo = worldInfo;
        }
        /// <summary>
        /// Returns the current worldInfo field, the same object ZoneID reads its ZoneId from.
        /// </summary>
        public WorldInfo __worldinfo { get { return worldInfo; } }

        #region START OF AUTOGENERATED CODE PARTS:



    /// <summary>
    /// Returns a ref to the entity's TransformComponent from its pool, so assignments through the
    /// result change the stored value. Nothing here checks presence or marks the component dirty.
    /// Pair it with HasTransformComponent or use GetOrAddTransformComponent when the entity may
    /// lack the component, and call MarkDirtyTransformComponent separately if a dirty mark is
    /// wanted.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref TransformComponent GetTransformComponent(int entity)
    {
        return ref pTransformComponent.Get(entity);
    }

    /// <summary>
    /// Get-or-create in one call. The Has test chooses Get for an entity that already holds the
    /// component and Add only for one that does not, so Add is never reached for a component that
    /// is already present.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref TransformComponent GetOrAddTransformComponent(int entity)
    {
        var pool = pTransformComponent;
        // This is a ref conditional, so both branches yield the reference the pool returned, and
        // the caller's writes go through that reference.
        return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
    }
    /// <summary>
    /// Packed-entity lookup. The owning world is resolved from packedEntity, and that world, which
    /// need not be this instance, answers both the presence test and the read. On a hit, result
    /// receives the component and the method returns true; otherwise result is default and it
    /// returns false.
    /// </summary>
    public bool HasTransformComponent(int packedEntity, out TransformComponent result)
    {
        // GetPackedWorld<EZInterWorld> picks the world instance from the packed value, so this
        // overload does not touch this instance's pool directly.
        var world = GetPackedWorld<EZInterWorld>(packedEntity);
        // The same packedEntity int is passed on unchanged as the entity argument to the resolved
        // world's Has and Get.
        if(world.HasTransformComponent(packedEntity)) { result = world.GetTransformComponent(packedEntity); return true; }
        // An out parameter must be assigned on every path, so the miss path sets default before
        // returning false.
        result = default;
        return false;
    }

    /// <summary>
    /// Plain presence test on this world's own pool. Unlike the packed overload, it resolves no
    /// other world first.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasTransformComponent(int entity)
    {
        return pTransformComponent.Has(entity);
    }

    /// <summary>
    /// Adds the component through the pool and returns a ref to the new entry for initialisation.
    /// Use GetOrAddTransformComponent where the entity may already have one.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref TransformComponent AddTransformComponent(int entity)
    {
        return ref pTransformComponent.Add(entity);
    }

    /// <summary>
    /// Removes the component without a presence check. DelTransformComponentIfPresent is the
    /// guarded form.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelTransformComponent(int entity)
    {
        pTransformComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelTransformComponentIfPresent(int entity)
    {
        // Del runs only when HasTransformComponent reports the component, so calling this on an
        // entity without it does nothing.
        if (HasTransformComponent(entity))
            pTransformComponent.Del(entity);
    }

    /// <summary>
    /// Records a dirty mark through em, passing the entity, word index 0, mask 1ul (the pair the
    /// constructor gave the transform pool) and this world. It neither reads nor changes the
    /// component itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyTransformComponent(int entity)
    {
        em._MarkComponentDirty(entity, 0, 1ul, this);
    }
    /// <summary>
    /// The method and property forms return the same constant pair (0, 1ul) for callers that need
    /// this component's bit, for example to test or combine masks in word 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int index, ulong mask) GetBitmaskInfoTransformComponent() => (0, 1ul); 
    public (int index, ulong mask) BitmaskTransformComponent => (0, 1ul); 


    /// <summary>
    /// The render accessors repeat the transform pattern exactly, with pRenderComponent and the
    /// pair (0, 2ul). Get does no presence check here either.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref RenderComponent GetRenderComponent(int entity)
    {
        return ref pRenderComponent.Get(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref RenderComponent GetOrAddRenderComponent(int entity)
    {
        var pool = pRenderComponent;
        return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
    }
    /// <summary>
    /// As with transforms, the world comes from the packed value, and a miss yields default and
    /// false.
    /// </summary>
    public bool HasRenderComponent(int packedEntity, out RenderComponent result)
    {
        var world = GetPackedWorld<EZInterWorld>(packedEntity);
        if(world.HasRenderComponent(packedEntity)) { result = world.GetRenderComponent(packedEntity); return true; }
        result = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasRenderComponent(int entity)
    {
        return pRenderComponent.Has(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref RenderComponent AddRenderComponent(int entity)
    {
        return ref pRenderComponent.Add(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelRenderComponent(int entity)
    {
        pRenderComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelRenderComponentIfPresent(int entity)
    {
        // Guarded delete. An entity without a RenderComponent is left untouched.
        if (HasRenderComponent(entity))
            pRenderComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyRenderComponent(int entity)
    {
        // 2ul is bit 1 of word 0, the bit OverrideInternalBitmask gave the render pool in the
        // constructor.
        em._MarkComponentDirty(entity, 0, 2ul, this);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int index, ulong mask) GetBitmaskInfoRenderComponent() => (0, 2ul); 
    public (int index, ulong mask) BitmaskRenderComponent => (0, 2ul); 


    /// <summary>
    /// The DirtyComponent accessors follow the same pattern on pDirtyComponent, whose pair is (0,
    /// 4ul), bit 2 of word 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref DirtyComponent GetDirtyComponent(int entity)
    {
        return ref pDirtyComponent.Get(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref DirtyComponent GetOrAddDirtyComponent(int entity)
    {
        // The pool field is read once into a local, so the Has test and whichever of Get or Add
        // runs use the same pool reference.
        var pool = pDirtyComponent;
        return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
    }
    public bool HasDirtyComponent(int packedEntity, out DirtyComponent result)
    {
        // The packed overload resolves the world first, so the DirtyComponent it reports belongs
        // to the world the packed value names.
        var world = GetPackedWorld<EZInterWorld>(packedEntity);
        if(world.HasDirtyComponent(packedEntity)) { result = world.GetDirtyComponent(packedEntity); return true; }
        result = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasDirtyComponent(int entity)
    {
        return pDirtyComponent.Has(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref DirtyComponent AddDirtyComponent(int entity)
    {
        return ref pDirtyComponent.Add(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelDirtyComponent(int entity)
    {
        pDirtyComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelDirtyComponentIfPresent(int entity)
    {
        if (HasDirtyComponent(entity))
            pDirtyComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyDirtyComponent(int entity)
    {
        // This does not add a DirtyComponent. It only passes bit 2 of word 0 (4ul) to em, the bit
        // the constructor gave pDirtyComponent.
        em._MarkComponentDirty(entity, 0, 4ul, this);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int index, ulong mask) GetBitmaskInfoDirtyComponent() => (0, 4ul); 
    public (int index, ulong mask) BitmaskDirtyComponent => (0, 4ul); 


    /// <summary>
    /// The DataWatchComponent accessors on pDataWatchComponent use the pair (0, 8ul), bit 3 of word
    /// 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref DataWatchComponent GetDataWatchComponent(int entity)
    {
        return ref pDataWatchComponent.Get(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref DataWatchComponent GetOrAddDataWatchComponent(int entity)
    {
        var pool = pDataWatchComponent;
        // Returns the existing entry if present, otherwise the newly added one. Both cases come
        // back as a ref.
        return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
    }
    public bool HasDataWatchComponent(int packedEntity, out DataWatchComponent result)
    {
        var world = GetPackedWorld<EZInterWorld>(packedEntity);
        if(world.HasDataWatchComponent(packedEntity)) { result = world.GetDataWatchComponent(packedEntity); return true; }
        result = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasDataWatchComponent(int entity)
    {
        return pDataWatchComponent.Has(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref DataWatchComponent AddDataWatchComponent(int entity)
    {
        return ref pDataWatchComponent.Add(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelDataWatchComponent(int entity)
    {
        pDataWatchComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelDataWatchComponentIfPresent(int entity)
    {
        // Guarded delete. Del is skipped when the entity has no DataWatchComponent.
        if (HasDataWatchComponent(entity))
            pDataWatchComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyDataWatchComponent(int entity)
    {
        // 8ul is bit 3 of word 0 and must stay equal to the mask set for pDataWatchComponent in
        // the constructor.
        em._MarkComponentDirty(entity, 0, 8ul, this);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int index, ulong mask) GetBitmaskInfoDataWatchComponent() => (0, 8ul); 
    public (int index, ulong mask) BitmaskDataWatchComponent => (0, 8ul); 


    /// <summary>
    /// The TimerComponent accessors on pTimerComponent use the pair (0, 16ul), bit 4 of word 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref TimerComponent GetTimerComponent(int entity)
    {
        return ref pTimerComponent.Get(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref TimerComponent GetOrAddTimerComponent(int entity)
    {
        var pool = pTimerComponent;
        return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
    }
    public bool HasTimerComponent(int packedEntity, out TimerComponent result)
    {
        var world = GetPackedWorld<EZInterWorld>(packedEntity);
        // On a hit, result holds the timer read from the resolved world. On a miss, it is default
        // and the call returns false.
        if(world.HasTimerComponent(packedEntity)) { result = world.GetTimerComponent(packedEntity); return true; }
        result = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasTimerComponent(int entity)
    {
        return pTimerComponent.Has(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref TimerComponent AddTimerComponent(int entity)
    {
        return ref pTimerComponent.Add(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelTimerComponent(int entity)
    {
        pTimerComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelTimerComponentIfPresent(int entity)
    {
        // Guarded delete on the timer pool. Plain DelTimerComponent does the Del without this
        // test.
        if (HasTimerComponent(entity))
            pTimerComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyTimerComponent(int entity)
    {
        // 16ul is bit 4 of word 0, the timer pool's registered bit.
        em._MarkComponentDirty(entity, 0, 16ul, this);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int index, ulong mask) GetBitmaskInfoTimerComponent() => (0, 16ul); 
    public (int index, ulong mask) BitmaskTimerComponent => (0, 16ul); 


    /// <summary>
    /// The VisualsComponent accessors on pVisualsComponent use the pair (0, 32ul), bit 5 of word 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref VisualsComponent GetVisualsComponent(int entity)
    {
        return ref pVisualsComponent.Get(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref VisualsComponent GetOrAddVisualsComponent(int entity)
    {
        var pool = pVisualsComponent;
        return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
    }
    public bool HasVisualsComponent(int packedEntity, out VisualsComponent result)
    {
        var world = GetPackedWorld<EZInterWorld>(packedEntity);
        if(world.HasVisualsComponent(packedEntity)) { result = world.GetVisualsComponent(packedEntity); return true; }
        result = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasVisualsComponent(int entity)
    {
        return pVisualsComponent.Has(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref VisualsComponent AddVisualsComponent(int entity)
    {
        return ref pVisualsComponent.Add(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelVisualsComponent(int entity)
    {
        pVisualsComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelVisualsComponentIfPresent(int entity)
    {
        // Guarded delete on the visuals pool, a no-op when the component is absent.
        if (HasVisualsComponent(entity))
            pVisualsComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyVisualsComponent(int entity)
    {
        // 32ul is bit 5 of word 0, matching the visuals pool's OverrideInternalBitmask call.
        em._MarkComponentDirty(entity, 0, 32ul, this);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int index, ulong mask) GetBitmaskInfoVisualsComponent() => (0, 32ul); 
    public (int index, ulong mask) BitmaskVisualsComponent => (0, 32ul); 


    /// <summary>
    /// The EntityGroupComponent accessors on pEntityGroupComponent use the pair (0, 64ul), bit 6 of
    /// word 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref EntityGroupComponent GetEntityGroupComponent(int entity)
    {
        return ref pEntityGroupComponent.Get(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref EntityGroupComponent GetOrAddEntityGroupComponent(int entity)
    {
        var pool = pEntityGroupComponent;
        // Get when present, Add when absent. Add is not reached for an entity that already has an
        // EntityGroupComponent.
        return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
    }
    public bool HasEntityGroupComponent(int packedEntity, out EntityGroupComponent result)
    {
        var world = GetPackedWorld<EZInterWorld>(packedEntity);
        if(world.HasEntityGroupComponent(packedEntity)) { result = world.GetEntityGroupComponent(packedEntity); return true; }
        result = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool HasEntityGroupComponent(int entity)
    {
        return pEntityGroupComponent.Has(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref EntityGroupComponent AddEntityGroupComponent(int entity)
    {
        return ref pEntityGroupComponent.Add(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelEntityGroupComponent(int entity)
    {
        pEntityGroupComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DelEntityGroupComponentIfPresent(int entity)
    {
        // Guarded delete on the entity-group pool.
        if (HasEntityGroupComponent(entity))
            pEntityGroupComponent.Del(entity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyEntityGroupComponent(int entity)
    {
        // 64ul is bit 6 of word 0, the bit the constructor gave the entity-group pool.
        em._MarkComponentDirty(entity, 0, 64ul, this);
    }
    /// <summary>
    /// Both forms return the constant (0, 64ul), the same pair passed to em above.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int index, ulong mask) GetBitmaskInfoEntityGroupComponent() => (0, 64ul); 
    public (int index, ulong mask) BitmaskEntityGroupComponent => (0, 64ul); 


    /// <summary>
    /// Reads TimerSetFlagAfterFinishComponent by ref from its pool with no presence check. The
    /// constructor pinned this pool to (0, 128ul), bit 7 of word 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int entity)
    {
        return ref pTimerSetFlagAfterFinishComponent.Get(entity);
    }

    #endregion // END OF AUTOGENERATED CODE PARTS.
}

}// Namespace Components
