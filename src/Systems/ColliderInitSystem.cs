/*
 * Manages Unity colliders for rendered entities. The init system covers each rendered entity that
 * lacks a ColliderComponent: it adds the component, a UnityEntity link and a MeshCollider on the
 * render GameObject, and sets the layer by entity type. Buildings in EZEcsWorld also get a flat
 * BoxCollider. The cleanup system destroys those Unity components for entities tagged
 * TAG_COLLIDER_REMOVE.
 */
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Grid;
using UnityEngine;
using Utils.ECS;

namespace Systems
{
	///@entrystart InventorySystems
	public partial class ColliderSystem_Cleanup : DefaultSystem<EcsWorld>
	{

		private EcsFilter<NoFilterData> filter;

		public ColliderSystem_Cleanup(EcsWorld world) : base(world)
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
            filter = world.Filter(TAG_COLLIDER_REMOVE).Inc<ColliderComponent>().End();
		}

		public override void Run(EcsSystems systems, float deltaTime = 0)
		{
			foreach (var kp in this.filter)
			{
				var entity = kp.entity;
				var collider = entity.GetColliderComponent();
				
				if (collider.TEMP_unityCollider != null)
				{
					// The BoxCollider sits on the same GameObject as the MeshCollider, so it is
					// looked up there and destroyed first.
					var boxCollider = collider.TEMP_unityCollider.GetComponent<BoxCollider>();
					if (boxCollider != null)
					{
						// Destroying components leaves the render GameObject itself in place.
						GameObject.Destroy(boxCollider);
					}
					GameObject.Destroy(collider.TEMP_unityCollider);
					collider.TEMP_unityCollider = null;
				}

				if (collider.TEMP_unityEntity != null)
				{
					GameObject.Destroy(collider.TEMP_unityEntity);
					collider.TEMP_unityEntity = null;
				}
			}
		}
	}

	public partial class ColliderSystem_Init : DefaultSystem<EcsWorld>
	{
		private EcsFilter<NoFilterData> filter_buildings;

		[InjectService]
		private IEntityManagerService entityManagerService;
    
        [InjectService]
		private IGridService gridService;

		/// <summary>
		/// Layer indices are resolved once per system instance; NameToLayer returns -1 for a name
		/// that is not defined in the project.
		/// </summary>
		int defaultLayer = LayerMask.NameToLayer("Default");
		int unitLayer = LayerMask.NameToLayer("Unit");
		int buildingLayer = LayerMask.NameToLayer("Building");

		public ColliderSystem_Init(EcsWorld world) : base(world)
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
			if (world is EZVegetationWorld)
			{
                // In EZVegetationWorld, entities tagged as removed or dead get no collider.
                filter_buildings = world.Filter<RenderComponent>().Inc<TransformComponent>().Exc<ColliderComponent>().TagsNotSet(TAG_VEGETATION_REMOVED | TAG_REMOVE | TAG_DEATH).End();
            }
			else
			{
                filter_buildings = world.Filter<RenderComponent>().Inc<TransformComponent>().Exc<ColliderComponent>().End();
            }
        }

		public override void Run(EcsSystems systems, float deltaTime = 0)
		{
			foreach (var b in filter_buildings)
			{
				var entity = b.entity;
				var render = entity.GetRenderComponent();
                // Adding the component takes the entity out of the filter, which excludes
                // ColliderComponent, so each entity is set up once.
                ref var collider = ref entity.AddColliderComponent();
				collider.TEMP_unityEntity = render._gameObject.AddComponent<UnityEntity>();
				// Links the GameObject back to the entity id.
				collider.TEMP_unityEntity.entity = entity;
				var tempMeshCollider = render._gameObject.AddComponent<MeshCollider>();

				if (EcsEntityType.IsBuilding(world, entity))
				{
					tempMeshCollider.gameObject.layer = buildingLayer;
				}
				else if (EcsEntityType.IsUnit(world, entity))
				{
					tempMeshCollider.gameObject.layer = unitLayer;
				}
				else
				{
					tempMeshCollider.gameObject.layer = defaultLayer;
				}

				// Only the first mesh of the render component is used for the collider.
				var mesh = render.mesh[0];
				tempMeshCollider.sharedMesh = mesh;
				collider.TEMP_unityCollider = tempMeshCollider;

				if (EcsEntityType.IsBuilding(world, entity) && gworld is EZEcsWorld)
				{
					var boxCollider = collider.TEMP_unityCollider.gameObject.AddComponent<BoxCollider>();
					// The box copies the mesh footprint at a height of 0.1 on y = 0: bounds of
					// size (10, 6, 8) centered at (0, 3, 0) give a box of (10, 0.1, 8) at (0, 0,
					// 0).
					boxCollider.size = new Vector3(mesh.bounds.size.x, 0.1f, mesh.bounds.size.z);
					boxCollider.center = new Vector3(mesh.bounds.center.x, 0f, mesh.bounds.center.z);
				}
            }
		}
	}

	public class ColliderSystem_Process : DefaultSystem<EcsWorld>
	{
		private EcsFilter<NoFilterData> filter;

		public ColliderSystem_Process(EcsWorld world) : base(world)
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
            filter = world.Filter<TransformChangedComponent>().Inc<ColliderComponent>().Inc<TransformComponent>().End();
        }

		public override void Run(EcsSystems systems, float deltaTime = 0.0f)
		{
			foreach (var kp in this.filter)
			{
				var entity = kp.entity;
				var changed = entity.GetTransformChangedComponent().changed;
			}
		}
	}
}
