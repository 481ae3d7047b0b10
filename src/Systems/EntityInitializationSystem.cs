/*
 * Re-applies entity definitions to entities tagged SimplifiedInitialization. Each component listed
 * in the definition is added from the definition if the entity lacks it. An existing component
 * that implements IAfterLoad receives the definition's component through AfterLoad and is written
 * back.
 */
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Newtonsoft.Json;
using Service.Asset;
using Service.Audio;
using Service.Backtrace;
using Service.Building;
using Service.EntityManager;
using Service.Grid;
using Service.Render;
using Service.Technology;
using UnityEngine;
using Utils.ECS;
using Utils;

namespace Systems
{
	public class EntityInitializationSystem : DefaultSystem<EcsWorld>
	{
		[InjectService] private IAssetService assetService;

		private EcsFilter<NoFilterData> filter_reinitEntities;

		public EntityInitializationSystem( EcsWorld world ) : base( world ) { }

		public override void PreInit( EcsSystems systems )
		{
			filter_reinitEntities = world.Filter<EntityDefinitionComponent>()
			                             .TagsSet( EcsTags.SimplifiedInitialization )
			                             .End();
		}

		public override void Init( EcsSystems systems ) { }

		public override void Run( EcsSystems systems, float deltaTime = 0 )
		{
			ProcessEntitiesToBeReinitialized();
		}

		private void ProcessEntitiesToBeReinitialized()
		{
			foreach ( (int entity, _) in filter_reinitEntities )
			{
				ref EntityDefinitionComponent edc = ref gworld.GetEntityDefinitionComponent( entity );
				EntityDefinition              ed  = assetService.GetEntityDefinition( edc.entityDefinitionID );
				
				for ( int i = 0, len = ed.Components.Length; i < len; i++ )
				{
					object comp = ed.Components[i];
					IEcsPool pool = world.GetPoolByType( comp.GetType() );
					// Component types with no pool in this world are skipped rather than created.
					if (pool == null)
					{
						continue;
					}
					if (!pool.Has(entity))
					{
						pool.AddRaw (entity, comp);
					}
					else if (comp is IAfterLoad afterLoad)
					{
						// Has and AddRaw take the plain entity, but GetRaw and SetRaw here take
						// the packed id.
						int packedEntity = EcsWorld.GetPackedRawEntityId(entity);
						// GetRaw returns the stored component as an object; AfterLoad changes that
						// object and SetRaw stores it back, without which changes to a struct
						// component would be lost.
						var rawPool = (IAfterLoad)pool.GetRaw (packedEntity);
						rawPool.AfterLoad (comp);
                        pool.SetRaw(packedEntity, rawPool);
					}
				}
			}
		}

		public override void Destroy( EcsSystems systems ) { }
	}
}
