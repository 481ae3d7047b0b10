/*
 * Keeps one MeshParticleEffect GameObject per EffectData entry of each entity's EffectComponent,
 * all sharing a single material built in PreInit and released in Destroy. Each run refreshes that
 * material's texture array and creates effect objects for entities matching filter_create and for
 * buildings that newly entered the constructed, not destroyed set. It then repositions effects
 * when TransformChangedComponent is present, and finally destroys them for buildings that left
 * that set and for invalidated entities. In an EZEcsWorld buildings are handled only through the
 * in/out queue; in any other world filter_create has no building exclusion and no queue exists.
 */
using System;
using Assets;
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Asset;
using Service.UI;
using UnityEngine;
using UnityEngine.UIElements;
using Utils;
using Service.EntityManager;

namespace Systems
{
	public class EffectSystem : DefaultSystem<EcsWorld>
	{
		[InjectService] private IEntityManagerService entityManager;
		[InjectService] private IAssetService assetService;

		EcsFilter<NoFilterData> filter_create;
		EcsFilter<NoFilterData> filter_createBuilding;
		FilterInOutData filter_createBuildingQueue;
		EcsFilter<NoFilterData> filter_changed;
		EcsFilter<NoFilterData> filter_destroy;

		/// <summary>
		/// Shared by every effect object created here; destroyed in Destroy after the effect
		/// objects themselves.
		/// </summary>
		private Material effectMaterial;

		public EffectSystem( EcsWorld world ) : base( world )
		{

		}

		public override void Destroy( EcsSystems systems )
		{
			EcsFilter<NoFilterData> filter = world.Filter<EffectComponent>().End();

			foreach ( (int entity, _ ) in filter )
			{
				ref EffectComponent comp = ref gworld.GetEffectComponent( entity );
				DestroyEffectGOs(ref comp);
			}
			
			UnityEngine.Object.Destroy( effectMaterial );
		}

		public override void Init( EcsSystems systems )
		{

		}

		public override void PreInit( EcsSystems systems )
		{
			effectMaterial = new Material( Shader.Find("Custom/MeshParticle"));
			
			if ( world is EZEcsWorld )
			{
				filter_create = world.Filter<EffectComponent>()
				                     .Inc<TransformComponent>()
				                     .Exc<BuildingCategoryComponent>()
				                     .TagsSomeSet( EcsTags.GraphicsSetPrefab | EcsTags.Initialized )
				                     .End();
				
				filter_createBuilding = world.Filter<EffectComponent>()
				                             .Inc<TransformComponent>()
				                             .Inc<BuildingCategoryComponent>()
				                             .TagsSomeSet( EcsTags.Constructed | EcsTags.PlaceholderTagForSavegames )
				                             .TagsNotSet( EcsTags.Destroyed | EcsTags.Invalidated )
				                             .End();
				
				// Turns on tracking of entities entering and leaving filter_createBuilding; Run
				// reads and clears the added and removed queues.
				filter_createBuildingQueue = filter_createBuilding.EnableInOut();
			}
			else
			{
				filter_create = world.Filter<EffectComponent>()
				                     .Inc<TransformComponent>()
				                     .TagsSomeSet( EcsTags.GraphicsSetPrefab | EcsTags.Initialized )
				                     .End();

			}

			filter_changed = world.Filter<EffectComponent>()
			                      .Inc<TransformComponent>()
			                      .Inc<TransformChangedComponent>()
			                      .TagsNotSet( EcsTags.Destroyed | EcsTags.Invalidated | EcsTags.StartupAnimated )
			                      .End();

			filter_destroy = world.Filter<EffectComponent>()
			                      .TagsSet( EcsTags.Invalidated )
			                      .End();
		}

		private MeshParticleEffect CreateGO(ref EffectComponent.EffectData effectData, ref Matrix4x4 localToWorld)
		{
			GameObject newGO = new GameObject("Effect");
			MeshParticleEffect effect = newGO.AddComponent<MeshParticleEffect>();
			effect.Setup(effectMaterial);
			
			SetData(effect, ref effectData, ref localToWorld);
			
			return effect;
		}


