/*
 * Keeps one CustomLight GameObject per LightData entry of each entity's LightsComponent. In an
 * EZEcsWorld, non-building entities get lights through filter_create, while buildings get them on
 * entering the constructed, not destroyed or invalidated set and lose them on leaving it. In other
 * worlds, units get lights when they carry ChangedComponent or need initializing, and other
 * entities through filter_create. Each run creates first, then repositions lights of entities with
 * TransformChangedComponent, then destroys lights of removed buildings and invalidated entities,
 * so an entity invalidated this run ends without lights. Destroy releases every light still held.
 */
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
	public class LightsSystem : DefaultSystem<EcsWorld>
	{
		EcsFilter<NoFilterData> filter_create;
		EcsFilter<NoFilterData> filter_units_produced;
		EcsFilter<NoFilterData> filter_units_init;
		EcsFilter<NoFilterData> filter_createBuilding;
		/// <summary>
		/// Queues of buildings entering and leaving filter_createBuilding; read and cleared in Run.
		/// </summary>
		FilterInOutData filter_createBuildingQueue;
		EcsFilter<NoFilterData> filter_changed;
		EcsFilter<NoFilterData> filter_destroy;

		public LightsSystem( EcsWorld world ) : base( world ) { }

		public override void Destroy( EcsSystems systems )
		{
			UnityEngine.Debug.Log(systems.GetType());
			UnityEngine.Debug.Log(systems);

			// No tag condition, so every LightsComponent still in the world has its lights
			// destroyed at shutdown.
			EcsFilter<NoFilterData> filter = world.Filter<LightsComponent>().End();

			foreach ( (int entity, _ ) in filter )
			{
				ref LightsComponent comp = ref gworld.GetLightsComponent( entity );
				DestroyLightGOs(ref comp);
			}
		}

		public override void Init( EcsSystems systems ) { }

		public override void PreInit( EcsSystems systems )
		{
			if ( world is EZEcsWorld )
			{
				filter_create = world.Filter<LightsComponent>()
				                     .Inc<TransformComponent>()
				                     .Exc<BuildingCategoryComponent>()
				                     .TagsSomeSet( EcsTags.GraphicsSetPrefab | EcsTags.Initialized )
				                     .End();
				
				filter_createBuilding = world.Filter<LightsComponent>()
				                             .Inc<TransformComponent>()
				                             .Inc<BuildingCategoryComponent>()
				                             .TagsSomeSet( EcsTags.Constructed | EcsTags.PlaceholderTagForSavegames )
				                             .TagsNotSet( EcsTags.Destroyed | EcsTags.Invalidated )
				                             .End();
				
				filter_createBuildingQueue = filter_createBuilding.EnableInOut();
			}
			else
			{
				filter_units_produced = world.Filter<LightsComponent>()
				                     .Inc<TransformComponent>()
				                     .Inc<UnitComponent>()
				                     .Inc<ChangedComponent>()
				                     .End();
				
				filter_units_init = world.Filter<LightsComponent>()
				                     .Inc<TransformComponent>()
				                     .Inc<UnitComponent>()
				                     .TagsSet(EcsTags.NeedsInitializing)
				                     .TagsSomeSet( EcsTags.GraphicsSetPrefab | EcsTags.Initialized )
				                     .End();

				filter_create = world.Filter<LightsComponent>()
				                     .Inc<TransformComponent>()
				                     .Exc<UnitComponent>()
				                     .TagsSomeSet( EcsTags.GraphicsSetPrefab | EcsTags.Initialized )
				                     .End();

			}

			filter_changed = world.Filter<LightsComponent>()
			                      .Inc<TransformComponent>()
			                      .Inc<TransformChangedComponent>()
			                      .TagsNotSet( EcsTags.Destroyed | EcsTags.Invalidated | EcsTags.StartupAnimated )
								  .DEBUG_SetName("LightSystem.FilterChanged")
			                      .End();

			filter_destroy = world.Filter<LightsComponent>()
			                      .TagsSet( EcsTags.Invalidated )
			                      .End();
		}


		private void SetData(CustomLight lightGO, ref LightsComponent.LightData lightData, ref Matrix4x4 localToWorld)
		{
			// The three-argument Color constructor sets alpha to 1.
			lightGO.color        = new UnityEngine.Color(lightData.color.x, lightData.color.y, lightData.color.z);
			lightGO.innerSpotAngle  = lightData.innerSpotAngle;
			lightGO.outerSpotAngle  = lightData.outerSpotAngle;
			lightGO.lightType       = lightData.lightType;
			lightGO.lumen           = lightData.lumen;
			lightGO.range           = lightData.range;
			Transform goTransform     = lightGO.transform;
			// Example: entity at the origin, rotated 90 degrees about Y, uniform scale 2; a
			// localPosition of (1,0,0) is scaled to (2,0,0) and rotated to (0,0,-2).
			goTransform.position   = localToWorld.MultiplyPoint3x4(lightData.localPosition);
			// localRotation is stored as Euler angles in degrees, and the entity rotation is
			// applied first. No scale is set, so the entity's scale changes only the position.
			goTransform.rotation   = localToWorld.rotation * Quaternion.Euler(lightData.localRotation);
		}

		public override void Run( EcsSystems systems, float deltaTime = 0 )
		{
			// Rebuilds an entity's lights on every run in which it matches the filter, rather than
			// adding to them.
			foreach ( (int entity, _) in filter_create )
			{
				CreateLightForEntity(entity);
			}
			
			if (world is EZEcsWorld)
			{
				if (filter_createBuildingQueue.HasEntitiesInNewQueue())
				{
					foreach (int entity in filter_createBuildingQueue.added)
					{
						ref LightsComponent comp = ref gworld.GetLightsComponent( entity );
						ref TransformComponent transformComponent = ref gworld.GetTransformComponent( entity );

						Matrix4x4 localToWorld = Matrix4x4.TRS(transformComponent._position, transformComponent._rotation.normalized, Vector3.one * transformComponent._uniformScale);

						// Same steps as CreateLightForEntity, applied once per building entry into
						// the filter.
						DestroyLightGOs(ref comp);

						comp.lightGOs = new CustomLight[comp.lights.Length];
						for (int i = 0; i < comp.lights.Length; i++)
						{
							CustomLight light           = new GameObject("Light").AddComponent<CustomLight>();
							comp.lightGOs[i] = light;

							SetData(light, ref comp.lights[i], ref localToWorld);
						}
					}

					filter_createBuildingQueue.ClearAddedQueue();
				}
			}
			else
			{
				// Outside an EZEcsWorld, units get lights when ChangedComponent is present or when
				// tagged NeedsInitializing. An entity matching both filters is built twice, with
				// the second pass replacing the first.
				foreach ( (int entity, _) in filter_units_produced )
				{
					CreateLightForEntity(entity);
				}
				
				foreach( (int entity, _) in filter_units_init )
				{
					CreateLightForEntity(entity);
				}
			}

			foreach ( (int entity, _) in filter_changed )
			{
				UpdateLightsForEntity(entity);
			}
			
			if (world is EZEcsWorld)
			{
				if (filter_createBuildingQueue.HasEntitiesInRemovedQueue())
				{
					foreach (var entity in filter_createBuildingQueue.removed)
					{
						// A removed building may already be deleted, so invalid ids are skipped
						// before touching components.
						if (!world.IsEntityValid(entity)) continue;
						
						ref LightsComponent comp = ref gworld.GetLightsComponent( entity );
						DestroyLightGOs(ref comp);
					}

					filter_createBuildingQueue.ClearRemovedQueue();
				}
			}
			
			foreach ( (int entity, _) in filter_destroy )
			{
				ref LightsComponent comp = ref gworld.GetLightsComponent( entity );
				DestroyLightGOs(ref comp);
			}
		}

		private void UpdateLightsForEntity(int entity)
		{
			ref LightsComponent comp = ref gworld.GetLightsComponent( entity );
			// Null means lights were never created or were already destroyed, so there is nothing
			// to move.
			if (comp.lightGOs != null)
			{
				ref TransformComponent transformComponent = ref gworld.GetTransformComponent( entity );

				Matrix4x4 localToWorld = Matrix4x4.TRS(transformComponent._position, transformComponent._rotation.normalized, Vector3.one * transformComponent._uniformScale);
				// Loops over lights.Length and indexes lightGOs with the same i, relying on both
				// arrays having been built together.
				for (int i = 0; i < comp.lights.Length; i++)
				{
					SetData(comp.lightGOs[i], ref comp.lights[i], ref localToWorld);
				}
			}
		}

		private void CreateLightForEntity(int entity)
		{
			ref LightsComponent comp = ref gworld.GetLightsComponent( entity );
			ref TransformComponent transformComponent = ref gworld.GetTransformComponent( entity );

			Matrix4x4 localToWorld = Matrix4x4.TRS(transformComponent._position, transformComponent._rotation.normalized, Vector3.one * transformComponent._uniformScale);
			// Destroys earlier lights before replacing the array, so none are left unreferenced.
			DestroyLightGOs(ref comp);
			comp.lightGOs = new CustomLight[comp.lights.Length];
			for (int i = 0; i < comp.lights.Length; i++)
			{
				CustomLight light           = new GameObject("Light").AddComponent<CustomLight>();
				comp.lightGOs[i] = light;

				SetData(light, ref comp.lights[i], ref localToWorld);
			}
		}

		private void DestroyLightGOs(ref LightsComponent lightsComp)
		{
			if (lightsComp.lightGOs != null)
			{
				for (int i = 0; i < lightsComp.lightGOs.Length; i++)
				{
					// Object.Destroy is deferred to the end of the frame; nulling the array below
					// makes a repeat call a no-op.
					UnityEngine.Object.Destroy(lightsComp.lightGOs[i].gameObject);
				}

				lightsComp.lightGOs = null;
			}
		}
    }
}
