/*
 * Shows a grid of resource information for the current zone. The grid holds the resource slots
 * sub-definition, indicators for a zone with no trees, water or scrap, and one button per soil
 * type labelled with how many soil areas of that type exist. OnZoneChanged fills this only once
 * fog of war is removed; otherwise it returns the soil buttons and hides the grid. Clicking a soil
 * button moves the gameplay camera to the next area of that type, cycling through them.
 */
using System.Collections.Generic;
using System.IO;
using Framework;
using Framework.Services;
using GentlyUI.Core;
using GentlyUI.UIElements;
using Service;
using Service.Asset;
using Service.GameplayCamera;
using Service.UIData;
using Service.Zone;
using UnityEngine;
using UnityEngine.Events;
using GentlyUI.ModularUI;

namespace UserInterface
{
	public class UIDef_ZoneInfo : UIDefinitionZone
	{
		[InjectService]
		IUIDataService uiDataService;

		[InjectService]
		IAssetService assetService;

		[InjectService]
		IGameplayCameraService gameplayCameraService;

		RectTransform resourceSlotsContainer;
		UIValueOutput noTrees;
		UIValueOutput noLakes;
		UIValueOutput noScrap;
		/// <summary>
		/// Joins with the platform's directory separator into UI/Elements/button_valueOutput, the
		/// path the soil buttons are spawned from.
		/// </summary>
		string buttonValueOutputPath = Path.Join("UI", "Elements", UIELEMENTS.ButtonValueOutput);

		IZoneService.ZoneMetaData zoneData;

		int currentSoilTypeIndex;
		/// <summary>
		/// -1 matches no soil type, so the first click on any soil button starts a fresh cycle.
		/// </summary>
		int currentSoilType = -1;
		List<UIButton> soilTypes = new List<UIButton>();

		public UIDef_ZoneInfo(UIDefinitionContainer container, object data = null) : base(container, data)
		{
		}

		public override void CreateUI(object data = null)
		{
			FlexibleGridLayout gridLayout = AddContent_GridFixedColumns(6, 50, 50, Vector2.zero, null);
			EndContent();

			gridLayout.childAlignment = TextAnchor.MiddleCenter;
			resourceSlotsContainer = gridLayout.transform as RectTransform;

			SpawnSubDefinition<UIDef_ResourceSlots>(resourceSlotsContainer);

			base.CreateUI(data);
		}

		private void SpawnSoilTypes()
		{
			ResetSoilTypes();

			// Values are area counts, not percentages. Areas of types [2, 2, 5] give {2: 2, 5: 1},
			// and the buttons show 2 and 1. Entries start at 1, so the Value > 0 check always
			// passes.
			Dictionary<int, int> percentages = new Dictionary<int, int>();
			int areaCount = zoneData.soilAreas.Length;
			for (int i = 0; i < areaCount; i++)
			{
				int type = (int)zoneData.soilAreas[i].type;
				if (!percentages.ContainsKey(type)) percentages.Add(type, 1);
				else percentages[type]++;
			}

			foreach (var soilTypePercentage in percentages)
			{
				if (soilTypePercentage.Value > 0)
				{
					EnumUIData uiData = uiDataService.GetUIDataForEnum<EZ2EnumPool.SoilType>(soilTypePercentage.Key);
					Sprite icon = assetService.GetSprite(uiData.iconHash);
					Color color = uiDataService.GetColorForSoilType(soilTypePercentage.Key);
					UIButton uiButton = UISpawner<UIButton>.SpawnUI(buttonValueOutputPath, resourceSlotsContainer);
					SetupUIButton(
						uiButton, icon, color, ingameUIService.FormatNumberToString(soilTypePercentage.Value),
						uiData.nameLocaHash, uiData.descriptionLocaHash,
						() => SelectNextSoilType(soilTypePercentage.Key)
					);
					soilTypes.Add(uiButton);
				}
			}
		}

