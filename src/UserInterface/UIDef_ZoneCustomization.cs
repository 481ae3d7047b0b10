/*
 * Lets the player rename a zone, choose its icon and choose a primary/secondary colour pair, then
 * writes those choices into the zone's metadata object. CreateUI builds the window only when it
 * receives a ZoneMetaData. Setup loads the icon ids and colour pairs and finds the zone's current
 * selections, and two horizontal pooled scroll views call OnUpdateZoneIcon and OnUpdateZoneColor
 * to fill their toggles. Selections stay in fields until SaveChanges copies them into the metadata
 * and closes the window; Abort closes it without writing anything.
 */
using Leopotam.EcsLite;
using System;
using System.Collections.Generic;
using Framework.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Service.Zone;
using Modsettings;
using GentlyUI.ModularUI;
using TMPro;
using UnityEngine.Events;
using Service.Asset;
using GentlyUI.UIElements;
using Service;
using Service.UI;

namespace UserInterface
{
	public class UIDef_ZoneCustomization : UIDefinitionEZ2
	{
		[InjectService]
		IAssetService assetService;
		[InjectService]
		IUIService uiService;

		IZoneService.ZoneMetaData zoneMeta;
		string newZoneName;

		List<int> zoneIconIds;
		int selectedZoneIconIndex;
		GMPooledScrollView zoneIconScrollview;

		ModZoneCustomization.ZoneColorPair[] zoneColors;
		int selectedZoneColorIndex;
		GMPooledScrollView zoneColorScrollview;

		/// <summary>
		/// Loads the floating icon toggle prefab on first access and caches it; both scroll views
		/// use this one prefab as their item template.
		/// </summary>
		private UIToggle Toggle
		{
			get
			{
				if (toggle == null)
				{
					GameObject gameObject = UIPrefabLoader.LoadUIElement("toggle_icon_floating");
					toggle = gameObject.GetComponent<UIToggle>();
				}
				return toggle;
			}
		}

		private UIToggle toggle;
		GMInputField zoneNameInput;

		public UIDef_ZoneCustomization(UIDefinitionContainer container, object data = null) : base(container, data)
		{
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);

			// Any other data, including null, adds no content beyond what base.CreateUI built.
			IZoneService.ZoneMetaData zoneMeta = data as IZoneService.ZoneMetaData;
			if (zoneMeta != null)
			{
				this.zoneMeta = zoneMeta;

				Setup();

				AddContent("content_standalone");
				////start------------ ZONE NAME -------------------------
				AddContent("row");

				zoneNameInput = AddInputField(zoneMeta.ZoneName, SetZoneName, GMInputField.InputType.Standard, TMP_InputField.CharacterValidation.None, localizationService.GetLocalization(-81177986), TextAlignmentOptions.Center);
				zoneNameInput.SetCharacterLimit(20);

				AddButton(UIELEMENTS.ButtonIconFloating, RandomizeName, null, UIData.UIIcons.GetIconSprite("dice"));
				
				EndContent();
				////end-------------- ZONE NAME -------------------------

				////start------------ ZONE ICON -------------------------
				AddHeadline(1070168574);
				zoneIconScrollview = AddHorizontalPooledScrollView<UIToggle>(Toggle, zoneIconIds.Count, OnUpdateZoneIcon, 2, 75);
				zoneIconScrollview.SetCellSize(75, 75);
				zoneIconScrollview.ItemContainer.spacing = Vector2.zero;
				zoneIconScrollview.AutoAdjustToScrollviewSettings();
				zoneIconScrollview.SnapToElement(selectedZoneIconIndex);
				////end-------------- ZONE ICON -------------------------

				////start------------ ZONE COLOR -------------------------
				AddHeadline(-749206114);
				zoneColorScrollview = AddHorizontalPooledScrollView<UIToggle>(Toggle, zoneColors.Length, OnUpdateZoneColor, 1, 50);
				zoneColorScrollview.SetCellSize(50, 50);
				zoneColorScrollview.ItemContainer.spacing = Vector2.zero;
				zoneColorScrollview.AutoAdjustToScrollviewSettings();
				zoneColorScrollview.SnapToElement(selectedZoneColorIndex);
				////end-------------- ZONE COLOR -------------------------

				////start------------ BUTTONS -------------------------
				AddContent("row");
				AddButton(SaveChanges, localizationService.GetLocalization(-1325581625));
				AddButton(Abort, localizationService.GetLocalization(-2059050219));
				EndContent();
				////end-------------- BUTTONS -------------------------

				EndContent();
			}
		}