		public override void Run( EcsSystems systems, float dt = 0 )
		{
			// Set every run, so the texture array the asset service returns now is bound before
			// any effect is set up.
			effectMaterial.SetTexture("_EffectTextureArray", assetService.EffectTextures());
			
			foreach ( (int entity, _) in filter_create )
			{
				ref EffectComponent comp = ref gworld.GetEffectComponent( entity );
				ref TransformComponent transformComponent = ref gworld.GetTransformComponent( entity );
				
				// TRS takes a unit quaternion, hence the normalisation. Example: position
				// (10,0,5), identity rotation and uniform scale 2 map an effect's local position
				// (1,0,0) to (12,0,5) in UpdateTransform.
				Matrix4x4 localToWorld = Matrix4x4.TRS(transformComponent._position, transformComponent._rotation.normalized, Vector3.one * transformComponent._uniformScale);
				// Destroys earlier effect objects before replacing the array, so none are left unreferenced.
				DestroyEffectGOs(ref comp);
				// effectGOs[i] belongs to effects[i]; the update loop below relies on both arrays
				// having the same length.
				comp.effectGOs = new MeshParticleEffect[comp.effects.Length];
				for (int i = 0; i < comp.effects.Length; i++)
				{
					comp.effectGOs[i] = CreateGO(ref comp.effects[i], ref localToWorld);
				}
			}
			
			if (world is EZEcsWorld)
			{
				if (filter_createBuildingQueue.HasEntitiesInNewQueue())
				{
					foreach (int entity in filter_createBuildingQueue.added)
					{
						ref EffectComponent comp = ref gworld.GetEffectComponent( entity );
						ref TransformComponent transformComponent = ref gworld.GetTransformComponent( entity );

						Matrix4x4 localToWorld = Matrix4x4.TRS(transformComponent._position, transformComponent._rotation.normalized, Vector3.one * transformComponent._uniformScale);

						DestroyEffectGOs(ref comp);

						comp.effectGOs = new MeshParticleEffect[comp.effects.Length];
						for (int i = 0; i < comp.effects.Length; i++)
						{
							comp.effectGOs[i] = CreateGO(ref comp.effects[i], ref localToWorld);
						}
					}

					// Clearing the queue means a building is set up once per entry into the
					// filter, not once per run.
					filter_createBuildingQueue.ClearAddedQueue();
				}
			}
			
			
			foreach ( (int entity, _) in filter_changed )
			{
				ref EffectComponent comp = ref gworld.GetEffectComponent( entity );
				// Entities whose effects were never created or were already destroyed have null
				// effectGOs and are skipped.
				if (comp.effectGOs != null)
				{
					ref TransformComponent transformComponent = ref gworld.GetTransformComponent( entity );

					Matrix4x4 localToWorld = Matrix4x4.TRS(transformComponent._position, transformComponent._rotation.normalized, Vector3.one * transformComponent._uniformScale);
					for (int i = 0; i < comp.effects.Length; i++)
					{
						SetData(comp.effectGOs[i], ref comp.effects[i], ref localToWorld);
					}
				}
			}

			if (world is EZEcsWorld)
			{
				if (filter_createBuildingQueue.HasEntitiesInRemovedQueue())
				{
					foreach (var entity in filter_createBuildingQueue.removed)
					{
						// A removed building may already be deleted by the time the queue is read,
						// so its components are not touched.
						if (!world.IsEntityValid(entity)) continue;

						ref EffectComponent comp = ref gworld.GetEffectComponent( entity );
						DestroyEffectGOs(ref comp);
					}

					filter_createBuildingQueue.ClearRemovedQueue();
				}
			}
			// Runs after all creation in this run, so an invalidated entity keeps no effect
			// objects built for it earlier in the same run.
			foreach ( (int entity, _) in filter_destroy )
			{
				ref EffectComponent comp = ref gworld.GetEffectComponent( entity );
				DestroyEffectGOs(ref comp);
			}
		}

		private void SetData(MeshParticleEffect go, ref EffectComponent.EffectData effectData, ref Matrix4x4 localToWorld)
		{
			EffectAsset.EffectData data = assetService.GetEffectData(effectData.effectDataID);
			go.SetData(data.shaderData, data.textures);
			UpdateTransform(go, ref effectData, ref localToWorld);
		}

		private void UpdateTransform(MeshParticleEffect go, ref EffectComponent.EffectData effectData, ref Matrix4x4 localToWorld)
		{
			Transform goTransform = go.transform;
			// The entity matrix moves the local offset into world space, and the entity rotation
			// is applied before the local rotation.
			goTransform.position = localToWorld.MultiplyPoint3x4(effectData.localPosition);
			goTransform.rotation = localToWorld.rotation * effectData.localRotation;
			// Effect objects have no parent, so localScale is their world scale. The entity's
			// uniform scale affects only the position offset, not the object size.
			goTransform.localScale = effectData.scale;
		}
		

		private void DestroyEffectGOs(ref EffectComponent effectComp)
		{
			if (effectComp.effectGOs != null)
			{
				for (int i = 0; i < effectComp.effectGOs.Length; i++)
				{
					// Object.Destroy takes effect at the end of the frame; setting the array to
					// null below makes a second call a no-op.
					UnityEngine.Object.Destroy(effectComp.effectGOs[i].gameObject);
				}

				effectComp.effectGOs = null;
			}
		}
    }
}
