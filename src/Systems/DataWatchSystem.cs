/*
 * Propagates data changes each frame in three fixed steps. First, entities carrying both a
 * DirtyComponent and a DataWatchComponent run their subscriptions against the dirty data. Then the
 * data service runs its dirty observables. Last, every dirty entity has its DirtyComponent cleared
 * or deleted and its IsDirty tag removed. The reset must come last, because both earlier steps
 * read the dirty state it wipes.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Audio;
using Service.Building;
using Service.CoarseGrid;
using Service.Data;
using Service.EntityManager;
using Service.Grid;
using Service.Terrain;
using UnityEngine;
using static Components.MWAGlobal;

namespace Systems
{
	public class DataWatchSystem : DefaultSystem<EcsWorld>
	{
		[InjectService] private IDataService dataService;

		private EcsFilter<NoFilterData> dirtyWatchesFilter;
		private EcsFilter<NoFilterData> allDirtyEntitiesFilter;

		public DataWatchSystem(EcsWorld world) : base(world) { }

		public override void PreInit( EcsSystems systems )
		{
			dirtyWatchesFilter = world.Filter<DirtyComponent>().Inc<DataWatchComponent>().End();
			allDirtyEntitiesFilter = world.Filter<DirtyComponent>().End();
		}

		public override void Init( EcsSystems systems ) { }

		public override void Run( EcsSystems systems, float dt )
		{
			ProcessDirtyWatches();

			ProcessDirtyObservables();

			ResetAllDirtyComponents();
		}

		private void ProcessDirtyWatches()
		{
			foreach ( (int watch, _) in dirtyWatchesFilter )
			{
				if ( !gworld.HasDataWatchComponent( watch ) )
				{
					continue; // For whatever reason, the entity might have already been destroyed.
				}

				ref DataWatchComponent dataWatchComponent = ref gworld.GetDataWatchComponent( watch );
				ref DirtyComponent     dirtyComponent     = ref gworld.GetDirtyComponent( watch );

				// Saves the prior in-progress flag so it is restored after the loop rather than
				// forced to false, keeping an outer in-progress state intact when a watch is
				// processed while already running.
				bool watchInProgress = dataWatchComponent.InProgress;
				dataWatchComponent.SetInProgress( true );

				// Walks subscriptions from last to first and skips those marked for destruction.
				// Removals and queued additions are only applied after the loop, so the list does
				// not change size while it is walked.
				for ( int i = dataWatchComponent.SubscriptionAmount - 1; i >= 0; i-- )
				{
					IDataSubscription subscription = dataWatchComponent.Subscriptions[i];
					if ( subscription.IsMarkedForDestruction )
					{
						continue;
					}

					subscription._CheckForChangesAndTrigger( ref dirtyComponent );
				}

				dataWatchComponent.SetInProgress( watchInProgress );

				if ( dataWatchComponent.CheckForRemovalAfterExecution )
				{
					dataWatchComponent._RemoveMarkedSubscriptions();
				}

				if ( dataWatchComponent.HasQueuedAddSubscriptions )
				{
					dataWatchComponent._ApplyQueuedSubscriptions();
				}

				// Remove watch if it has no subscriptions by now (e.g. because event listeners were removed.
				if ( dataWatchComponent.SubscriptionAmount == 0 )
				{
					gworld.DelDataWatchComponentIfPresent( watch );
				}
			}
		}

		private void ProcessDirtyObservables()
		{
			dataService.ExecuteDirtyObservables();
		}

		private void ResetAllDirtyComponents()
		{
			foreach ( (int entity, _) in allDirtyEntitiesFilter )
			{
				world.GetEntityData( entity );

				ref DirtyComponent dirtyComponent = ref gworld.GetDirtyComponent( entity );
				// An empty dirty component is deleted outright, while a non-empty one is cleared
				// in place and kept.
				if ( dirtyComponent.IsEmpty() )
				{
					gworld.DelDirtyComponent( entity ); // Remove empty dirty components.
				}
				else
				{
					dirtyComponent.Clear();
				}

				world.RemoveTag( entity, EcsTags.IsDirty );
			}
		}

		/// <inheritdoc />
		public override void Destroy( EcsSystems systems ) { }
	}
}
