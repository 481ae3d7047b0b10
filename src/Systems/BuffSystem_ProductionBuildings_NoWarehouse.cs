/*
 * Keeps a single "warehouse in radius" buff on each production building's DeBuffComponent in step
 * with the storage buildings around it. Two in/out filters built in PreInit supply queues of added
 * and removed entities, and Run drains them in a fixed order. New production buildings look for
 * any storage radius that covers them. New storage buildings buff the production buildings inside
 * their field of influence, and removed storage buildings take the buff back or hand it to another
 * storage. A buffed building records exactly one storage entity id, and both storage passes share
 * tempList as the result buffer for the zone query.
 */
using System.Collections.Generic;
using UnityEngine;
using Leopotam.EcsLite;
using Components;
using Service;
using Utils;

namespace Systems
{
	public partial class BuffSystem_ProductionBuildings_NoWarehouse : EntityManager.DefaultSystem<EZEcsWorld>
	{
		public BuffSystem_ProductionBuildings_NoWarehouse( EZEcsWorld world )
			: base( world )
		{
			// Allocated once. Each storage pass clears it before its zone query, so it only holds
			// the hits for the current storage.
			tempList = new List<int>();
		}

		public override void PreInit( EcsSystems systems )
		{
			filterProductionBuildings = world.Filter<ProductionComponent>()
											 .Inc<DeBuffComponent>()
											 .Inc<TransformComponent>()
											 .TagsSet( 536870945ul )
											 .TagsNotSet( EntityTagBits.MARKED_FOR_DESTRUCTION )
											 .End<FilterTransformComponent>( 512 );

			// Turns on added/removed tracking. Only the added queue is read, and
			// HandleNewProductionBuildings clears both queues afterwards.
			filterProductionBuildingsInOut = filterProductionBuildings.EnableInOut( false );

			filterStorageBuildings = world.Filter<StorageComponent>()
										  .Inc<TransformComponent>()
										  .Inc<FieldOfInfluenceComponent>()
										  .TagsSet( 536870945ul )
										  .TagsNotSet( EntityTagBits.MARKED_FOR_DESTRUCTION )
										  .End<FilterTransformComponent>( 512 );

			// The added queue drives HandleNewStorageBuildings and the removed queue drives
			// HandleRemovedStorageBuildings; each handler clears only its own queue.
			filterStorageBuildingsInOut = filterStorageBuildings.EnableInOut( false );
		}

		public override void Init( EcsSystems systems )
		{
		}

		public override void Run( EcsSystems systems, float dt = 0.0f )
		{
			// New production buildings are handled before new storage. A building that found a
			// storage here is then skipped by the IsBuffActiveWarehouseInRadius check in the next
			// pass and keeps that first storage id.
			HandleNewProductionBuildings();
			HandleNewStorageBuildings();
			HandleRemovedStorageBuildings();
		}

		private void HandleNewProductionBuildings()
		{
			if( filterProductionBuildingsInOut.HasEntitiesInNewQueue() == true )
			{
				foreach( int newProductionBuildings in filterProductionBuildingsInOut.added )
				{
					HandleWarehouseBuff( newProductionBuildings );
				}
			}

			// Runs even when nothing was added, and also discards the removed queue, which nothing
			// reads for this filter.
			filterProductionBuildingsInOut.ClearQueues();
		}

		private void HandleWarehouseBuff( int newProductionBuildings )
		{
			if( world.HasDeBuffComponent( newProductionBuildings ) == false ) { return; }

			ref DeBuffComponent deBuffComponent = ref world.GetDeBuffComponent( newProductionBuildings );
			// A buff value of exactly 0 returns before the radius search and leaves the component
			// unchanged.
			if( deBuffComponent.BuffValue_HasWarehouseInRadius == 0.0f ) { return; }

			//There can only be ONE WarehouseInRadius Buff at a time
			if( buildingService.IsInAnyStorageRadius( newProductionBuildings, world, out int warehouseEntity ) == true )
			{
				deBuffComponent.EnableBuffWarehouseInRadius( true, warehouseEntity );
				world.MarkDirtyDeBuffComponent( newProductionBuildings );
			}
		}

