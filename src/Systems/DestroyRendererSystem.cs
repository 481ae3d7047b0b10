/*
 * Frees rendering resources of entities with a RenderComponent. Each run, every such entity tagged
 * Invalidated has its mesh instance removed from the render service and its GameObject, if any,
 * destroyed. On system shutdown the same is done for every RenderComponent regardless of tags.
 */
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Render;
using UnityEngine;

namespace Systems
{
	public class DestroyRendererSystem : DefaultSystem<EcsWorld>
	{
		#region >> Inject
		[InjectService] private IRenderService renderService;
		#endregion


		EcsFilter<NoFilterData> filter_destroyRenderer;
		
		public DestroyRendererSystem( EcsWorld world ) : base( world ) { }
		
		public override void Destroy( EcsSystems systems )
		{
			// Unlike filter_destroyRenderer, this filter has no tag condition, so every remaining
			// renderer is released.
			EcsFilter<NoFilterData> filter_renderer = world.Filter<RenderComponent>().End();
			foreach ((int entity, _) in filter_renderer)
			{
				ref RenderComponent renderComponent = ref gworld.GetRenderComponent(entity);
				renderService.RemoveMeshInstance(renderComponent.renderInstanceID);
				if(renderComponent._gameObject != null)
				{
					GameObject.Destroy(renderComponent._gameObject);
				}
			}			
		}

		public override void Init( EcsSystems systems ) { }

		public override void PreInit( EcsSystems systems )
		{
			filter_destroyRenderer = world.Filter<RenderComponent>().TagsSet( EcsTags.Invalidated ).End();
		}



		public override void Run( EcsSystems systems, float dt = 0 )
		{
			foreach ((int entity, _) in filter_destroyRenderer)
			{
				ref RenderComponent renderComponent = ref gworld.GetRenderComponent(entity);
				renderService.RemoveMeshInstance(renderComponent.renderInstanceID);
				if(renderComponent._gameObject != null)
				{
					GameObject.Destroy(renderComponent._gameObject);
				}
			}			
		}
	}
}
