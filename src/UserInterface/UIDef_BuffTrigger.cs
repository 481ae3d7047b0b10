/*
 * Shows a headline plus one tooltip entry per buff trigger in a BuffTriggerComponent, each with
 * its icon and localized name from the asset data. Update can be called repeatedly: entries made
 * earlier are reused and set up again, new entries are appended, and surplus entries are hidden.
 * Example: with 4 existing entries and 2 triggers, entries 0 and 1 are set up and entries 2 and 3
 * are hidden.
 */
using System.Collections.Generic;
using Components;
using Data;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using TMPro;
using UnityEngine;
namespace UserInterface
{
	public class UIDef_BuffTrigger : UIDefinitionEZ2
	{
		[Framework.Services.InjectService]
		private IAssetService assetService;

		private UIHeadline headline;

		/// <summary>
		/// Entries that persist across Update calls. The list only grows, and unused entries are
		/// hidden instead of removed.
		/// </summary>
		private List<UITooltipEntry> uiTooltipEntries = new List<UITooltipEntry>();

		public UIDef_BuffTrigger(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);
			if (data is BuffTriggerComponent)
			{
				BuffTriggerComponent buffTriggerComponent = (BuffTriggerComponent)data;
				Update(buffTriggerComponent);
			}
		}

		public void Update(BuffTriggerComponent buffTriggerComponent)
		{
			// The headline is created once and shown again on later updates.
			if (headline != null)
			{
				headline.ToggleUI(true);
			}
			else
			{
				headline = AddHeadline("tooltipHeadline", 614927512);
			}
			for (int i = 0; i < buffTriggerComponent.buffTriggers.Count; i++)
			{
				BuffTriggerData buffTriggerData = assetService.GetBuffTriggerData(buffTriggerComponent.buffTriggers[i]);
				Sprite sprite = assetService.GetSprite(buffTriggerData.buffTriggerID);
				string localization = localizationService.GetLocalization(buffTriggerData.uiData.nameLocaHash);
				// An existing entry at this index is reused instead of adding a new element.
				if (i < uiTooltipEntries.Count)
				{
					UITooltipEntry tooltipEntry = uiTooltipEntries[i];
					tooltipEntry.Setup(localization, sprite, showBorder: false, TextAlignmentOptions.MidlineLeft);
					tooltipEntry.ToggleUI(true);
					continue;
				}
				UITooltipEntry newEntry = AddTooltipEntry(localization, sprite, showBorder: false, TextAlignmentOptions.MidlineLeft);
				uiTooltipEntries.Add(newEntry);
			}
			// Hides the entries left over from an earlier update that had more triggers.
			for (int j = buffTriggerComponent.buffTriggers.Count; j < uiTooltipEntries.Count; j++)
			{
				uiTooltipEntries[j].ToggleUI(false);
			}
		}
	}
}