		private void Setup()
		{
			zoneIconIds = assetService.GetAllZoneIcons();
			zoneColors = assetService.GetSettings().zoneCustomization.zoneColorPairs;

			// IndexOf gives -1 when the zone's icon is not in the list; SaveChanges then keeps
			// the zone's current icon.
			selectedZoneIconIndex = zoneIconIds.IndexOf(zoneMeta.IconID);

			for (int i = 0; i < zoneColors.Length; i++)
			{
				// A pair matches only when both colours equal the zone's. If no pair matches,
				// selectedZoneColorIndex keeps its earlier value (0 on a new instance), so saving
				// writes that pair.
				if (zoneColors[i].primaryColor == zoneMeta.Color && zoneColors[i].secondaryColor == zoneMeta.SecondaryColor)
				{	
					selectedZoneColorIndex = i;
					break;
				}
			}
		}

		private void OnUpdateZoneIcon(UIBehaviour item, int dataIndex)
		{
			Sprite icon = assetService.GetZoneIcon(zoneIconIds[dataIndex]);
			UIToggle toggle = (UIToggle)item;
			// The on state is recomputed from the selected index on every rebind, because the view
			// reuses toggles for different data indices as it scrolls.
			toggle.SetInitialValue(dataIndex == selectedZoneIconIndex);
			toggle.SetIcon(icon);
			toggle.SetToggleCallback((bool active) => OnZoneIconChanged(active, dataIndex));
		}

		private void OnZoneIconChanged(bool active, int dataIndex)
		{
			// Only switching a toggle on changes the selection; switching one off leaves the index
			// as is. Refreshing every displayed item then re-runs OnUpdateZoneIcon, so picking
			// index 3 while 1 was on redraws 1 as off.
			if (active)
			{
				this.selectedZoneIconIndex = dataIndex;
			}
			zoneIconScrollview.UpdateAllDisplayedItems();
		}

		private void OnUpdateZoneColor(UIBehaviour item, int dataIndex)
		{
			ModZoneCustomization.ZoneColorPair zoneColorPair = zoneColors[dataIndex];
			UIToggle toggle = (UIToggle)item;
			toggle.IconVisualElement.SetDefaultColor(zoneColorPair.primaryColor);
			toggle.SetInitialValue(dataIndex == selectedZoneColorIndex);
			// Colour toggles show no sprite; the primary colour set as the icon's default colour
			// is the swatch.
			toggle.SetIcon(null);
			toggle.SetToggleCallback((bool active) => OnZoneColorChanged(active, dataIndex));
		}

		private void OnZoneColorChanged(bool active, int dataIndex)
		{
			if (active)
			{
				// Same single-selection rule as the icons: turning a toggle off never clears
				// selectedZoneColorIndex.
				this.selectedZoneColorIndex = dataIndex;
			}
			zoneColorScrollview.UpdateAllDisplayedItems();
		}

		private void SetZoneName(string value)
		{
			// Only stores the text; nothing reaches zoneMeta before SaveChanges.
			newZoneName = value;
		}

		private void RandomizeName()
		{
			// Sets the field's text and also calls SetZoneName, so newZoneName holds the random
			// name right away.
			string name = localizationService.GetLocalizedRandomSettlementName();
			zoneNameInput.Text = name;
			SetZoneName(name);
		}

		/// <summary>
		/// A null, empty or whitespace-only name leaves the existing name as is; colours are always
		/// written, and the icon whenever one is selected.
		/// </summary>
		private void SaveChanges()
		{
			if (!string.IsNullOrWhiteSpace(newZoneName))
			{
				zoneMeta.ZoneName = newZoneName;
			}

			if (selectedZoneIconIndex >= 0)
			{
				zoneMeta.IconID = zoneIconIds[selectedZoneIconIndex];
			}
			zoneMeta.Color = zoneColors[selectedZoneColorIndex].primaryColor;
			zoneMeta.SecondaryColor = zoneColors[selectedZoneColorIndex].secondaryColor;

			// Closes the "DynamicWindow" view on the ingame canvas, the same view Abort closes.
			uiService.CloseView(CanvasType.Ingame, "DynamicWindow");
		}

		private void Abort()
		{
			uiService.CloseView(CanvasType.Ingame, "DynamicWindow");
		}
	}
}
