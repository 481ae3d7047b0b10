/*
 * Shows a warning tooltip built from an explicit title, description and icon, a sector whose
 * player zones are listed, and an optional event whose remaining time is shown. ParseData must
 * store the data before the header and content are built, since both read notificationData.
 * OnUpdateTooltip refreshes the same parts in place. Zone rows are pooled in zoneOutputs and
 * returned to the spawner on dispose, and Tick keeps the countdown current.
 */
namespace UserInterface
{
using System;
using System.Collections.Generic;
using System.IO;
using Service.EventService.Events;
using TMPro;
using UnityEngine;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Framework.Services;
using Service.Zone;
using Service.Sector;
using Service.Asset;
using Service.IngameUI;

[Serializable]
public class UIDef_NotificationWarningTooltipData : UITooltipDataBase
{
	[Tooltip("Sector ID is used to display all player zones that are affected by the warning.")]
	public int sectorID;
	
	public int titleLocaHash;
	public int descriptionLocaHash;
	
	public Sprite icon;

	[Tooltip("(Optional) An event this notification is linked to. Will be used to output a timer.")]
	public GeneralEvent linkedEvent;
}

public class UIDef_NotificationWarningTooltip : UIDef_TooltipBase, GentlyUI.IUITickable
{
	[InjectService] ISectorService sectorService;
	[InjectService] IZoneService zoneService;
	[InjectService] IAssetService assetService;
	[InjectService] IIngameUIService ingameUIService;

	/// <summary>
	/// Stored by ParseData and read by every build and refresh step.
	/// </summary>
	private UIDef_NotificationWarningTooltipData notificationData;

	private UIHeader header;
	private UITextComponent subLabel;
	private UITextComponent description;

	private UITextComponent noAffectedZonesLabel;
	private FlexibleGridLayout zonesContent;
	/// <summary>
	/// Pooled zone rows, reused by index across UpdateZones calls.
	/// </summary>
	private List<GMSelectableStyled> zoneOutputs = new();

	string iconLabelPath = Path.Join("UI", "Elements", "iconLabel");

	public UIDef_NotificationWarningTooltip(UIDefinitionContainer container, object data = null) : base(container, data)
	{
	}

	protected override void CreateTooltipContent(object data = null)
	{
		subLabel = AddText("0", TextAlignmentOptions.Center) as UITextComponent;
		// Without a linked event, UpdateTimer returns early and the sub-label keeps its "0" text.
		UpdateTimer();

		description = AddLocalizedText(notificationData.descriptionLocaHash, TextAlignmentOptions.Left);

		AddHeadline("tooltipHeadline", -246534296);
		noAffectedZonesLabel = AddLocalizedText(-732897747, TextAlignmentOptions.Center);
		// Zone rows are spawned straight into this grid's transform; EndContent then closes the
		// grid.
		zonesContent = AddContent_GridFixedColumns(1, 30, Vector2.one * 5);
		UpdateZones();
		EndContent();
	}

	protected override void CreateTooltipHeader(object data = null)
	{
		header = AddLocalizedHeader("header_tooltip", notificationData.titleLocaHash);
		header.SetIcon(notificationData.icon);
	}

	protected override bool ParseData(object data = null)
	{
		if (data is UIDef_NotificationWarningTooltipData tooltipData)
		{
			notificationData = tooltipData;
			return true;
		}

		// Rejected data returns false without logging.
		return false;
	}

	public override void OnUpdateTooltip(object data)
	{
		if (ParseData(data))
		{
			header.SetIcon(notificationData.icon);
			// The title is set from the looked-up string, while creation uses the localized header
			// call.
			header.SetTitle(localizationService.GetLocalization(notificationData.titleLocaHash));
			description.SetTextByLocaHash(notificationData.descriptionLocaHash);
			UpdateZones();
			UpdateTimer();
		}
	}

	private void UpdateZones()
	{
		// Only zones occupied by the player get a row. Surplus pooled rows are hidden, and the
		// empty label shows when none qualify.
		var zones = sectorService.GetZonesForSector(notificationData.sectorID);

		int uiOutputCtr = 0;
		for (int i = 0, cnt = zones.Count; i < cnt; i++)
		{
			var zoneData = zoneService.GetZoneMetaData(zones[i]);

			if (!zoneData.IsZoneOccupiedByPlayer())
			{
				continue;
			}

			// Zone is occupied by the player, show it!
			Sprite icon = assetService.GetZoneIcon(zoneData.IconID);

			GMSelectableStyled uiElement;
			if (uiOutputCtr < zoneOutputs.Count)
			{
				uiElement = zoneOutputs[uiOutputCtr];
				uiElement.gameObject.SetActive(true);
			}
			else
			{
				uiElement = UISpawner<GMSelectableStyled>.SpawnUI(iconLabelPath, zonesContent.transform as RectTransform);
				zoneOutputs.Add(uiElement);
			}

			uiElement.SetLabel(zoneData.ZoneName);
			uiElement.SetIcon(icon);
			uiElement.IconVisualElement.SetDefaultColor(zoneData.Color);
			uiOutputCtr++;
		}	
		
		noAffectedZonesLabel.gameObject.SetActive(uiOutputCtr == 0);
		for (int i = uiOutputCtr, cnt = zoneOutputs.Count; i < cnt; i++)
		{
			zoneOutputs[i].gameObject.SetActive(false);
		}
	}

	public override void OnDispose()
	{
		base.OnDispose();

		// Every pooled row, shown or hidden, goes back to the spawner before the list is cleared.
		for (int i = 0, cnt = zoneOutputs.Count; i < cnt; i++)
		{
			UISpawner<GMSelectableStyled>.ReturnUI(zoneOutputs[i]);
		}
		zoneOutputs.Clear();
	}

	// Tick

	public void Tick(float unscaledDeltaTime)
	{
		// The countdown is rewritten on every tick while an event is linked.
		if (notificationData.linkedEvent != null)
		{
			UpdateTimer();
		}
	}

	private void UpdateTimer()
	{
		if (notificationData.linkedEvent == null)
		{
			return;
		}

		// Clamped at zero so an overrun event shows no negative time.
		float timeLeft = Mathf.Max(0.0f, notificationData.linkedEvent.duration - notificationData.linkedEvent.timeRunning);
		
		subLabel.SetText(
			localizationService.GetLocalization(-163677910) +
			":\n" +
			ingameUIService.FormatSecondsToTimeOutput(timeLeft));
	}
}
}
