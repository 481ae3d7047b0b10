/*
 * Shows the production state of one entity: its output resource, that resource's stock against
 * zone capacity, the production rate as RPM with a spinning gear, a progress fill image, and a
 * toggle that pauses or resumes production. Initialize must run first, because it creates the
 * efficiency tooltip that OutputRPM and UpdateEfficiencyTooltip later change. One Setup overload
 * is then picked by the kind of source: a recipe with or without cell production, a
 * point-of-interest stage, an entity spawner or an entity consumer. Each overload calls the base
 * Setup, which resets the shared UI and stores the entity, and then fills in the rate, output and
 * capacity. UpdateCapacities, UpdatedStoredCapacity and SetNormalizedProgress later refresh the
 * values on screen.
 */
using Data;
using Framework.Services;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Data;
using Service.IngameUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
	public class UIProductionProgressOutput : UIProductionProgressOutputBase
	{
		[SerializeField]
		private UIToggle activateBuildingToggle;
		[SerializeField]
		[Header("Efficiency")]
		private UIValueOutput efficiencyOutput;
		[SerializeField]
		private GMSelectable efficiencyContainer;
		[SerializeField]
		[Space]
		RotatingUI gear;
		[SerializeField]
		[Space]
		GMImageComponent progressOutput;
		[SerializeField]
		UIResourceOutput outputResource;
		[SerializeField]
		private UIResourceOutput resourceCapacityInZone;

		/// <summary>
		/// Each building Setup overload fills this through the out parameter of
		/// HasBuildingWarningComponent, then hands it to OutputRPM, which shows a rate of zero when
		/// it reports missing requirements.
		/// </summary>
		Components.BuildingWarningComponent warningComponent;
		/// <summary>
		/// Created in Initialize and rebuilt by UpdateEfficiencyTooltip for a non-zero entity; both
		/// OutputRPM overloads push new rate data into whichever instance is current.
		/// </summary>
		TooltipData efficiencyTooltip;

		/// <summary>
		/// The gear speed at a debuff factor of 1. OutputRPM multiplies it by the factor, so a
		/// factor of 0.5 gives 25 and a factor of 0 stops the gear.
		/// </summary>
		const float DEFAULT_GEAR_SPEED = 50;

		/// <summary>
		/// The progress fill image's rect is the anchor that the base class exposes as the main
		/// line connector.
		/// </summary>
		protected override RectTransform MainLineConnector => ( (Graphic)progressOutput ).rectTransform;

		public int OutputResourceID => outputResource.ResourceID;

		public override void Initialize()
		{
			base.Initialize();

			// The toggle passes its new state to ToggleBuildingActiveState, which sends it to the
			// building service for the entity currently stored.
			activateBuildingToggle.SetToggleCallback( ToggleBuildingActiveState );
			var icon = UIData.UIIcons.GetIconSprite( "pausedProduction" );
			activateBuildingToggle.SetTooltipData( new TooltipData(
				(RectTransform)activateBuildingToggle.transform,
				typeof( UIDef_SimpleTooltip ),
				new UIDef_SimpleTooltipData
				{
					icon = icon,
					title = -975471555,
					description = -1159648637
				} ) );

			// Built with the entity field as it stands before any Setup. The Setup overloads that
			// call UpdateEfficiencyTooltip with a non-zero entity replace it later.
			efficiencyTooltip = new TooltipData(
				(RectTransform)efficiencyContainer.transform,
				typeof( UIDef_EfficiencyTooltip ),
				entity );
			efficiencyOutput.Setup( UIData.UIIcons.GetIconSprite( "efficiency" ), "0", efficiencyTooltip, 0 );
		}

		public virtual void Setup( int buildingEntity, Components.ConvertResourceRecipe recipe, Components.DeBuffComponent deBuffComponent,
			Components.CellProductionComponent cellProductionComponent )
		{
			base.Setup( buildingEntity, false );
			// Refreshes warningComponent for the new entity, so a warning from an entity shown
			// earlier does not change the rate computed below.
			Leopotam.EcsLite.EcsWorld.GetPackedWorld<Components.EZEcsWorld>( buildingEntity ).HasBuildingWarningComponent( buildingEntity, out warningComponent );

			var outputAmount = recipe.GetOutputAmountForUI();

			// Cell production is set up with the recipe's output resource ID, so the tooltip
			// variant and the highlight match what this recipe produces.
			SetupCellProduction( outputAmount.ResourceID, cellProductionComponent.cellCount, cellProductionComponent.maxCells );

			OutputRPM( deBuffComponent, recipe.workTime, outputAmount.Amount, warningComponent );
			outputResource.Setup( recipe, outputAmount );
			// The zone-capacity widget is shown only for recipes with a positive output amount.
			// Otherwise it is hidden, because there is nothing to store.
			if( outputAmount.Amount > 0 )
			{
				resourceCapacityInZone.Setup( outputAmount, true, 0, UIResourceOutput.TrendType.HideTrend );
				// The panel uses a different localized capacity text than the point-of-interest
				// overload does.
				UpdateCapacityTooltip( -684389088 );
			}
			else
			{
				resourceCapacityInZone.ToggleUI( false );
			}
			SpawnRequiredResources( recipe.inputResources );
		}

		public virtual void Setup( int poiEntity, Service.POI.ExpeditionMetaData poiMeta )
		{
			base.Setup( poiEntity, true );

			// Takes the first resource of the current production stage and looks up its maximum
			// capacity by stage index and resource ID. Both lookups index directly, so the stage
			// index and resource ID must exist in these tables.
			var productionBonus = poiMeta.ingamePOISet.resourceProductionStages[poiMeta.currentProductionStageIndex].resources[ 0 ];
			var maxCapacity = poiMeta.resourceProductionMaxCapLUT[poiMeta.currentProductionStageIndex][productionBonus.ResourceID];

			productionBonus = new ResourceAmount( productionBonus.ResourceID, productionBonus.Amount );
			outputResource.Setup( productionBonus, true, -1 );
			// Passing 0 disables the efficiency tooltip, because a point of interest has no
			// building entity to describe.
			UpdateEfficiencyTooltip( 0 );
			// Uses the overload without debuffs: the rate is computed with a factor of 1 and the
			// gear turns at the default speed.
			OutputRPM( poiMeta.GetCurrentResourceProductionInterval(), productionBonus.Amount );
			// A capacity of 0 or less means this stage has no storage limit to show, so the widget
			// is hidden.
			if( maxCapacity > 0 )
			{
				resourceCapacityInZone.Setup( productionBonus, true, maxCapacity, UIResourceOutput.TrendType.HideTrend );
				UpdateCapacityTooltip( -748195506 );
			}
			else
			{
				resourceCapacityInZone.ToggleUI( false );
			}
			// A point of interest can be neither paused nor inspected. ResetUI re-enables these
			// controls and tooltips on the next Setup.
			efficiencyOutput.SetInteractable( false );
			activateBuildingToggle.SetInteractable( false );
			activateBuildingToggle.SetIsOnWithoutNotify( false );
			activateBuildingToggle.GetTooltipData().DisableTooltip();
		}

		public virtual void Setup( int buildingEntity, Components.ConvertResourceRecipe recipe, Components.DeBuffComponent deBuffComponent )
		{
			base.Setup( buildingEntity, false );
			Leopotam.EcsLite.EcsWorld.GetPackedWorld<Components.EZEcsWorld>( buildingEntity ).HasBuildingWarningComponent( buildingEntity, out warningComponent );


			var outputAmount = recipe.GetOutputAmountForUI();
			// Rebuilds the efficiency tooltip for this building before OutputRPM writes its rate
			// into it.
			UpdateEfficiencyTooltip( buildingEntity );

			OutputRPM( deBuffComponent, recipe.workTime, outputAmount.Amount, warningComponent );
			outputResource.Setup( recipe, outputAmount );
			if( outputAmount.Amount > 0 )
			{
				resourceCapacityInZone.Setup( outputAmount, true, 0, UIResourceOutput.TrendType.HideTrend );
				UpdateCapacityTooltip( -684389088 );
			}
			else
			{
				resourceCapacityInZone.ToggleUI( false );
			}
			SpawnRequiredResources( recipe.inputResources );
		}

		public virtual void Setup( int buildingEntity, int spawnEntityID, Components.DeBuffComponent deBuffComponent, Components.SpawnEntityComponent spawnEntityComponent )
		{
			base.Setup( buildingEntity, false );
			Leopotam.EcsLite.EcsWorld.GetPackedWorld<Components.EZEcsWorld>( buildingEntity ).HasBuildingWarningComponent( buildingEntity, out warningComponent );

			UpdateEfficiencyTooltip( buildingEntity );

			// A spawner produces one entity per work cycle, so the amount is 1 and the time is the
			// component's default work time.
			OutputRPM( deBuffComponent, spawnEntityComponent.defaultWorkTime, 1, warningComponent );
			// Marked as Entity data, so the output shows the spawned entity type rather than an
			// inventory resource.
			outputResource.Setup( new ResourceAmount( spawnEntityID, 1 ), true, -1, UIResourceOutput.TrendType.HideTrend, 0, UIResourceOutput.ResourceDataType.Entity );
			resourceCapacityInZone.ToggleUI( false );
			// An empty array makes the cleanup return every pooled required-resource output, since
			// a spawner consumes no inputs.
			SpawnRequiredResources( Array.Empty<ResourceAmount>() );
		}

		public virtual void Setup( int buildingEntity, int queryTypeID, int iterationCountInRadius, Components.DeBuffComponent deBuffComponent,
			Components.ConsumeEntityComponent consumeEntityComponent )
		{
			// Compared before base.Setup overwrites entity, so this is true only when the panel
			// switches to a different entity than the one it last showed.
			var poiProduction = buildingEntity != entity;
			base.Setup( buildingEntity, false );
			Leopotam.EcsLite.EcsWorld.GetPackedWorld<Components.EZEcsWorld>( buildingEntity ).HasBuildingWarningComponent( buildingEntity, out warningComponent );


			if( poiProduction )
			{
				UpdateEfficiencyTooltip( buildingEntity );
				// The requirement is a query type with the iteration count as its amount. The flag
				// makes later capacity updates skip it.
				SpawnRequiredResources( new[] { new ResourceAmount( queryTypeID, iterationCountInRadius ) }, true );
			}
			else
			{
				// Reuses the first required output left by the previous setup, so at least one
				// must already exist.
				var requiredOutput = requiredResourceOutputs[ 0 ];
				// Shows the iteration count against a fixed capacity of 100. For example, 25 fills
				// the bar to 0.25 with a flat trend.
				SetCapacityAndRPMForResourceOutput( requiredOutput, iterationCountInRadius, 100, 0 );
			}

			// This local hides the serialized field of the same name, which is why the next lines
			// reach the widget through this.outputResource.
			var outputResource = consumeEntityComponent.outputResources[ 0 ];
			OutputRPM( deBuffComponent, consumeEntityComponent.defaultWorkTime, outputResource.Amount, warningComponent );
			this.outputResource.Setup( outputResource, true, -1 );
			resourceCapacityInZone.Setup( outputResource, true, -1, UIResourceOutput.TrendType.HideTrend, 0, UIResourceOutput.ResourceDataType.Default, false, false );
			UpdateCapacityTooltip( -684389088 );
		}

		private void UpdateEfficiencyTooltip( int entity )
		{
			// An entity of 0 is treated as no entity: the current tooltip is kept but disabled
			// instead of being rebuilt.
			if( entity != 0 )
			{
				efficiencyTooltip = new TooltipData(
					(RectTransform)efficiencyContainer.transform,
					typeof( UIDef_EfficiencyTooltip ),
					entity );
				efficiencyOutput.SetTooltipData( efficiencyTooltip );
				efficiencyTooltip.EnableTooltip();
			}
			else
			{
				efficiencyTooltip.DisableTooltip();
			}
		}

		public override void SetActivateProductionToggleValue( bool isActive )
		{
			Sprite icon = null;
			if( isActive )
			{
				icon = UIData.UIIcons.GetIconSprite( "gear" );
			}
			else
			{
				icon = UIData.UIIcons.GetIconSprite( "pausedProduction" );
			}

			activateBuildingToggle.SetIcon( icon );
			activateBuildingToggle.SetInitialValue( isActive );

			// When production pauses, the gear goes back to its rest rotation instead of stopping
			// at an arbitrary angle.
			if( !isActive )
			{
				gear.ResetRotation();
			}
		}

		public override void SetNormalizedProgress( float normalizedProgress )
		{
			progressOutput.fillAmount = normalizedProgress;
		}

		public override void UpdateCapacities( ObservableDictionary<int, int> inventory, ObservableDictionary<int, int> inventoryCapacities,
			ObservableDictionary<int, float> rpm )
		{
			base.UpdateCapacities( inventory, inventoryCapacities, rpm );
			// The base class updates only the required inputs, so the zone-capacity widget for the
			// output is refreshed here as well.
			UpdateCapacityAndRPMForResourceOutput( resourceCapacityInZone, inventory, inventoryCapacities, rpm );
		}

		public void UpdatedStoredCapacity( int amount )
		{
			// Keeps the widget's existing maximum capacity and a zero trend. For example, 40 with
			// a maximum of 160 fills the bar to 0.25.
			SetCapacityAndRPMForResourceOutput( resourceCapacityInZone, amount, resourceCapacityInZone.MaxCapacity, 0 );
		}

		protected override void ResetUI()
		{
			base.ResetUI();

			efficiencyOutput.SetInteractable( true );
			activateBuildingToggle.SetInteractable( true );
			// Restores what the point-of-interest Setup disabled. Because every Setup starts with
			// ResetUI, each later setup can disable these again.
			activateBuildingToggle.GetTooltipData().EnableTooltip();
			efficiencyTooltip.EnableTooltip();
		}

		public void OutputRPM( Components.DeBuffComponent debuffComponent, float productionTime, float productionAmount,
			Components.BuildingWarningComponent? buildingWarningComponent = null )
		{
			var rpm = 0f;
			// A warning component that reports missing requirements forces the rate to 0. Without
			// a component, the rate comes from time, amount and the current debuff factor.
			if( ( buildingWarningComponent == null ) || !buildingWarningComponent.Value.HasMissingRequirements() )
			{
				rpm = ingameUIService.CalculateRPMValue( productionTime, productionAmount, debuffComponent.CurrentFactor );
			}

			efficiencyOutput.SetLabel( ingameUIService.FormatRPMToString( rpm ) );
			// The warning is shown when non-workforce debuffs lower the factor below 1, or when
			// the total factor is exactly 0.
			efficiencyOutput.ToggleWarning( debuffComponent.CurrentFactorWithoutWorkforce < 1 ||
					( debuffComponent.CurrentFactor == 0 ) );
			efficiencyTooltip.UpdateData( new UIDef_EfficiencyTooltipData
			{
				entity = entity,
				rpm = rpm
			} );
			gear.SetSpeed( DEFAULT_GEAR_SPEED * debuffComponent.CurrentFactor );
		}

		public void OutputRPM( float productionTime, float productionAmount )
		{
			// No debuff applies here, so the factor is fixed at 1.
			var rpm = ingameUIService.CalculateRPMValue( productionTime, productionAmount, 1 );
			efficiencyOutput.SetLabel( ingameUIService.FormatRPMToString( rpm ) );
			efficiencyTooltip.UpdateData( new UIDef_EfficiencyTooltipData
			{
				entity = entity,
				rpm = rpm
			} );
			gear.SetSpeed( DEFAULT_GEAR_SPEED );
		}

		private void UpdateCapacityTooltip( int locaHash )
		{
			// The caller chooses only the entry text through locaHash; the title, icon and
			// alignment are the same for every caller.
			resourceCapacityInZone.SetTooltipData( new TooltipData( (RectTransform)resourceCapacityInZone.transform, typeof( UIDef_CustomTooltip ),
				new UIDef_CustomTooltipData
				{
					titleLocaHash = 1764361395,
					titleIcon = UIData.UIIcons.GetIconSprite( "slots" ),
					entries = new List<UITooltipEntryData>
					{
						new UITooltipEntryDataLocalized
						{
							text = locaHash,
							textAlignment = TextAlignmentOptions.TopLeft
						}
					}
				} ) );
		}
	}
}
