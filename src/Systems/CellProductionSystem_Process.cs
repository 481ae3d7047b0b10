/*
 * Keeps a cell production's crop meshes, terrain detail textures and debuff in step with its
 * cells, and grows the crops each frame. Run goes through four filters in turn. Persistent
 * entities get their no-resources warning toggled, and loaded ones respawn a mesh per saved cell.
 * Entities whose ChangedComponent reports a Visuals change handle a seed switch, added cells and
 * removed cells, and built productive ones advance ripeness. Terrain detail IDs written in the
 * seed and add/remove passes are applied by one ApplyDetailMeshIDs call at the end.
 */
using System;
using Leopotam.EcsLite;
using Components;
using Data;
using Data.Technology;
using Service.EntityManager;
using UnityEngine;
using Random = UnityEngine.Random;



namespace Systems
{
    public partial class CellProductionSystem_Process : DefaultSystem<EZEcsWorld>
    {
        public CellProductionSystem_Process(EZEcsWorld world) : base(world)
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
            filter_newCellProductions = world.Filter<CellProductionComponent>().TagsSet(EntityStateTags.persistent).End(capacity: 512);

            filter_loadedCellProductions = world.Filter<CellProductionComponent>().TagsSet(EntityStateTags.loaded)
                                                .TagsNotSet(EntityStateTags.persistent).End(capacity: 512);

            // Requires all four components; Run reads the debuff, the converter's recipe and the
            // changed flags of each entity without further checks.
            filter_changedCellProductions = world.Filter<DeBuffComponent>().Inc<CellProductionComponent>().Inc<ConvertResourcesComponent>().Inc<ChangedComponent>().End(capacity: 512);
            filter_cellProductions = world.Filter<CellProductionComponent>()
                                          .TagsSet(EntityStateTags.built | EntityStateTags.productive).End(capacity: 512);
            
            // Trees and other resources cleared from new cells live in this separate vegetation
            // world of the same zone.
            vegetationWorld = entityManagerService.GetVegetationWorld(world.ZoneID);
        }

        /// <summary>
        /// Places one instance at the cell centre, lifted to the terrain height, then offsets and
        /// turns it at random. The scale argument is passed on as the instance scale, which callers
        /// set to the cell's ripeness.
        /// </summary>
        private uint SpawnMesh(int meshID, CellProductionComponent.CellPos cellPos, float randomRotation, bool rotateOnAllAxis, float positionOffset, float scale)
        {
            Vector3 position = gridService.CellCenterToWorld(cellPos.x, cellPos.y);
            position = terrainService.GetPosition(new Vector2(position.x, position.z));

 
            if (positionOffset != 0)
            {
                // Random.Range(0, 360) takes the integer overload, so the heading is a whole
                // degree from 0 to 359. The distance is a float from 0 to positionOffset, and the
                // offset stays in the horizontal plane.
                var randomOffset = Quaternion.Euler(0, Random.Range(0, 360), 0) * new Vector3(0, 0, Random.Range(0, positionOffset));
                position += randomOffset;
            }
            
            Quaternion rotation = Quaternion.identity;

            // randomRotation is a half-range in degrees: 15 allows any angle from -15 to 15,
            // either on all three axes or only around the vertical one.
            if (randomRotation > 0)
            {
                if (rotateOnAllAxis)
                {
                    rotation = Quaternion.Euler(
                    Random.Range(-randomRotation, randomRotation),
                    Random.Range(-randomRotation, randomRotation),
                    Random.Range(-randomRotation, randomRotation)
                    );
                }
                else
                {
                    rotation = Quaternion.Euler(
                    0,
                    Random.Range(-randomRotation, randomRotation),
                    0
                    );
                }
            }



            return renderService.AddMeshInstance(meshID, position, rotation, scale);
        }
        
