/*
 * Lists the warning states currently set for the selected zone in a pooled scroll view; each row
 * shows the state's icon, localized name, tooltip and progress value. PreCreateUI takes a list
 * from CollectionPool before CreateUI sizes the view from its count. OnZoneChanged subscribes to
 * that zone's dirty observable, and each notification rebuilds the list from the state bitmask.
 * OnDispose clears the list and returns it to the pool.
 */
using System;
using System.Collections.Generic;
using Framework.Services;
using Service;
using Service.Asset;
using Service.GameplayCamera;
using Service.Input;
using Service.UIData;
using Service.Zone;
using Service.ZoneState;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Pool;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;

namespace UserInterface
{
	public class UIDef_ZonePanel_Warnings : UIDefinitionZone
	{
		[InjectService]
		IZoneStateService zoneStateService;
		[InjectService]
		IAssetService assetService;
		[InjectService]
		IUIDataService uiDataService;

		private UIZoneStateOutput Prefab
		{
			get
			{
				if (prefab == null)
				{
					prefab = UIPrefabLoader.LoadUIElement(UIELEMENTS.ZoneStateOutput).GetComponent<UIZoneStateOutput>();
				}
				return prefab;
			}
		}
		private UIZoneStateOutput prefab;

		IZoneStateService.ZoneStateData zoneStateData;

		List<uint> zoneStates;

		GMPooledScrollView scrollView;

		public UIDef_ZonePanel_Warnings(UIDefinitionContainer container, object data = null) : base(container, data)
		{
		}

		public override void PreCreateUI(object data = null)
		{
			base.PreCreateUI(data);
			zoneStates = CollectionPool<List<uint>, uint>.Get();

		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);

			AddText(UIELEMENTS.TextHeadline, "Warnings", TMPro.TextAlignmentOptions.Midline);

			scrollView = AddPooledScrollView<UIZoneStateOutput>(Prefab, zoneStates.Count, OnUpdateItem);
		}

		private void OnUpdateItem(UIBehaviour item, int dataIndex)
		{
			UIZoneStateOutput zoneStateOutput = (UIZoneStateOutput)item;

			// Each entry is one set flag from the bitmask, so it casts to a single ZoneState and
			// looks up that state's UI data.
			uint flag = zoneStates[dataIndex];
			ZoneState zoneState = (ZoneState)flag;
			EnumUIData enumUIData = uiDataService.GetUIDataForEnum<ZoneState>(flag);

			Sprite icon = assetService.GetSprite(enumUIData.iconHash);
			zoneStateOutput.SetIcon(icon);
			zoneStateOutput.SetLocalizedLabel(enumUIData.nameLocaHash);

			zoneStateOutput.SetTooltip(new UIDef_SimpleTooltipData
			{
				icon = icon,
				title = enumUIData.nameLocaHash,
				description = enumUIData.descriptionLocaHash
			});

			zoneStateOutput.SetProgress(this.zoneStateData.GetValue(zoneState));
		}

		protected override void OnZoneChanged()
		{
			this.dataService.UnsubscribeAll(this);
			this.zoneStateService.GetZoneStateData(this.CurrentZoneID).dirtyObservable.SubscribeTo(this, delegate (bool input)
			{
				this.UpdateZoneStateList();
			}, true);
		}

		private void UpdateZoneStateList()
		{
			int prevZoneStatesCount = this.zoneStates.Count;

			this.zoneStates.Clear();
			this.zoneStateData = this.zoneStateService.GetZoneStateData(this.CurrentZoneID);
			this.zoneStates = UIHelpers.GetSetFlags(this.zoneStateData.stateMask.currentBitmask, typeof(ZoneState));

			int newZoneStatesCount = this.zoneStates.Count;

			// A different count needs the view re-initialized to the new item total, for example
			// when 2 warnings become 3. With the same count, only the shown rows are rebound,
			// which still picks up changed flags or progress.
			if (prevZoneStatesCount != newZoneStatesCount)
			{
				scrollView.Initialize<UIZoneStateOutput>(newZoneStatesCount, OnUpdateItem);
			}
			else
			{
				scrollView.UpdateAllDisplayedItems();
			}
		}

		public override void OnDispose()
		{
			base.OnDispose();

			// Cleared before Release; the fields are nulled so this definition no longer uses the
			// list once it is back in the pool.
			this.zoneStates.Clear();
			CollectionPool<List<uint>, uint>.Release(this.zoneStates);
			this.zoneStates = null;
			scrollView = null;
		}
	}
}
