/*
 * Holds the consume-entity inspector's state. It keeps observable zone dictionaries (inventory and
 * category limits map int to int, zoneRPM maps int to float), the entity's ECS components, a set
 * of parent entity ids, a progress output and the vegetation world.
 */
using System.Collections.Generic;
using Components;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorConsumeEntity
    {
        private Service.Data.ObservableDictionary<int, int> zoneInventory;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManager;

        /// <summary>
        /// A HashSet, so each parent entity id is held at most once.
        /// </summary>
        private HashSet<int> parentEntities;
        private Components.ConsumeEntityComponent consumeEntityComponent;
        private Components.EntityRequirementsComponent entityRequirementsComponent;
        private UserInterface.UIProductionProgressOutputBase consumeProgress;
        private Components.TimerComponent timerComponent;
        private Components.TargetComponent targetComponent;
        private Components.FieldOfInfluenceComponent fieldOfInfluenceComponent;
        private int iterationCountInRadius;
        private Service.Data.ObservableDictionary<int, int> zoneCategoryLimits;
        private Service.Data.ObservableDictionary<int, float> zoneRPM;
        private EZVegetationWorld vegetationWorld;
    }
}
