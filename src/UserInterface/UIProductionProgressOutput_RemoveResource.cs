/*
 * Shows a production panel for entities that remove a resource; its one UIToggableProgress widget
 * holds the label, the warning, the progress and the pause toggle. Each Setup overload stores the
 * resource being produced and then calls UpdateLabel. UpdateLabel chooses between a no-workers
 * warning and a label that depends on the resource.
 */
using Data;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
	public class UIProductionProgressOutput_RemoveResource : UIProductionProgressOutputBase
	{
		[SerializeField]
		UIToggableProgress toggableProgress;

		/// <summary>
		/// Set by every Setup overload and read by UpdateLabel, so UpdateLabel can be called again
		/// later without the recipe.
		/// </summary>
		private ResourceAmount producedResource;

		protected override RectTransform MainLineConnector => (RectTransform)toggableProgress.transform;

		public override void Initialize()
		{
			base.Initialize();

			toggableProgress.Initialize();
			// Starts the progress at 0 and sends toggle changes to the base class, which forwards
			// them to the building service for the current entity.
			toggableProgress.Setup( 0, ToggleBuildingActiveState );
		}

		public virtual void Setup( int entity, Components.ConvertResourceRecipe recipe, Components.CellProductionComponent cellProductionComponent )
		{
			base.Setup( entity, false );

			producedResource = recipe.GetOutputAmountForUI();
			UpdateLabel();

			var recipeResource = recipe.GetOutputAmountForUI();
			SetupCellProduction( recipeResource.ResourceID, cellProductionComponent.cellCount, cellProductionComponent.maxCells );

			SpawnRequiredResources( recipe.inputResources );
		}

		public virtual void Setup( int buildingEntity, Components.ConvertResourceRecipe recipe )
		{
			base.Setup( buildingEntity, false );

			producedResource = recipe.GetOutputAmountForUI();
			UpdateLabel();

			SpawnRequiredResources( recipe.inputResources );
		}

		public virtual void Setup( int buildingEntity, int queryTypeID, int iterationCountInRadius, Components.DeBuffComponent deBuffComponent,
			Components.ConsumeEntityComponent consumeEntityComponent )
		{
			base.Setup( buildingEntity, false );

			producedResource = consumeEntityComponent.outputResources[ 0 ];
			UpdateLabel();

			// The required input is a query type whose amount is the iteration count, so capacity
			// updates in the base class skip it.
			SpawnRequiredResources( new[] { new ResourceAmount( queryTypeID, iterationCountInRadius ) }, true );
		}

		private void UpdateLabelByResourceID( int resourceID )
		{
			if( ModIndexAccess.IsCorpse( resourceID ) )
			{
				toggableProgress.SetLabel( localizationService.GetLocalization( 1457707360 ) );
			}
			else
			{
				toggableProgress.SetLabel( localizationService.GetLocalization( -1375686852 ) );
			}
		}

		public void UpdateLabel()
		{
			// Applies only when the entity has a workers component and that component reports zero
			// workers. An entity without the component always gets the resource label.
			if( entity.HasWorkersComponent( out var workerComponent ) && workerComponent.currentWorkerAmount == 0 )
			{
				toggableProgress.SetLabel( localizationService.GetLocalization( -1501021812 ) );
				toggableProgress.ToggleWarning( true );
			}
			else
			{
				// Uses the resource stored by the last Setup to choose between the corpse text and
				// the general text.
				UpdateLabelByResourceID( producedResource.ResourceID );
				toggableProgress.ToggleWarning( false );
			}
		}

		public override void SetActivateProductionToggleValue( bool isActive )
		{
			toggableProgress.SetActivateProductionToggleValue( isActive );
		}

		public override void SetNormalizedProgress( float normalizedProgress )
		{
			toggableProgress.SetProgress( normalizedProgress );
		}
	}
}
