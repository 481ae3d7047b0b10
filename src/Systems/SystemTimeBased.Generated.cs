// The generated half of the filter data structs in SystemTimeBased.cs: each gets its entity, keeps
// references to its components (SetData) and hands the components out by reference, read from the
// entity's world ("Global" ones through MWAGlobal, which finds the world from the packed entity).
using System.Runtime.CompilerServices;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public partial struct TimeFilterData : IFilterData
    {
        /// <summary>
        /// The packed handle read by the getter and by SetData; it is 0 until PackedEntity is set,
        /// so set it before calling either.
        /// </summary>
        int packedEntity;

        /// <summary>
        /// The setter is the only way to change the handle from outside the struct.
        /// </summary>
        public int PackedEntity
        {
            // Because the getter is readonly, it can run on a readonly or in-passed struct without
            // the compiler making a defensive copy.
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        /// <summary>
        /// Returns a ref into storage, so callers change the timer in place; AggressiveInlining
        /// asks the JIT to inline this one-call forwarder.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TimerComponent GetTimerComponent()
        {
            return ref MWAGlobal.GetTimerComponent(packedEntity);
        }

        /// <summary>
        /// Builds a PtrRef from the same ref that GetTimerComponent returns and stores it in
        /// timercomponent, so the reference is captured once instead of looked up on each call.
        /// </summary>
        public void SetData()
        {
            timercomponent = new PtrRef<TimerComponent>(ref MWAGlobal.GetTimerComponent(packedEntity));
        }
    }

    public partial struct BuffedTimeFilterData : IFilterData
    {
        /// <summary>
        /// Handle for a timer and debuff pair; both getters and SetData find the world from it.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TimerComponent GetTimerComponent()
        {
            // Finds the EZEcsWorld from the packed entity on every call and then asks it for the
            // timer; nothing is cached between calls.
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTimerComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref DeBuffComponent GetDeBuffComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetDeBuffComponent(packedEntity);
        }

        public void SetData()
        {
            // One world lookup serves both components here, whereas calling the two getters one
            // after the other would find the world twice.
            EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            timercomponent = new PtrRef<TimerComponent>(ref world.GetTimerComponent(packedEntity));
            // Filled in the same pass as timercomponent, so after SetData both fields point at the
            // same entity's components.
            debuffcomponent = new PtrRef<DeBuffComponent>(ref world.GetDeBuffComponent(packedEntity));
        }
    }

    public partial struct FilterConstructionProcess : IFilterData
    {
        /// <summary>
        /// Handle read by both getters and by SetData; each of them finds the EZEcsWorld from it.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingConstructionComponent GetBuildingConstructionComponent()
        {
            // A ref return, so changes made through it land in the entity's stored construction
            // component.
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingConstructionComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformComponent GetTransformComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTransformComponent(packedEntity);
        }

        public void SetData()
        {
            // The world is fetched once and reused for both PtrRef fields.
            EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            buildingconstructioncomponent = new PtrRef<BuildingConstructionComponent>(ref world.GetBuildingConstructionComponent(packedEntity));
            transformcomponent = new PtrRef<TransformComponent>(ref world.GetTransformComponent(packedEntity));
        }
    }

    public partial struct FilterDestructionProcess : IFilterData
    {
        /// <summary>
        /// Same fields, getters and SetData body as FilterConstructionProcess; only the struct type
        /// differs.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingConstructionComponent GetBuildingConstructionComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetBuildingConstructionComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformComponent GetTransformComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTransformComponent(packedEntity);
        }

        public void SetData()
        {
            EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            buildingconstructioncomponent = new PtrRef<BuildingConstructionComponent>(ref world.GetBuildingConstructionComponent(packedEntity));
            transformcomponent = new PtrRef<TransformComponent>(ref world.GetTransformComponent(packedEntity));
        }
    }

    public partial struct FilterTransformComponent : IFilterData
    {
        /// <summary>
        /// Single-component filter data: the transform is read through MWAGlobal instead of by
        /// finding an EZEcsWorld here.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformComponent GetTransformComponent()
        {
            return ref MWAGlobal.GetTransformComponent(packedEntity);
        }

        /// <summary>
        /// Repeats the MWAGlobal lookup that GetTransformComponent does and keeps the result in
        /// transformcomponent.
        /// </summary>
        public void SetData()
        {
            transformcomponent = new PtrRef<TransformComponent>(ref MWAGlobal.GetTransformComponent(packedEntity));
        }
    }

    public partial struct FilterEntityRequirements : IFilterData
    {
        /// <summary>
        /// Handle for three components; SetData below fills three PtrRef fields from one world
        /// lookup.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityRequirementsComponent GetEntityRequirementsComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityRequirementsComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformComponent GetTransformComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetTransformComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FieldOfInfluenceComponent GetFieldOfInfluenceComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetFieldOfInfluenceComponent(packedEntity);
        }

        public void SetData()
        {
            // For example, this one GetPackedWorld call replaces the three lookups that calling
            // GetEntityRequirementsComponent, GetTransformComponent and
            // GetFieldOfInfluenceComponent in turn would make.
            EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            entityrequirementscomponent = new PtrRef<EntityRequirementsComponent>(ref world.GetEntityRequirementsComponent(packedEntity));
            transformcomponent = new PtrRef<TransformComponent>(ref world.GetTransformComponent(packedEntity));
            fieldofinfluencecomponent = new PtrRef<FieldOfInfluenceComponent>(ref world.GetFieldOfInfluenceComponent(packedEntity));
        }
    }

    public partial struct FilterIterationComponent : IFilterData
    {
        /// <summary>
        /// Handle for an IterationsComponent that is read through MWAGlobal.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref IterationsComponent GetIterationsComponent()
        {
            // Returns a ref, so updates to the iterations component through it are written
            // straight to storage.
            return ref MWAGlobal.GetIterationsComponent(packedEntity);
        }

        public void SetData()
        {
            iterationscomponent = new PtrRef<IterationsComponent>(ref MWAGlobal.GetIterationsComponent(packedEntity));
        }
    }

    public partial struct FilterDataZoneStateInfluence : IFilterData
    {
        /// <summary>
        /// Handle for the entity definition, zone state influence and debuff components, all taken
        /// from the EZEcsWorld found from it.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityDefinitionComponent GetEntityDefinitionComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetEntityDefinitionComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneStateInfluenceComponent GetZoneStateInfluenceComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetZoneStateInfluenceComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref DeBuffComponent GetDeBuffComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetDeBuffComponent(packedEntity);
        }

        public void SetData()
        {
            // Three components are captured from one found world, in the same order as the getters
            // above.
            EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            entitydefinitioncomponent = new PtrRef<EntityDefinitionComponent>(ref world.GetEntityDefinitionComponent(packedEntity));
            zonestateinfluencecomponent = new PtrRef<ZoneStateInfluenceComponent>(ref world.GetZoneStateInfluenceComponent(packedEntity));
            debuffcomponent = new PtrRef<DeBuffComponent>(ref world.GetDeBuffComponent(packedEntity));
        }
    }

    public partial struct FilterHealthSystemComponents : IFilterData
    {
        /// <summary>
        /// Unlike the other structs here, this one finds its world as EZInterWorld, so the packed
        /// entity is looked up against that world type.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref HealthComponent GetHealthComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZInterWorld>(packedEntity).GetHealthComponent(packedEntity);
        }

        public void SetData()
        {
            // The lookup is typed EZInterWorld here too, matching GetHealthComponent.
            EZInterWorld world = EcsWorld.GetPackedWorld<EZInterWorld>(packedEntity);
            healthcomponent = new PtrRef<HealthComponent>(ref world.GetHealthComponent(packedEntity));
        }
    }

    public partial struct FilterCoarseGridComponents : IFilterData
    {
        /// <summary>
        /// Handle for a transform and coarse grid pair, both read through MWAGlobal.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformComponent GetTransformComponent()
        {
            return ref MWAGlobal.GetTransformComponent(packedEntity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CoarseGridComponent GetCoarseGridComponent()
        {
            return ref MWAGlobal.GetCoarseGridComponent(packedEntity);
        }

        /// <summary>
        /// Each component is fetched by its own MWAGlobal call; there is no shared world local as
        /// in the EZEcsWorld-based structs.
        /// </summary>
        public void SetData()
        {
            transformcomponent = new PtrRef<TransformComponent>(ref MWAGlobal.GetTransformComponent(packedEntity));
            coarsegridcomponent = new PtrRef<CoarseGridComponent>(ref MWAGlobal.GetCoarseGridComponent(packedEntity));
        }
    }

    public partial struct FilterTransformSystem_InitComponents : IFilterData
    {
        /// <summary>
        /// Same body as FilterTransformComponent under a separate struct type.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformComponent GetTransformComponent()
        {
            return ref MWAGlobal.GetTransformComponent(packedEntity);
        }

        public void SetData()
        {
            transformcomponent = new PtrRef<TransformComponent>(ref MWAGlobal.GetTransformComponent(packedEntity));
        }
    }

    public partial struct FilterWorkersComponent : IFilterData
    {
        /// <summary>
        /// Handle for a WorkersComponent taken from the EZEcsWorld found from it.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref WorkersComponent GetWorkersComponent()
        {
            return ref EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity).GetWorkersComponent(packedEntity);
        }

        public void SetData()
        {
            // Even with one component, the world is held in a local, following the pattern of the
            // multi-component structs.
            EZEcsWorld world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            workerscomponent = new PtrRef<WorkersComponent>(ref world.GetWorkersComponent(packedEntity));
        }
    }

    public partial struct FilterTimeoutComponent : IFilterData
    {
        /// <summary>
        /// Handle for a TimeoutComponent that is read through MWAGlobal.
        /// </summary>
        int packedEntity;

        public int PackedEntity
        {
            readonly get => packedEntity;
            set => packedEntity = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TimeoutComponent GetTimeoutComponent()
        {
            return ref MWAGlobal.GetTimeoutComponent(packedEntity);
        }

        /// <summary>
        /// Caches the timeout reference in timeoutcomponent; call it after setting PackedEntity,
        /// because it reads packedEntity.
        /// </summary>
        public void SetData()
        {
            timeoutcomponent = new PtrRef<TimeoutComponent>(ref MWAGlobal.GetTimeoutComponent(packedEntity));
        }
    }
}
