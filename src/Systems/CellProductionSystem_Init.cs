/*
 * Prepares persistent cell production entities that also convert resources. It takes the seed
 * technology from the current recipe when none is set, gives a component without cell arrays empty
 * ones, and switches on the cell production debuff with its starting malus.
 */
using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Systems
{
    public partial class CellProductionSystem_Init : DefaultSystem<EZEcsWorld>
    {
        public CellProductionSystem_Init(EZEcsWorld world) : base(world)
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
            //查找新增的Filter.
            filter_newCellProduction = world.Filter<CellProductionComponent>().Inc<ConvertResourcesComponent>().TagsSet(EntityStateTags.persistent).End(capacity: 512);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var i in filter_newCellProduction)
            {
                int entity = i.entity;

                ref CellProductionComponent cellProduction = ref world.GetCellProductionComponent(entity);
                ref ConvertResourcesComponent convert = ref world.GetConvertResourcesComponent(entity);

                // 0 means no seed has been chosen yet; a nonzero seed is kept as it is.
                if (cellProduction.currentSeedTechnology == 0)
                {
                    cellProduction.currentSeedTechnology = convert.currentRecipe.technologyID;
                }
                
                // Only cellPositions is tested, and all six arrays are replaced together, so they
                // start out empty in step. cellCount is not changed here.
                if (cellProduction.cellPositions == null)
                {
                    cellProduction.cellPositions = new CellProductionComponent.CellPos[0];
                    cellProduction.meshInstances = new uint[0];
                    cellProduction.originalMeshIDs = new byte[0];
                    cellProduction.ripeness = new float[0];

                    cellProduction._removedCellDetailMeshIDs = new byte[0];
                    cellProduction._removedCells = new CellProductionComponent.RemovedCell[0];
                }

                // init debuff
                if (world.HasDeBuffComponent(entity))
                {
                    ref var debuff = ref world.GetDeBuffComponent(entity);
                    debuff.EnableCellProductionBuff(true);
                    // The malus is the share CellCountFactor leaves out: a factor of 0.75 gives a
                    // malus of 0.25, and a factor of 1 gives none.
                    debuff.SetCellProductionMalus(1f - cellProduction.CellCountFactor);
                }
            }
        }
    }
}