        /// <summary>
        /// New cells start at the seed's initialRipeness, which is passed as the scale.
        /// </summary>
        private uint AddCellMesh(TechnologySeed seedTech, ref CellProductionComponent.CellPos cellPos)
        {
            Vector3 position = gridService.CellCenterToWorld(cellPos.x, cellPos.y);
            position = terrainService.GetPosition(new Vector2(position.x, position.z));
            
            return SpawnMesh(seedTech.meshID, cellPos, seedTech.randomRotation, seedTech.rotateOnAllAxis, seedTech.randomPositionOffset, seedTech.initialRipeness);
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            bool changeOccured = false;

            // Read once per frame and used for every cell below.
            var cellSize = gridService.CellSize();
            var meshCountPerCell = terrainService.GetDetailMeshIDCountPerCell();
            
            foreach (var entitySurface in filter_newCellProductions)
            {
                var entity = entitySurface.entity;
                
                ref var cellProduction = ref world.GetCellProductionComponent(entity);
                
                ToggleWarning(entity, world, cellProduction);
            
            }

            foreach (var entitySurface in filter_loadedCellProductions)
            {
                var entity = entitySurface.entity;
                ref var cellProduction = ref world.GetCellProductionComponent(entity);

                cellProduction.OnSavegameLoaded();

                var seeds = assetService.GetSeedTechnology(cellProduction.currentSeedTechnology);

                // spawn all meshes for continuous cell production on load
                for (int i = 0; i < cellProduction.cellCount; i++)
                {
                    ref var cpos =ref cellProduction.cellPositions[i];

                    // Each saved cell gets a new instance sized by its stored ripeness, so crops
                    // reappear at the growth they had.
                    cellProduction.meshInstances[i] = SpawnMesh(seeds.meshID, cellProduction.cellPositions[i],
                        seeds.randomRotation, seeds.rotateOnAllAxis,
                        seeds.randomPositionOffset, cellProduction.ripeness[i]);
                    
                    // prepare meshes for spawning
                    terrainService.SetDetailMeshIDForCell(cpos.x, cpos.y, seeds.terrainTexture);
                }
                
            }
            
            foreach (var entitySurface in filter_changedCellProductions)
            {
                var entity = entitySurface.entity;

                var c = world.GetChangedComponent(entity);

                // Only the Visuals flag triggers the seed, add and remove passes; other change
                // flags leave the entity untouched here.
                if (c.IsChanged(ChangedComponent.ChangedFlags.Visuals))
                {
                    ref var debuff = ref world.GetDeBuffComponent(entity);
                    ref var cellProduction = ref world.GetCellProductionComponent(entity);
                    ref var converter = ref world.GetConvertResourcesComponent(entity);

                    // seed tech changed
                    if (cellProduction.currentSeedTechnology != converter.currentRecipe.technologyID)
                    {
                        cellProduction.currentSeedTechnology = converter.currentRecipe.technologyID;
                        TechnologySeed seeds = assetService.GetSeedTechnology(cellProduction.currentSeedTechnology);
                        changeOccured = true;

                        // remove all spawned meshes
                        for (int i = 0; i < cellProduction.cellCount - cellProduction._addedCellCount; i++)
                        {
                            // The last _addedCellCount cells are new this frame and are spawned
                            // below with the new seed already, so only the older cells are
                            // respawned here. With cellCount 10 and 3 added, cells 0 to 6 are
                            // handled here and 7 to 9 below.
                            ref var cpos =ref cellProduction.cellPositions[i];

                            renderService.RemoveMeshInstance(cellProduction.meshInstances[i]);
                            // instantly set this mesh ripeness to the new seed initRipeness. otherwise it will still be the old rippy so its gonna pop in as full size then shrink.
                            cellProduction.ripeness[i] = seeds.initialRipeness;

                            // instantly respawn in the correct size with the correct mesh id.
                            cellProduction.meshInstances[i] = SpawnMesh(seeds.meshID, cellProduction.cellPositions[i],
                                seeds.randomRotation, seeds.rotateOnAllAxis,
                                seeds.randomPositionOffset, cellProduction.ripeness[i]);
                            
                            terrainService.SetDetailMeshIDForCell(cpos.x, cpos.y, seeds.terrainTexture);
                        }
                    }
                    
                    
                    // ADD NEW CELLS.
                    if (cellProduction._addedCellCount > 0)
                    {
                        TechnologySeed seeds = assetService.GetSeedTechnology(cellProduction.currentSeedTechnology);
                        
                        for (int i = cellProduction.cellCount - cellProduction._addedCellCount; i < cellProduction.cellCount; i++)
                        {
                            // The terrain IDs are saved before being overwritten, which is what
                            // lets CellProductionSystem_Finish restore the cell. Each cell owns
                            // meshCountPerCell bytes at offset i * meshCountPerCell.
                            ref var cellPos =ref cellProduction.cellPositions[i];
                            // save original detail meshIDs to array
                            terrainService.GetDetailMeshIDsForCell((int)cellPos.x, (int)cellPos.y).CopyTo(cellProduction.originalMeshIDs, i*meshCountPerCell);
                            
                            
                            terrainService.SetDetailMeshIDForCell(cellPos.x, cellPos.y, seeds.terrainTexture);
                            
                            cellProduction.meshInstances[i] = AddCellMesh(seeds, ref cellPos);
                            
                            
                            // remove all trees and other natural resource entities
                            Vector3 cellCenter = gridService.CellCenterToWorld(cellPos.x, cellPos.y);
                            // Clears a cellSize-by-cellSize area around the cell centre in the
                            // vegetation world.
                            entityManagerService.DestroyResourceEntities(vegetationWorld, cellCenter, new Vector2(cellSize, cellSize));
                            
                        }
                        
                        // Reset so the same cells are not set up again on the next Visuals change.
                        cellProduction._addedCellCount = 0;

                        changeOccured = true;

                        world.MarkDirtyCellProductionComponent(entity);
                    }
                    
                    // REMOVE CELLS
                    if (cellProduction._removedCellCount > 0)
                    {
                        for (int i = 0; i < cellProduction._removedCellCount; i++)
                        {
                            // _removedCells and _removedCellDetailMeshIDs are indexed alike:
                            // removed cell i restores its terrain from offset i *
                            // meshCountPerCell, then its mesh instance is dropped.
                            ref var removedCell =ref cellProduction._removedCells[i];

                            terrainService.SetDetailMeshIDsForCell((int)removedCell.cellPos.x, (int)removedCell.cellPos.y,ref cellProduction._removedCellDetailMeshIDs,
                                    i * meshCountPerCell);
                            
                            renderService.RemoveMeshInstance(removedCell.meshInstanceID);
                        }
                        
                        // Reset so these removals are not replayed.
                        cellProduction._removedCellCount = 0;

                        changeOccured = true;
                        world.MarkDirtyCellProductionComponent(entity);
                    }
                    
                    // Recomputed after the adds and removes so the malus matches the updated
                    // cells, using the same formula as CellProductionSystem_Init.
                    debuff.SetCellProductionMalus(1f - cellProduction.CellCountFactor);
                    
                    world.MarkDirtyDeBuffComponent(entity);
                    
                    ToggleWarning(entity, world, cellProduction);
                }

            }
            
            
            foreach (var entitySurface in filter_cellProductions)
            {
                var entity = entitySurface.entity;
                var debuff = world.GetDeBuffComponent(entity);

                // While CurrentFactor is 0, no cell of the entity grows or changes size.
                if (debuff.CurrentFactor ==  0) // faster check the debuff than using has tag every frame.
                {
                    continue;
                }
                
                ref var cellProduction = ref world.GetCellProductionComponent(entity);

                TechnologySeed seeds = assetService.GetSeedTechnology(cellProduction.currentSeedTechnology);

                // Local references to the component's arrays; writes through rip land in the
                // component's own ripeness array.
                var ripeness = cellProduction.ripeness;
                var meshInstances = cellProduction.meshInstances;
                
                for(int i = 0; i < cellProduction.cellCount; i++)
                {
                    ref var rip =ref ripeness[i];
                    
                    // note that when a seed changes to higher ripeness the ripeness should not be reset, but continue. scale and above gets updated after progress.
                    if (rip < 1)
                    {
                        // Growth is linear in time. With growSpeed 0.1 and deltaTime 0.5, each
                        // frame adds 0.05, so a cell at 0.2 passes 1 after 16 frames. The last
                        // step may end slightly above 1, and from then on the cell is left alone.
                        rip += deltaTime * seeds.growSpeed;
                        renderService.UpdateMeshInstanceScale(meshInstances[i], rip);
                        
                        renderService.SetInstanceProgress(meshInstances[i], rip);

                    }
                }
            }
            
            
            if (changeOccured)
            {
                terrainService.ApplyDetailMeshIDs(true);
            }
        }

        /// <summary>
        /// Only cellCount is read. The tag is added when there are no cells and removed once there
        /// is at least one, and each change is made only when the tag state differs.
        /// </summary>
        private void ToggleWarning(int entity, EZEcsWorld world, CellProductionComponent cellProduction)
        {
            if (cellProduction.cellCount == 0)
            {
                if (!world.HasTagAll(entity, EntityStateTags.noResourcesAssignedWarning))
                {
                    world.AddTag(entity, EntityStateTags.noResourcesAssignedWarning);
                    return;
                }
            }
            else if (world.HasTagAll(entity, EntityStateTags.noResourcesAssignedWarning))
            {
                world.RemoveTag(entity, EntityStateTags.noResourcesAssignedWarning);
            }
        }
    }
}