		private void SetupUIButton(UIButton uiButton, Sprite icon, Color color, string label, int tooltipTitleLocaHash, int tooltipDescriptionLocaHash, UnityAction clickCallback = null)
		{
			uiButton.SetIcon(icon);
			uiButton.IconVisualElement.SetDefaultColor(color);
			uiButton.SetLabel(label);
			uiButton.SetTooltipData(new TooltipData(
				uiButton.transform as RectTransform,
				typeof(UIDef_CustomTooltip),
				new UIDef_CustomTooltipData
				{
					titleIcon = icon,
					titleLocaHash = tooltipTitleLocaHash,
					entries = new List<UITooltipEntryData>
					{
						new UITooltipEntryDataLocalized
						{
							text = tooltipDescriptionLocaHash,
							addBorderBelow = true
						},
						new UITooltipEntryDataLocalized
						{
							text = 1046509951
						}
					}
				}
			));

			if (clickCallback != null) uiButton.SetClickCallback(clickCallback);
			else uiButton.RemoveCurrentClickCallback();

			// Moving each button to the end keeps soil buttons after the no-resource indicators,
			// which are moved to the front.
			uiButton.transform.SetAsLastSibling();
		}

		private void ResetSoilTypes()
		{
			for (int i = 0, length = soilTypes.Count; i < length; i++)
			{
				UISpawner<UIButton>.ReturnUI(soilTypes[i]);
			}
			soilTypes.Clear();
		}

		private void SelectNextSoilType(int soilType)
		{
			if (soilType != currentSoilType)
			{
				currentSoilType = soilType;
				currentSoilTypeIndex = 0;
			}

			int soilAreaLength = zoneData.soilAreas.Length;
			// The search starts one past the current index and wraps, reaching the current index
			// last, so a lone match is reselected. For example, with types [1, 2, 1] the first
			// click on type 1 sets index 0, skips index 1 and picks index 2; the next click wraps
			// to index 0. With no areas the loop does not run.
			for (int i = 1; i <= soilAreaLength; i++)
			{
				int index = (currentSoilTypeIndex + i) % soilAreaLength;
				IZoneService.ZoneMetaData.SoilArea area = zoneData.soilAreas[index];

				if ((int)area.type == soilType)
				{
					currentSoilTypeIndex = index;
					gameplayCameraService.SetCameraDollyPosition(area.position);
					return;
				}
			}
		}

		protected override void OnZoneChanged()
		{
			// Drops subscriptions made for the previous zone before loading the new zone's data.
			dataService.UnsubscribeAll(this);

			zoneData = zoneService.GetZoneMetaData(this.CurrentZoneID);

			if (zoneData.IsFogOfWarRemoved())
			{
				SetCurrentContainer(resourceSlotsContainer);
				 
				ShowNoResourceInfo(zoneData.treeCount, "noTrees", 144604344, ref noTrees);
				ShowNoResourceInfo(zoneData.waterAmount, "noLakes", -285815603, ref noLakes);
				ShowNoResourceInfo(zoneData.scrapAmount, "noScrap", -3468428, ref noScrap);

				EndContent();

				SpawnSoilTypes();
				resourceSlotsContainer.gameObject.SetActive(true);
			}
			else
			{
				HideInfo();
			}
		}

		private void ShowNoResourceInfo(float amount, string icon, int tooltipLocaHash, ref UIValueOutput cache)
		{
			// An indicator is created the first time an amount is zero, and then kept. On later
			// zones it is shown when the amount is zero and hidden otherwise. A nonzero amount
			// with no indicator yet adds nothing.
			if (amount == 0 && cache == null)
			{
				cache = AddValueOutput(null, UIData.UIIcons.GetIconSprite(icon), typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
				{
					locaHash = tooltipLocaHash,
					useMaxSize = true
				});
				cache.transform.SetAsFirstSibling();
			}
			else if (cache != null)
			{
				cache.ToggleUI(amount == 0);
			}
		}

		private void HideInfo()
		{
			ResetSoilTypes();
			resourceSlotsContainer.gameObject.SetActive(false);
		}

		public override void OnDispose()
		{
			base.OnDispose();
			// Returns the pooled soil buttons; clearing the cached indicators makes a later build
			// create them anew.
			ResetSoilTypes();
			noLakes = null;
			noTrees = null;
			noScrap = null;
		}
	}
}
