/*
 * Shows one technology as a toggle inside a research cell. Setup picks its icon and tooltip by
 * technology kind, gives the icon its own material, and registers the item for highlighting under
 * the technology ID. ToggleResearchedState then switches grayscale and overlay objects for the
 * three research states. ResetPooledUI undoes the highlight registration when the item goes back
 * to the pool.
 */
using Data.Technology;
using Framework.Services;
using GentlyUI.UIElements;

using Service.Asset;
using Service.UIData;
using Service.UIHighlighting;
using UnityEngine;

namespace UserInterface
{


	public class UIResearchItem : UIToggle
	{
		public enum ResearchState
		{
			None,
			InResearch,
			Researched,
		}

		[InjectService]
		private readonly IUIHighlightingService uiHighlightingService = null;

		[InjectService]
		private readonly IAssetService assetService = null;

		[InjectService]
		private readonly IUIDataService uiDataService = null;

		[SerializeField]
		private new GameObject researchIndicator;

		[SerializeField]
		private new GameObject border;

		[SerializeField]
		private new GameObject gear;

		private int technologyID;


		private const float RESEARCHED_GRAYSCALE_AMOUNT = 0.0f;
		private const float UN_RESEARCHED_GRAYSCALE_AMOUNT = 0.8f;
		/// <summary>
		/// Shader property ID shared by all items; -1 means not yet looked up, and the first Setup
		/// resolves it, so Setup must run before any grayscale change.
		/// </summary>
		private static int _EffectAmount = -1;

		private void SetIconVisuals(float grayscaleAmount)
		{
			// An icon without a material keeps its look; SetMaterialDirty makes the graphic pick
			// up the new value.
			if(IconOutput.material != null)
			{
				IconOutput.material.SetFloat(_EffectAmount, grayscaleAmount);

				IconOutput.SetMaterialDirty();
			}
		}

		public void Setup(TechnologyBase technology)
		{
			technologyID = technology.technologyID;

			if(_EffectAmount == -1)
				_EffectAmount = Shader.PropertyToID("_EffectAmount");

			if(IconOutput.material != null)
			{
				//We need to make material instances, otherwise all research items share one material and adjusting it's grayscale would effect them all
				IconOutput.material = new Material(IconOutput.material);
			}

			// New items start grayed, as if not researched.
			SetIconVisuals(UN_RESEARCHED_GRAYSCALE_AMOUNT);

			uiHighlightingService.RegisterGenericUIHighlight(technologyID, this);

			Sprite icon;
			if(technology is TechnologyBuilding technologyBuilding)
			{
				//This is for optimization, so we dont have to request the entity from asset service twice
				var buildingEntity = assetService.GetEntityDefinition(technologyBuilding.building);

				icon = uiDataService.GetIconForBuilding(technologyBuilding.building, buildingEntity);
				SetIcon(icon);
				SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_EntityTooltip), new UIDef_EntityTooltipData()
				{
					id = technologyBuilding.building,
					showCosts = true,
					skipZoneInfo = true
				}));
			}
			else if(technology is TechnologyEntity technologyEntity && technologyEntity.entity != 0)
			{
				// Reached only for a nonzero entity; with entity 0 the technology falls through to
				// its own icon and a simple tooltip.
				icon = assetService.GetSprite(technologyEntity.entity);
				SetIcon(icon);

				SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_EntityTooltip), new UIDef_EntityTooltipData()
				{
					id = technologyEntity.entity,
					showCosts = true,
					skipZoneInfo = true
				})); ;
			}
			else
			{
				// Generic case: the sprite is looked up by the technology ID, and the tooltip
				// shows the technology's name and description.
				icon = assetService.GetSprite(technology.technologyID);
				SetIcon(icon);

				SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData()
				{
					icon = icon,
					title = technology.ui.nameLocaHash,
					description = technology.ui.descriptionLocaHash
				}));
			}



		}

		public void ToggleResearchedState(ResearchState state)
		{
			//Show gear symbol etc here
			switch (state)
			{
				// None grays the icon and hides all overlays; InResearch shows full color with
				// only the gear; Researched shows full color with indicator and border. Any other
				// value looks like None.
				case ResearchState.None:
					SetIconVisuals(UN_RESEARCHED_GRAYSCALE_AMOUNT);
					researchIndicator.SetActive(false);
					border.SetActive(false);
					gear.SetActive(false);
					break;
				case ResearchState.InResearch:
					SetIconVisuals(RESEARCHED_GRAYSCALE_AMOUNT);
					researchIndicator.SetActive(false);
					border.SetActive(false);
					gear.SetActive(true);
					break;
				case ResearchState.Researched:
					SetIconVisuals(RESEARCHED_GRAYSCALE_AMOUNT);
					researchIndicator.SetActive(true);
					border.SetActive(true);
					gear.SetActive(false);
					break;
				default:
					SetIconVisuals(UN_RESEARCHED_GRAYSCALE_AMOUNT);
					researchIndicator.SetActive(false);
					border.SetActive(false);
					gear.SetActive(false);
					break;
			}
		}

		public override void ResetPooledUI()
		{
			base.ResetPooledUI(); //This is important, always call base methods if oevrride
			// Unregisters by the ID stored in Setup so the pooled item stops receiving highlights
			// for its old technology.
			uiHighlightingService.UnregisterGenericUIHighlight(technologyID);
		}

	}
}
