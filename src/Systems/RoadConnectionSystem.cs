/*
 * Keeps each building's road connection to the town center and its street buff in step with the
 * road network. Every tick, finished buildings that request a connection are rechecked, and a town
 * center is first registered with roadService. When roadService reports changed roads for this
 * zone, every requesting building is rechecked, and the change flag is then cleared.
 */
using Components;
using Leopotam.EcsLite;
using Service;
using Service.ZoneInventory;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace Systems
{
    public partial class RoadConnectionSystem : EntityManager.DefaultSystem<EZEcsWorld>
    {
        public RoadConnectionSystem(EZEcsWorld world) : base(world) { }

        public override void Destroy(EcsSystems systems)
        {

        }

        public override void Init(EcsSystems systems)
        {

        }

        public override void PreInit(EcsSystems systems)
        {
            // Needs all four tags, so only completed buildings whose construction needs were met
            // are checked on every tick.
            filterBuildingsFinishedConstruction = world.Filter<BuildingConstructionComponent>()
                .Inc<DeBuffComponent>()
                .TagsSet(Tags.BUILDING, Tags.CONSTRUCTION_NECESSITIES_ARE_FULFILLED, Tags.CONSTRUCTION_IS_FINISHED, Tags.HAS_ROAD_CONNECTION_TO_TOWNCENTER_REQUESTED)
                .End();

            // Wider set used only after a road change; it does not require finished construction.
            filterAllBuildings = world.Filter<BuildingCategoryComponent>()
                .Inc<DeBuffComponent>()
                .TagsSet(Tags.BUILDING, Tags.HAS_ROAD_CONNECTION_TO_TOWNCENTER_REQUESTED)
                .End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var entity in filterBuildingsFinishedConstruction)
            {
                if (world.HasTownCenterComponent(entity))
                {
                    roadService.InitializeTownCenter(entity);
                    Debug.Log($"TownCenter is {entity}");
                }

                UpdateRoadConnection(entity);
            }

            // Clearing the flag after the loop makes one road change cause exactly one full
            // recheck.
            if (roadService.GetRoadsChanged(world.ZoneID))
            {
                foreach(var entity in filterAllBuildings)
                {
                    UpdateRoadConnection(entity);
                }
                roadService.ClearRoadsChanged(world.ZoneID);
            }
        }



        /// <summary>
        /// Returns false for the town center itself and when no path is found. In those cases the
        /// stored roadType and the street buff are left unchanged. Otherwise it stores the path
        /// result as the road type and adds or removes the street buff to match.
        /// </summary>
        private bool UpdateRoadConnection(int entity)
        {
            if (world.HasTownCenterComponent(entity))
                return false;

            ref var emitter = ref world.GetEntityDefinitionComponent(entity);

            // Called before the path check, so the component exists even when no path is found.
            ref var roadCmp = ref world.GetOrAddRoadConnectionToTownCenterComponent(entity);
            ref var debuffCmp = ref world.GetDeBuffComponent(entity);

            // The result is compared with 255 as "no path" and is otherwise stored as the road
            // type.
            byte costPenalty = roadService.GetRoadConnectionToTownCenter(entity, world.ZoneID, buildMode: false);

            if(costPenalty == 255 || debuffCmp.GetBuffValueStreet() <= 0)
            {
                //No path
                return false;
            }
            else
            {
                roadCmp.roadType = costPenalty;

                // A connection of type NONE removes the street buff; any other type adds it. The
                // Has checks keep add and remove from running twice.
                if (roadCmp.roadType == (byte)RoadType.NONE)
                {
                    if (timerService.HasBuildingBuff(entity, DeBuffComponent.BuffBuildings.street))
                    {
                        timerService.RemoveBuildingsBuff(entity, DeBuffComponent.BuffBuildings.street);
                    }
                }
                else
                {
                    if (!timerService.HasBuildingBuff(entity, DeBuffComponent.BuffBuildings.street))
                    {
                        timerService.AddBuildingsBuff(entity, DeBuffComponent.BuffBuildings.street);
                    }
                }

                return true;
            }
        }
    }
}
