/*
 * Undoes a cell production's terrain changes when its entity is tagged destroyed. Unless the
 * entity is also tagged earlyFinalization, each cell gets back its saved detail mesh IDs and loses
 * its crop mesh instance. The terrain rebuild runs once after the loop whenever the filter held
 * any entity.
 */
using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Systems
{
    public partial class CellProductionSystem_Finish : DefaultSystem<EZEcsWorld>
    {
        public CellProductionSystem_Finish(EZEcsWorld world) : base(world)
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
            filter_destroyCellProduction = world.Filter<CellProductionComponent>().TagsSet(EntityStateTags.destroyed).End(capacity: 512);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            bool changeOccured = false;

            // Set whenever the filter is non-empty, so ApplyDetailMeshIDs also runs in a frame
            // where every entity had earlyFinalization.
            if (filter_destroyCellProduction.GetEntitiesCount() > 0)
            {
                changeOccured = true;
            }

            foreach (var entitySurface in filter_destroyCellProduction)
            {
                var entity = entitySurface.entity;
                
                ref var cellProduction = ref world.GetCellProductionComponent(entity);

                if (!world.HasTagAll(entity, EntityStateTags.earlyFinalization))
                {
                    int meshCountPerCell = terrainService.GetDetailMeshIDCountPerCell();
                
                    // change everything back to their original state
                    if (cellProduction.cellCount > 0)
                    {
                        for (int i = 0; i < cellProduction.cellCount; i++)
                        {
                            // originalMeshIDs holds meshCountPerCell bytes per cell, in cell
                            // order, written by CellProductionSystem_Process when the cell was
                            // added. With 4 IDs per cell, cell 2 reads from offset 8.
                            terrainService.SetDetailMeshIDsForCell((int)cellProduction.cellPositions[i].x, (int)cellProduction.cellPositions[i].y, ref cellProduction.originalMeshIDs,
                                i * meshCountPerCell);

                            renderService.RemoveMeshInstance(cellProduction.meshInstances[i]);
                        }
                        
                    }
                }
            }
            
            // everything has to be changed at the end cuz mesh parsing. so it only applies once.
            if (changeOccured)
            {
                terrainService.ApplyDetailMeshIDs(true);
            }
        }
    }
}