		private void HandleNewStorageBuildings()
		{
			if( filterStorageBuildingsInOut.HasEntitiesInNewQueue() == true )
			{
				foreach( int newStorageBuilding in filterStorageBuildingsInOut.added )
				{
					tempList.Clear();

					if( world.HasFieldOfInfluenceComponent( newStorageBuilding ) == true )
					{
						FieldOfInfluenceComponent fieldOfInfluenceComponent = world.GetFieldOfInfluenceComponent( newStorageBuilding );
						StorageComponent storageComponent = world.GetStorageComponent( newStorageBuilding );

						// amount is the number of entries written into tempList, and only that
						// many entries are read.
						int amount = zoneQuery.GetStaticEntitiesInRadius( world.ZoneID,
																		  fieldOfInfluenceComponent.center,
																		  fieldOfInfluenceComponent.radius,
																		  1u,
																		  0, tempList );

						for( int i = 0; i < amount; i++ )
						{
							int productionBuilding = tempList[i];

							// Every hit is read as having both a ProductionComponent and a
							// DeBuffComponent.
							ProductionComponent productionComponent = world.GetProductionComponent( productionBuilding );

							// Only buildings whose outputCategoryID is a key in this storage's
							// usedCategories get the buff. A building inside the radius whose
							// output category the storage does not use stays unbuffed.
							if( storageComponent.usedCategories.ContainsKey( productionComponent.outputCategoryID ) == true )
							{
								ref DeBuffComponent deBuffComponent = ref world.GetDeBuffComponent( productionBuilding );

								// A building already buffed by another storage keeps that
								// storage's id, so at most one warehouse is recorded per building.
								if( deBuffComponent.IsBuffActiveWarehouseInRadius() == false )
								{
									deBuffComponent.EnableBuffWarehouseInRadius( true, newStorageBuilding );
									world.MarkDirtyDeBuffComponent( productionBuilding );
								}
							}
						}
					}
				}

				// Only the added queue is cleared; the removed queue is left for
				// HandleRemovedStorageBuildings later in the same Run.
				filterStorageBuildingsInOut.ClearAddedQueue();
			}
		}

		private void HandleRemovedStorageBuildings()
		{
			if( filterStorageBuildingsInOut.HasEntitiesInRemovedQueue() == true )
			{
				foreach( int storageBuilding in filterStorageBuildingsInOut.removed )
				{
					tempList.Clear();

					// The components of the removed storage are still read here, so this relies on
					// them existing after the entity has left the filter.
					FieldOfInfluenceComponent fieldOfInfluenceComponent = world.GetFieldOfInfluenceComponent( storageBuilding );
					StorageComponent storageComponent = world.GetStorageComponent( storageBuilding );

					int amount = zoneQuery.GetStaticEntitiesInRadius( world.ZoneID,
																	  fieldOfInfluenceComponent.center,
																	  fieldOfInfluenceComponent.radius,
																	  1u,
																	  0, tempList );

					for( int i = 0; i < amount; i++ )
					{
						int productionBuilding = tempList[i];

						ProductionComponent productionComponent = world.GetProductionComponent( productionBuilding );

						if( storageComponent.usedCategories.ContainsKey( productionComponent.outputCategoryID ) == true )
						{
							ref DeBuffComponent deBuffComponent = ref world.GetDeBuffComponent( productionBuilding );

							// Only buildings that currently hold the buff are re-evaluated.
							if( deBuffComponent.IsBuffActiveWarehouseInRadius() == true )
							{
								// Searches every storage radius again. If another storage covers
								// the building, the else branch replaces the removed storage's id
								// with that one.
								if( buildingService.IsInAnyStorageRadius( productionBuilding, world, out int newStorageBuilding ) == false )
								{
									//There are no warehouses for this Building, remove Buff.
									deBuffComponent.EnableBuffWarehouseInRadius( false, 0 );
									world.MarkDirtyDeBuffComponent( productionBuilding );
								}
								else
								{
									//There was another Warehouse in another field of influence
									deBuffComponent.EnableBuffWarehouseInRadius( true, newStorageBuilding );
								}
							}
						}
					}
				}

				filterStorageBuildingsInOut.ClearRemovedQueue();
			}
		}


		public override void Destroy( EcsSystems systems )
		{
		}
	}
}
