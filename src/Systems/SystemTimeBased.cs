/*
 * Declares filter data structs. Each is marked with EZFilterData naming a world scope ("Global",
 * "EZEcsWorld" or "EZInterWorld") and lists, as PtrRef fields, the component types the filter
 * gives access to. The structs are partial, so further members of each one can be supplied in
 * another part.
 */
using Components;
using Generator;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    [EZFilterData("Global")]
    public partial struct TimeFilterData
    {
        private PtrRef<TimerComponent> timercomponent;
    }

    [EZFilterData("EZEcsWorld")]
    public partial struct BuffedTimeFilterData
    {
        /// <summary>
        /// Pairs the timer with DeBuffComponent, so only entities carrying both components are
        /// reached through this filter.
        /// </summary>
        private PtrRef<TimerComponent> timercomponent;
        private PtrRef<DeBuffComponent> debuffcomponent;
    }

    [EZFilterData("EZEcsWorld")]
    public partial struct FilterConstructionProcess
    {
        /// <summary>
        /// Has the same two fields as FilterDestructionProcess; the two filters differ only by type
        /// name.
        /// </summary>
        private PtrRef<BuildingConstructionComponent> buildingconstructioncomponent;

        private PtrRef<TransformComponent> transformcomponent;
    }

    [EZFilterData("EZEcsWorld")]
    public partial struct FilterDestructionProcess
    {
        private PtrRef<BuildingConstructionComponent> buildingconstructioncomponent;

        private PtrRef<TransformComponent> transformcomponent;
    }

    [EZFilterData("Global")]
    public partial struct FilterTransformComponent
    {
        private PtrRef<TransformComponent> transformcomponent;
    }

    [EZFilterData("EZEcsWorld")]
    public partial struct FilterEntityRequirements
    {
        /// <summary>
        /// Combines requirements, position and field of influence for entities in an EZEcsWorld.
        /// </summary>
        private PtrRef<EntityRequirementsComponent> entityrequirementscomponent;
        private PtrRef<TransformComponent> transformcomponent;
        private PtrRef<FieldOfInfluenceComponent> fieldofinfluencecomponent;
    }

    [EZFilterData("Global")]
    public partial struct FilterIterationComponent
    {
        private PtrRef<IterationsComponent> iterationscomponent;
    }

    [EZFilterData("EZEcsWorld")]
    public partial struct FilterDataZoneStateInfluence
    {
        private PtrRef<EntityDefinitionComponent> entitydefinitioncomponent;
        private PtrRef<ZoneStateInfluenceComponent> zonestateinfluencecomponent;
        private PtrRef<DeBuffComponent> debuffcomponent;
    }

    [EZFilterData("EZInterWorld")]
    public partial struct FilterHealthSystemComponents
    {
        /// <summary>
        /// The only filter here scoped to "EZInterWorld".
        /// </summary>
        private PtrRef<HealthComponent> healthcomponent;
    }

    /// <summary>
    /// Filters for CoarseGridSystem
    /// </summary>
    [EZFilterData("Global")]
    public partial struct FilterCoarseGridComponents
    {
        private PtrRef<TransformComponent> transformcomponent;
        private PtrRef<CoarseGridComponent> coarsegridcomponent;
    }

    /// <summary>
    /// filter for to transform every entity that is moved into
    /// the coarse grid cell it is supposed to be at, note that this is for initialization.
    /// </summary>
    [EZFilterData("Global")]
    public partial struct FilterTransformSystem_InitComponents
    {
        /// <summary>
        /// Same single field as FilterTransformComponent, kept as a separate type for the
        /// initialization pass.
        /// </summary>
        private PtrRef<TransformComponent> transformcomponent;
    }

    [EZFilterData("EZEcsWorld")]
    public partial struct FilterWorkersComponent
    {
        private PtrRef<WorkersComponent> workerscomponent;
    }

    [EZFilterData("Global")]
    public partial struct FilterTimeoutComponent
    {
        private PtrRef<TimeoutComponent> timeoutcomponent;
    }
}
