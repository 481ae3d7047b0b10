/*
 * Holds what the production panels share: injected services, the entity currently shown, a pooled
 * list of required-resource widgets, the cell production controls and the action button. Setup
 * first calls ResetUI, which derived panels extend, then may clear the pooled inputs, then stores
 * the entity with SetEntity. SpawnRequiredResources matches the pooled widgets to a recipe's
 * inputs by index, spawning or returning widgets as needed. UpdateCapacities and
 * UpdateBuffedResources later refresh those widgets from inventory data. Derived panels supply the
 * connector rect, the toggle display and the progress display.
 */
using Data;
using Framework.Services;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Building;
using Service.Data;
using Service.IngameUI;
using Service.Localization;
using Service.UI;
using Service.UIHighlighting;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
	public abstract partial class UIProductionProgressOutputBase : UIBaseEZ2
	{
		[InjectService]
		protected IAssetService assetService;
		[InjectService]
		protected IIngameUIService ingameUIService;
		[InjectService]
		protected IUIService uiService;
		[InjectService]
		protected IBuildingService buildingService;
		[InjectService]
		protected IUIHighlightingService uIHighlightingService;
		[InjectService]
		protected ILocalizationService localizationService;

		[SerializeField]
		protected UIButton actionButton;

		[SerializeField]
		[Header( "Required Resources" )]
		private RectTransform requiredResourcesContainer;

		protected abstract RectTransform MainLineConnector { get; }

		/// <summary>
		/// Pooled widgets for input resources, in the same order as the resources array last passed
		/// to SpawnRequiredResources. Index 0 matches the first input.
		/// </summary>
		protected List<UIResourceOutput> requiredResourceOutputs = new();
		string requiredResourcePrefabPath = Path.Join( "UI", "Elements", "resourceOutput_required" );

		[SerializeField]
		[Header( "Cell Production" )]
		private UIValueOutput cellOutput;
		[SerializeField]
		private UIButton startCellProductionPlacementButton;
		[SerializeField]
		private UIHighlightSpecific cellProductionHighlight;

		/// <summary>
		/// Read when clicks happen, not when listeners are added, so the cell production button and
		/// the recipe window always use the entity set most recently.
		/// </summary>
		protected int entity;

		public override void Initialize()
		{
			base.Initialize();

			startCellProductionPlacementButton.OnClick.AddListener( () => buildingService.StartCellProductionMode( entity ) );
		}

		public virtual void Setup( int entity, bool cleanupRequiredResources )
		{
			ResetUI();

			if( cleanupRequiredResources )
			{
				// Passing 0 returns every pooled required-resource widget. Callers that pass false
				// keep them for reuse by SpawnRequiredResources.
				CleanUpRequiredResources( 0 );
			}

			SetEntity( entity );
		}

		protected virtual void SetEntity( int entity )
		{
			this.entity = entity;
		}

		protected void SetupCellProduction( int resourceID, int cellCount, int maxCells )
		{
			// The tooltip text depends on whether the output resource counts as a corpse.
			if( ModIndexAccess.IsCorpse( resourceID ) )
			{
				cellOutput.SetTooltipData( new TooltipData( (RectTransform)cellOutput.transform, typeof( UIDef_SimpleTooltip ), new UIDef_SimpleTooltipData
				{
					icon = UIData.UIIcons.GetIconSprite( "cellProductionAmount" ),
					title = 526033398,
					description = -607844978
				} ) );
			}
			else
			{
				cellOutput.SetTooltipData( new TooltipData( (RectTransform)cellOutput.transform, typeof( UIDef_SimpleTooltip ), new UIDef_SimpleTooltipData
				{
					icon = UIData.UIIcons.GetIconSprite( "cellProductionAmount" ),
					title = 2044369177,
					description = -901222589
				} ) );
			}
			actionButton.SetLabel( localizationService.GetLocalization( -1356584440 ) );
			// highlight button if it's the right recipe
			var highlightResourceIDs = uIHighlightingService.GetCustomDataForSpecificHighlight( IUIHighlightingService.UIHighlightType.StartCellProduction );
			// When the highlight service returns no data, the highlight keeps its previous state
			// instead of being switched off. The data is expected to be a list of resource IDs.
			if( highlightResourceIDs != null )
			{
				if( ( (List<int>)highlightResourceIDs ).Contains( resourceID ) )
				{
					cellProductionHighlight.ToggleHighlight( true );
				}
				else
				{
					cellProductionHighlight.ToggleHighlight( false );
				}
			}

			UpdateNumberOfCells( cellCount, maxCells );
			cellOutput.ToggleUI( true );
		}

		public void UpdateNumberOfCells( int cellCount, int maxCells )
		{
			cellOutput.SetLabel( $"{ingameUIService.FormatNumberToString( cellCount )}/{ingameUIService.FormatNumberToString( maxCells )}" );
			// The warning is raised only when no cells are in use. The label reads as
			// cellCount/maxCells, for example "3/10".
			cellOutput.ToggleWarning( cellCount == 0 );
		}

		public void AllowChangeRecipe( int entity )
		{
			SetEntity( entity );

			// ResetUI calls DenyChangeRecipe, so each Setup starts with the button hidden and
			// ChangeRecipe detached before this call attaches it again.
			actionButton.OnClick.AddListener( ChangeRecipe );
			actionButton.gameObject.SetActive( true );
		}

		public void DenyChangeRecipe()
		{
			actionButton.OnClick.RemoveListener( ChangeRecipe );
			actionButton.gameObject.SetActive( false );
		}

		protected void SpawnRequiredResources( ResourceAmount[] resources, bool isQueryType = false )
		{
			// Reuses widget i when it exists and spawns one otherwise. For example, with 3 pooled
			// widgets and 1 resource, widget 0 is reused and the cleanup returns widgets 2 and 1.
			for( int i = 0, count = resources.Length; i < count; i++ )
			{
				UIResourceOutput requiredOutput;
				if( i < requiredResourceOutputs.Count )
				{
					requiredOutput = requiredResourceOutputs[ i ];
				}
				else
				{
					requiredOutput = SpawnRequiredResource();
				}

				SetupRequiredResource( requiredOutput, resources[ i ], isQueryType );
			}

			CleanUpRequiredResources( resources.Length );
		}

		private void CleanUpRequiredResources( int requiredResourcesCount )
		{
			// Walks backwards so that RemoveAt never shifts an index still to be visited. Nothing
			// happens when the count is already at or below the limit.
			for( int i = requiredResourceOutputs.Count - 1; i >= requiredResourcesCount; i-- )
			{
				UISpawner<UIResourceOutput>.ReturnUI( requiredResourceOutputs[ i ] );
				requiredResourceOutputs.RemoveAt( i );
			}
		}

		private UIResourceOutput SpawnRequiredResource()
		{
			var requiredResource = UISpawner<UIResourceOutput>.SpawnUI( requiredResourcePrefabPath, requiredResourcesContainer );
			requiredResourceOutputs.Add( requiredResource );

			return requiredResource;
		}

		public virtual void UpdateCapacities( ObservableDictionary<int, int> inventory, ObservableDictionary<int, int> inventoryCapacities,
			ObservableDictionary<int, float> rpm )
		{
			for( int i = requiredResourceOutputs.Count - 1; i >= 0; i-- )
			{
				var requiredOutput = requiredResourceOutputs[ i ];
				UpdateCapacityAndRPMForResourceOutput( requiredOutput, inventory, inventoryCapacities, rpm );
			}
		}

		protected void UpdateCapacityAndRPMForResourceOutput( UIResourceOutput resourceOutput, ObservableDictionary<int, int> inventory,
			ObservableDictionary<int, int> inventoryCapacities, ObservableDictionary<int, float> rpm )
		{
			// Query-type widgets have no inventory entry, so they keep the values set when they
			// were created.
			if( resourceOutput.DataType != UIResourceOutput.ResourceDataType.QueryType )
			{
				// Amount and rate are looked up by resource ID, but capacity is looked up by the
				// resource's category ID, so resources in one category share a capacity.
				SetCapacityAndRPMForResourceOutput( resourceOutput, inventory[ resourceOutput.ResourceID ],
					inventoryCapacities[ assetService.GetResourceByRandomID( resourceOutput.ResourceID ).categoryID ],
					rpm[ resourceOutput.ResourceID ] );
			}
		}

		public void UpdateBuffedResources( List<int> buffedResources )
		{
			for( int i = 0, count = requiredResourceOutputs.Count; i < count; i++ )
			{
				var requiredOutput = requiredResourceOutputs[ i ];
				requiredOutput.SetBuffIndicatorState( buffedResources.Contains( requiredOutput.ResourceID ) );
			}
		}

		protected void SetCapacityAndRPMForResourceOutput( UIResourceOutput output, int resourceAmount, int inventoryCapacity, float rpm )
		{
			var capacity = 0f;
			// A capacity of 0 or less would divide by zero, so the fill stays at 0. Otherwise, 30
			// out of 120 gives 0.25.
			if( inventoryCapacity > 0 )
			{
				capacity = (float)resourceAmount / inventoryCapacity;
			}

			output.SetResourceAmount( resourceAmount );
			output.SetCapacity( capacity );
			output.SetTrendByRPM( rpm );
		}

		protected virtual void ResetUI()
		{
			// Every Setup restores the default action label and hides the cell output.
			// SetupCellProduction later relabels the button and shows the cell output again.
			actionButton.SetLabel( localizationService.GetLocalization( 1513203014 ) );

			cellOutput.ToggleUI( false );
			DenyChangeRecipe();
		}

		private void ChangeRecipe()
		{
			uiService.OpenView( CanvasType.Ingame, "DynamicWindow",
				new UIView_DynamicWindowData( (RectTransform)actionButton.transform,
				typeof( UIDef_RecipeSelection ), entity ) );
		}

		protected void ToggleBuildingActiveState( bool activate )
		{
			buildingService.SetBuildingActive( entity, activate );
		}

		public abstract void SetActivateProductionToggleValue( bool isActive );
		public abstract void SetNormalizedProgress( float normalizedProgress );
	}
}
