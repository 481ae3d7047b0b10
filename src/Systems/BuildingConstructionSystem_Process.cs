/*
 * Drives buildings under construction that have no ResourceRequirementsComponent. Each frame it
 * pauses or resumes the linked construction timer. It also turns the timer's progress into a build
 * progress value, which goes to the render service and to every renderer's "buildingProgress"
 * property.
 */
using UnityEngine;
using Components;
using Framework;
using Leopotam.EcsLite;
using Service;

namespace Systems
{
	public partial class BuildingConstructionSystem_Process : EntityManager.DefaultSystem<EZEcsWorld>
	{
		public BuildingConstructionSystem_Process( EZEcsWorld world )
			: base( world )
		{
			matPropBuildingProgressID = Shader.PropertyToID( "buildingProgress" );
		}

		public override void PreInit( EcsSystems systems )
		{
			buildingMatProp = new MaterialPropertyBlock();

			filterBuildingConstructionProcess = world.Filter<TransformComponent>()
													 .Inc<BuildingConstructionComponent>()
													 .Inc<RenderComponent>()
													 .TagsSet( 2415919105ul )
													 .TagsNotSet( 536870913ul )
													 .Exc<ResourceRequirementsComponent>()
													 .End<FilterConstructionProcess>( 512 );

			filterBuildingConstructionProcess?.DEBUG_SetName( nameof( filterBuildingConstructionProcess ) );
		}

		public override void Init( EcsSystems systems )
		{
		}

		public override void Run( EcsSystems systems, float dt = 0.0f )
		{
			foreach( (int entity, FilterConstructionProcess component) in filterBuildingConstructionProcess )
			{
				ref BuildingConstructionComponent buildingConstructionComponent = ref component.GetBuildingConstructionComponent();

				int constructionTimer = buildingConstructionComponent.constructionTimerEntity;

				bool destruction = world.HasTagAll( buildingConstructionComponent.constructionTimerEntity,
													4398046511105ul );
				ref TimerComponent timerComponent = ref world.GetTimerComponent( constructionTimer );

				// The pause tag is removed when the timer carries this mask, which
				// BuildingConstructionSystem_Start adds in occupation mode or for zero work time.
				// It is also removed when a destruction timer has reached 1. Every other timer is
				// paused again each frame.
				if( world.HasTagAll( constructionTimer, 4503599627370497ul ) ||
					destruction == true && timerComponent.Progress == 1f )
				{
					//Pause a construction.											
					world.RemoveTag( constructionTimer, EntityTagBits.TIMER_PAUSED );
				}
				else
				{
					world.AddTag( constructionTimer, EntityTagBits.TIMER_PAUSED );
				}

				// A building carrying the mask below shows the fixed
				// BLUEPRINT_PROGRESS_PERCENTAGE. Destruction reverses the timer, so progress 0.25
				// shows 0.75. A normal build runs from BLUEPRINT_PROGRESS_PERCENTAGE at progress 0
				// up to 1 at progress 1.
				float savedProgress = 0.0f;
				if( world.HasTagAll( entity, 2251799813685249ul ) == true )
				{
					savedProgress = BLUEPRINT_PROGRESS_PERCENTAGE;
				}
				else if( destruction == true )
				{
					savedProgress = 1.0f - timerComponent.Progress;
				}
				else
				{
					savedProgress = Mathf.Lerp( BLUEPRINT_PROGRESS_PERCENTAGE, 1.0f, timerComponent.Progress );
				}

				ref RenderComponent renderComponent = ref world.GetRenderComponent( entity );
				renderService.SetInstanceBuildBuilding( renderComponent.renderInstanceID, true );
				renderService.SetInstanceProgress( renderComponent.renderInstanceID, savedProgress );
				// The same value goes into the shared property block, which is then applied to
				// each renderer in turn.
				buildingMatProp.SetFloat( matPropBuildingProgressID, savedProgress );

				if( renderComponent._renderers != null )
				{
					for( int r = 0; r < renderComponent._renderers.Length; r++ )
					{
						renderComponent._renderers[r].SetPropertyBlock( buildingMatProp );
					}
				}
			}
		}

		public override void Destroy( EcsSystems systems )
		{
		}
	}
}
