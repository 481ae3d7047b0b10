/*
 * ZoneBuffSystem_Process keeps per-building health, happiness and radiation values and the zone
 * figures built from them. Dirty buff entities recount which buff triggers overlap them. Triggers
 * entering or leaving their filters adjust per-trigger counts on nearby buildings, applying a
 * buff's values only on its first active trigger and removing them on its last. Built and
 * destroyed buildings add or take away their base values and active buffs. radiationPerMinute
 * accumulates across frames and is applied to the zone scaled by game minutes, and each Run ends
 * by averaging building health and happiness into the zone's base values. The two specialization
 * systems add a component's change amounts to the zone when an entity enters their filter, and
 * subtract them once it is marked for destruction.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service;
using Service.EntityManager;

namespace Systems
{
    public partial class ZoneBuffSystem_Process : DefaultSystem<EZEcsWorld>
    {
        public ZoneBuffSystem_Process(EZEcsWorld world) : base(world)
        {
            // tempList is a reused buffer for radius queries and is cleared before each one.
            tempList = new List<int>();
        }
        
        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            // These defaults become the zone's base values whenever no building counts toward the
            // average.
            defaultHappiness = assetService.GetSettings().zoneHappiness.defaultZoneHappiness;
            defaultHealth = assetService.GetSettings().zoneHealth.defaultZoneHealth;
            
            // Entities tagged DIRTY have their trigger counts rebuilt at the start of Run.
            filter_new = world.Filter<ZoneBuffComponent>()
                .Inc<TransformComponent>()
                .TagsSet(EntityTagBits.DIRTY)
                .TagsNotSet(EntityTagBits.MARKED_FOR_DESTRUCTION)
                .End();
            // Entities still needing initialization after a load only have their radiation
            // contribution restored in Run.
            filter_savegame = world.Filter<ZoneBuffComponent>()
                .TagsSet(EntityTagBits.NEEDS_INITIALIZING)
                .TagsNotSet(1152ul)
                .End();
            filter_building = world.Filter<ZoneBuffComponent>()
                .Inc<TransformComponent>()
                .TagsSet(562950490292257ul)
                .TagsNotSet(127275181801601ul)
                .End();
            // Run treats entering filter_building as a building being built and leaving it as one
            // being destroyed, using these in/out queues.
            filterBuildingsInOut = filter_building.EnableInOut();
            // The two trigger filters differ only in whether a ProductionComponent is present, and
            // Run and CheckFilterChanges handle both the same way.
            filter_buffTriggerNoProdution = world.Filter<BuffTriggerComponent>()
                .Inc<TransformComponent>()
                .Exc<ProductionComponent>()
                .TagsSet(562950490292257ul)
                .TagsNotSet(127275181801601ul)
                .End();
            filterBuffTriggerNoProductionInOut = filter_buffTriggerNoProdution.EnableInOut();
            filter_buffTriggerProduction = world.Filter<BuffTriggerComponent>()
                .Inc<TransformComponent>()
                .Inc<ProductionComponent>()
                .TagsSet(562950490292257ul)
                .TagsNotSet(127275181801601ul)
                .End();
            filterBuffTriggerProductionInOut = filter_buffTriggerProduction.EnableInOut();
        }

        bool IsInRadius(ref TransformComponent transform, ref TransformComponent buffTriggerTransform,
            ref BuffTriggerComponent buffTrigger)
        {
            // Compares the full 3D distance, and a point exactly on the radius counts as inside.
            if (UnityEngine.Vector3.Distance(transform._position, buffTriggerTransform._position) <= buffTrigger.radius)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds one to the count of each of the trigger's ids that the building already has an
        /// entry for; ids the building has no buff for are ignored. Only counts change here. The
        /// buff values are added from these counts when the building enters filter_building.
        /// </summary>
        void IncreaseActiveBuffTrigger(ref ZoneBuffComponent buffComp, ref BuffTriggerComponent buffTriggerComp)
        {
            foreach (int buffTriggerID in buffTriggerComp.buffTriggers)
            {
                if (buffComp.activeTriggerableBuffs.ContainsKey(buffTriggerID))
                {
                    buffComp.activeTriggerableBuffs[buffTriggerID]++;
                }
            }
        }

        /// <summary>
        /// Mirror of IncreaseActiveBuffTrigger, lowering the count of each trigger id the building
        /// has an entry for.
        /// </summary>
        void DecreaseActiveBuffTrigger(ref ZoneBuffComponent buffComp, ref BuffTriggerComponent buffTriggerComp)
        {
            foreach (int buffTriggerID in buffTriggerComp.buffTriggers)
            {
                if (buffComp.activeTriggerableBuffs.ContainsKey(buffTriggerID))
                {
                    buffComp.activeTriggerableBuffs[buffTriggerID]--;
                }
            }
        }

        /// <summary>
        /// Handles buff triggers that entered or left one trigger filter. Each one looks up static
        /// entities within its radius and, for every other entity found, updates the counts of the
        /// buffs that this trigger can fire. It relies on activeTriggerableBuffs already holding an
        /// entry for every triggerable buff id, as the dirty pass in Run sets up; a missing id
        /// would make the dictionary indexer throw.
        /// </summary>
        void CheckFilterChanges(FilterInOutData filterInOut)
        {
            if (filterInOut.HasEntitiesInNewQueue())
            {
                foreach (int entity in filterInOut.added)
                {
                    ref BuffTriggerComponent triggerComp = ref world.GetBuffTriggerComponent(entity);
                    var triggerEntityTransform = world.GetTransformComponent(entity);
                    tempList.Clear();
                    // The trigger entity itself can be in the result and is skipped below.
                    zoneQueryService.GetStaticEntitiesInRadius(world.ZoneID, triggerEntityTransform._position, triggerComp.radius, 10u, 0, tempList);
                    
                    foreach (int entityBuff in tempList)
                    {
                        if (entityBuff != entity)
                        {
                            ref var buffComp = ref world.GetZoneBuffComponent(entityBuff);
                            bool isDirty = false;
                            foreach (ZoneBuffComponent.TriggerableBuff triggerableBuff in buffComp.triggerableBuffs)
                            {
                                var buff = triggerableBuff;
                                if (triggerComp.buffTriggers.Contains(buff.buffTriggerID))
                                {
                                    //New Buff, increase values
                                    if (buffComp.activeTriggerableBuffs[buff.buffTriggerID] == 0)
                                    {
                                        radiationPerMinute += buff.buff.radiation;
                                        buffComp.CurrentHealth += buff.buff.health;
                                        buffComp.CurrentHappiness += buff.buff.happiness;
                                        buffComp.CurrentRadiation += buff.buff.radiation;
                                        isDirty = true;
                                    }
                                    
                                    buffComp.activeTriggerableBuffs[buff.buffTriggerID]++;
                                }
                            }
                            if (isDirty)
                            {
                                world.MarkDirtyZoneBuffComponent(entityBuff);
                            }
                        }
                    }
                }
                // The added and removed queues are cleared separately, so removals queued in the
                // same frame are still handled below.
                filterInOut.ClearAddedQueue();
            }
                
            if (filterInOut.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in filterInOut.removed)
                {
                    ref BuffTriggerComponent triggerComp = ref world.GetBuffTriggerComponent(entity);
                    var triggerEntityTransform = world.GetTransformComponent(entity);
                    tempList.Clear();
                    zoneQueryService.GetStaticEntitiesInRadius(world.ZoneID, triggerEntityTransform._position, triggerComp.radius, 10u, 0, tempList);
                    
                    foreach (var entityBuff in tempList)
                    {
                        if (entityBuff != entity)
                        {
                            ref ZoneBuffComponent buffComp = ref world.GetZoneBuffComponent(entityBuff);
                            bool isDirty = false;
                            foreach (var buff in buffComp.triggerableBuffs)
                            {
                                ZoneBuffComponent.TriggerableBuff triggerableBuff = buff;
                                if (triggerComp.buffTriggers.Contains(triggerableBuff.buffTriggerID))
                                {
                                    // The count is lowered first, and values are removed only when
                                    // it reaches 0. If one of two overlapping triggers leaves, the
                                    // buff stays.
                                    buffComp.activeTriggerableBuffs[triggerableBuff.buffTriggerID]--;
                                    //Last Buff, decrease values
                                    if (buffComp.activeTriggerableBuffs[triggerableBuff.buffTriggerID] == 0)
                                    {
                                        radiationPerMinute -= triggerableBuff.buff.radiation;
                                        buffComp.CurrentHealth -= triggerableBuff.buff.health;
                                        buffComp.CurrentHappiness -= triggerableBuff.buff.happiness;
                                        buffComp.CurrentRadiation -= triggerableBuff.buff.radiation;
                                        isDirty = true;
                                    }
                                }
                            }
                            if (isDirty)
                            {
                                world.MarkDirtyZoneBuffComponent(entityBuff);
                            }
                        }
                    }
                }
                filterInOut.ClearRemovedQueue();
            }
        }
        
        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            float deltaTimeMinute;
            foreach (var go in filter_new)
            {
                var entity = go.Item1;
                ref ZoneBuffComponent buffComp = ref world.GetZoneBuffComponent(entity);
                var transComp = world.GetTransformComponent(entity);
                var gridComp = world.GetCoarseGridComponent(entity);
                // Counts are rebuilt from scratch: a new dictionary with a zero entry per
                // triggerable buff id. Then every trigger other than this entity whose circle
                // (position x and z, trigger radius) intersects the building's outline rect adds
                // one per matching id. Current values are not touched here.
                buffComp.activeTriggerableBuffs = new Dictionary<int, int>();
                for (int i = 0; i < buffComp.triggerableBuffs.Length; i++)
                {
                    ZoneBuffComponent.TriggerableBuff trigger = buffComp.triggerableBuffs[i];
                    buffComp.activeTriggerableBuffs[trigger.buffTriggerID] = 0;
                }

                foreach (var go2 in filter_buffTriggerNoProdution)
                {
                    var entity2 = go2.Item1;
                    if (entity2 != entity)
                    {
                        ref var buffTriggerComponent = ref world.GetBuffTriggerComponent(entity2);
                        var trigger2Transform = world.GetTransformComponent(entity2);
                        if (Utils.Physics.Intersection.Intersect(
                            new Utils.Physics.Circle(trigger2Transform._position.x, trigger2Transform._position.z,
                                buffTriggerComponent.radius), gridComp.outlineRect.Value))
                        {
                            IncreaseActiveBuffTrigger(ref buffComp, ref buffTriggerComponent);
                        }
                    }
                }

                foreach (var go2 in filter_buffTriggerProduction)
                {
                    var entity2 = go2.Item1;
                    if (entity2 != entity)
                    {
                        ref var buffTriggerComponent = ref world.GetBuffTriggerComponent(entity2);
                        var trigger2Transform = world.GetTransformComponent(entity2);
                        if (Utils.Physics.Intersection.Intersect(
                            new Utils.Physics.Circle(trigger2Transform._position.x, trigger2Transform._position.z,
                                buffTriggerComponent.radius), gridComp.outlineRect.Value))
                        {
                            IncreaseActiveBuffTrigger(ref buffComp, ref buffTriggerComponent);
                        }
                    }
                }
                world.MarkDirtyZoneBuffComponent(entity);
            }

            // radiationPerMinute belongs to the system rather than the component, so after loading
            // it is rebuilt from base radiation plus each buff with a count above 0. The Current
            // values stay as the component holds them.
            foreach (var go in filter_savegame)
            {
                var entity = go.Item1;
                ref ZoneBuffComponent buffComp = ref world.GetZoneBuffComponent(entity);

                radiationPerMinute += buffComp.baseValues.radiation;

                foreach (var buffTrigger in buffComp.triggerableBuffs)
                {
                    var buff = buffTrigger;
                    if (buffComp.activeTriggerableBuffs[buff.buffTriggerID] > 0)
                    {
                        radiationPerMinute += buff.buff.radiation;
                    }
                }
                world.MarkDirtyZoneBuffComponent(entity);
            }

            //Building built
            if (filterBuildingsInOut.HasEntitiesInNewQueue())
            {
                foreach (int entity in filterBuildingsInOut.added)
                {
                    ref ZoneBuffComponent buffComp = ref world.GetZoneBuffComponent(entity);
                    radiationPerMinute += buffComp.baseValues.radiation;
                    buffComp.CurrentHealth += buffComp.baseValues.health;
                    buffComp.CurrentHappiness += buffComp.baseValues.happiness;
                    buffComp.CurrentRadiation += buffComp.baseValues.radiation;
                    foreach (ZoneBuffComponent.TriggerableBuff buffTrigger in buffComp.triggerableBuffs)
                    {
                        ZoneBuffComponent.TriggerableBuff buff = buffTrigger;
                        if (buffComp.activeTriggerableBuffs[buff.buffTriggerID] > 0)
                        {
                            radiationPerMinute += buff.buff.radiation;
                            buffComp.CurrentHealth += buff.buff.health;
                            buffComp.CurrentHappiness += buff.buff.happiness;
                            buffComp.CurrentRadiation += buff.buff.radiation;
                        }
                    }
                    world.MarkDirtyZoneBuffComponent(entity);
                }
                filterBuildingsInOut.ClearAddedQueue();
            }

            //Building destroyed
            if (filterBuildingsInOut.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in filterBuildingsInOut.removed)
                {
                    ref ZoneBuffComponent buffComp = ref world.GetZoneBuffComponent(entity);
                    radiationPerMinute -= buffComp.baseValues.radiation;
                    buffComp.CurrentHealth -= buffComp.baseValues.health;
                    buffComp.CurrentHappiness -= buffComp.baseValues.happiness;
                    buffComp.CurrentRadiation -= buffComp.baseValues.radiation;
                    foreach (ZoneBuffComponent.TriggerableBuff buffTrigger in buffComp.triggerableBuffs)
                    {
                        ZoneBuffComponent.TriggerableBuff buff = buffTrigger;
                        if (buffComp.activeTriggerableBuffs[buff.buffTriggerID] > 0)
                        {
                            radiationPerMinute -= buff.buff.radiation;
                            buffComp.CurrentHealth -= buff.buff.health;
                            buffComp.CurrentHappiness -= buff.buff.happiness;
                            buffComp.CurrentRadiation -= buff.buff.radiation;
                        }
                    }
                    world.MarkDirtyZoneBuffComponent(entity);
                }
                filterBuildingsInOut.ClearRemovedQueue();
            }
                
            // Trigger changes are processed after buildings, so a building added this frame
            // already had its buffs applied from the counts before nearby triggers change them.
            CheckFilterChanges(filterBuffTriggerNoProductionInOut);
            CheckFilterChanges(filterBuffTriggerProductionInOut);
            
            

            //Instant change entity buffs
            deltaTimeMinute = gameTimeService.ToDeltaMinute(deltaTime);
            zoneRadiationService.ChangeRadiation(world.ZoneID, radiationPerMinute * deltaTimeMinute);

            UpdateBaseValuesForZone(world.ZoneID);
        }

        /// <summary>
        /// Averages CurrentHappiness and CurrentHealth over the building filter, leaving out town
        /// centers, and adds the totals of global-buff buildings on top. Global buildings still
        /// count in the divisor. Example: non-global buildings at 4 and 8 and one global at 2 give
        /// (4+8)/3 + 2 = 6. With no counted buildings the defaults are used, and the global totals
        /// are still added.
        /// </summary>
        void UpdateBaseValuesForZone(int zoneID)
        {
            float baseHappiness = 0;
            float baseHappinessGlobal = 0;
            float baseHealth = 0;
            float baseHealthGlobal = 0;
            // The count starts from the whole filter; only town centers are subtracted in the
            // loop.
            var buildingCount = filter_building.GetEntitiesCount();
            if (buildingCount > 0)
            {
                foreach (var item in filter_building)
                {
                    var entity = item.Item1;
                    if (world.HasTownCenterComponent(entity))
                    {
                        buildingCount--;
                        continue;
                    }

                    var buffComp = world.GetZoneBuffComponent(entity);
                    if (buffComp.globalBuff)
                    {
                        baseHappinessGlobal += buffComp.CurrentHappiness;
                        baseHealthGlobal += buffComp.CurrentHealth;
                    }
                    else
                    {
                        baseHappiness += buffComp.CurrentHappiness;
                        baseHealth += buffComp.CurrentHealth;
                    }
                }
            }
            if (buildingCount > 0)
            {
                baseHappiness /= buildingCount;
                baseHealth /= buildingCount;   
            }
            else
            {
                baseHappiness = defaultHappiness;
                baseHealth = defaultHealth;
            }
            baseHappiness += baseHappinessGlobal;
            baseHealth += baseHealthGlobal;
            zoneHappinessService.SetBaseHappiness(zoneID, baseHappiness);
            zoneHealthService.SetBaseHealth(zoneID, baseHealth);
        }
    }

    public partial class ZoneSpecializationSystem_Init : DefaultSystem<EZEcsWorld>
    {
        /// <summary>
        /// Adds a zone's specialization amounts once, when an entity with a
        /// ZoneSpecializationComponent enters the tag filter.
        /// </summary>
        public ZoneSpecializationSystem_Init(EZEcsWorld world) : base(world)
        {
        }
        
        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
        }
        
        public override void PreInit(EcsSystems systems)
        {
            filter = world.Filter<ZoneSpecializationComponent>()
                .TagsSet(536870913ul)
                .End();
            inOutData = filter.EnableInOut();
        }
        
        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            int zoneID = world.ZoneID;
            if (inOutData.HasEntitiesInNewQueue())
            {
                foreach (int entity in inOutData.added)
                {
                    ZoneSpecializationComponent specialization = world.GetZoneSpecializationComponent(entity);
                    for (int i = 0; i < specialization.changeAmounts.Length; i++)
                    {
                        var specChange = specialization.changeAmounts[i];
                        // Zero amounts are skipped, so only real changes reach the specialization
                        // service.
                        if (specChange.amount != 0)
                        {
                            zoneSpecializationService.ChangeSpecializationAmount(zoneID, (int) specChange.specialization, specChange.amount);
                        }
                    }
                }
            }

            // Both queues are cleared, so an entity leaving this filter changes nothing here; the
            // subtraction happens in ZoneSpecializationSystem_Finish.
            inOutData.ClearQueues();
        }
    }

    public partial class ZoneSpecializationSystem_Finish : DefaultSystem<EZEcsWorld>
    {
        /// <summary>
        /// Reverses ZoneSpecializationSystem_Init: once an entity is marked for destruction, each
        /// nonzero amount is subtracted again. Example: an amount of 3 gives +3 on entry and -3 on
        /// destruction.
        /// </summary>
        public ZoneSpecializationSystem_Finish(EZEcsWorld world) : base(world)
        {
        }
        
        public override void Destroy(EcsSystems systems)
        {
        }
        
        public override void Init(EcsSystems systems)
        {
        }
        
        public override void PreInit(EcsSystems systems)
        {
            filter = world.Filter<ZoneSpecializationComponent>()
                .TagsSet(EntityTagBits.MARKED_FOR_DESTRUCTION)
                .End();
            filterInOutData = filter.EnableInOut();
        }
        
        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            int zoneID = world.ZoneID;
            if (filterInOutData.HasEntitiesInNewQueue())
            {
                foreach (int entity in filterInOutData.added)
                {
                    ZoneSpecializationComponent specialization = world.GetZoneSpecializationComponent(entity);
                    for (int i = 0; i < specialization.changeAmounts.Length; i++)
                    {
                        var specChange = specialization.changeAmounts[i];
                        if (specChange.amount != 0)
                        {
                            zoneSpecializationService.ChangeSpecializationAmount(zoneID, (int) specChange.specialization, -specChange.amount);
                        }
                    }
                }
            }
            
            // Clearing every time means each destruction is subtracted once, and leaving this
            // filter has no effect.
            filterInOutData.ClearQueues();
        }
    }
}
