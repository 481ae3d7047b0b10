/*
 * Updates the displayed progress of buildings being demolished, skipping any whose timer still
 * holds a ResourceRequirementsComponent. The filter leaves out FINISHED entities, so updates stop
 * once the timer has tagged the building. The same value goes to the render service and to each
 * renderer's "buildingProgress" property.
 */
using Components;
using Data;
using Framework;
using Leopotam.EcsLite;
using Service;
using UnityEngine;

namespace Systems
{
	public partial class BuildingDestructionSystem_Process : EntityManager.DefaultSystem<EZEcsWorld>
	{
		public BuildingDestructionSystem_Process( EZEcsWorld world )
			: base( world )
		{
			matPropBuildingProgressID = Shader.PropertyToID( "buildingProgress" );
		}
		
		public override void PreInit( EcsSystems systems )
		{
			buildingMatProp = new MaterialPropertyBlock();

			filterBuildingDestructionProcess = world.Filter<TransformComponent>()
													.Inc<BuildingConstructionComponent>()
													.TagsSet( 5100273697ul )
													.TagsNotSet( EntityTagBits.FINISHED )
													.End<FilterConstructionProcess>( 512 );

			filterBuildingDestructionProcess?.DEBUG_SetName( nameof( filterBuildingDestructionProcess ) );
		}

		public override void Init( EcsSystems systems )
		{
		}

		public override void Run( EcsSystems systems, float dt = 0.0f )
		{
			foreach( (int entity, FilterConstructionProcess component) in filterBuildingDestructionProcess )
			{
				ref BuildingConstructionComponent buildingConstructionComponent = ref component.GetBuildingConstructionComponent();
				
				if( world.HasResourceRequirementsComponent(buildingConstructionComponent.constructionTimerEntity) == false )
				{
					component.GetTransformComponent();
					ref TimerComponent timerComponent
						= ref world.GetTimerComponent( buildingConstructionComponent.constructionTimerEntity );

					bool destruction = world.HasTagAll( buildingConstructionComponent.constructionTimerEntity,
														4398046511105ul );

					// Without the destruction mask, timer progress 0.3 gives savedProgress 0.3 and
					// a shown value of 0.7, so the building goes from 1 down to 0. With the mask,
					// 0.3 gives 0.7 and a shown value of 0.3.
					float savedProgress
						= destruction
							? 1.0f - timerComponent.Progress
							: timerComponent.Progress;

					// The inverted value is written here and also passed to SetInstanceProgress,
					// keeping the shader and the render service in step.
					buildingMatProp.SetFloat( matPropBuildingProgressID, 1.0f - savedProgress );

					ref RenderComponent renderComponent = ref world.GetRenderComponent( entity );

					if( renderComponent._renderers != null )
					{
						for( int r = 0; r < renderComponent._renderers.Length; r++ )
						{
							renderComponent._renderers[r].SetPropertyBlock( buildingMatProp );
						}
					}

					renderService.SetInstanceBuildBuilding( renderComponent.renderInstanceID, true );
					renderService.SetInstanceProgress( renderComponent.renderInstanceID, 1.0f - savedProgress );
				}
			}
		}

		public override void Destroy( EcsSystems systems )
		{
		}
	}
}
