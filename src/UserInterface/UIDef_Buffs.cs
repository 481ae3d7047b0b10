/*
 * Shows a production building's bonuses and maluses as buff outputs in a grid. The grid is either
 * a new six-column grid or a layout passed in UIDef_BuffsData. CreateUI reads the entity's
 * DeBuffComponent, and its building proximity component if present, from the zone world. It
 * creates street, warehouse and zone-specialization outputs only when their value is non-zero, and
 * always creates both malus outputs. After subscribing to DeBuffComponent changes,
 * OnDeBuffsUpdated switches each indicator between active and disabled and refreshes the malus
 * values. It then hides the grid when none of the grid's children is active.
 */
using System.Collections.Generic;
using Components;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.UI;
namespace UserInterface
{
	public class UIDef_Buffs : UIDefinitionEZ2
	{
		private UIBuffOutput sameBuildingMalusOutput;

		private UIBuffOutput foiDistanceMalusOutput;

		private UIBuffOutput streetBonusOutput;

		private UIBuffOutput warehouseBonusOutput;

		private UIBuffOutput zoneSpecializationBonusOutput;

		private Dictionary<int, UIBuffOutput> buffedBuildingsOutputs;

		private float sameBuildingMalus;

		private float foiDistanceMalus;

		private float streetBonus;

		private float warehouseBonus;

		private float zoneSpecializationBonus;

		/// <summary>
		/// These flags record which bonus outputs exist. An output whose flag is false is never
		/// created and stays null, so updates must skip it.
		/// </summary>
		private bool hasStreetBuff;

		private bool hasWarehouseBuff;

		private bool hasZoneSpecializationBuff;

		private FlexibleGridLayout grid;

		public UIDef_Buffs(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);
			// With any other data, nothing is built, not even the grid.
			if (!(data is UIDef_BuffsData))
			{
				return;
			}
			UIDef_BuffsData buffsData = (UIDef_BuffsData)data;
			if (buffsData.layout == null)
			{
				// Six fixed columns of 60×60 cells with 5 units of spacing, centred.
				grid = AddContent_GridFixedColumns(6, 60f, 60f, Vector2.one * 5f);
				((LayoutGroup)grid).childAlignment = TextAnchor.MiddleCenter;
			}
			else
			{
				grid = buffsData.layout;
			}
			// Without a DeBuffComponent, the grid exists but gets no outputs and no subscription.
			if (!buffsData.zoneWorld.HasDeBuffComponent(buffsData.entity, out var deBuffComponent))
			{
				return;
			}
			streetBonus = deBuffComponent.GetBuffValueStreet();
			// A value of exactly zero means the bonus is not shown at all.
			hasStreetBuff = streetBonus != 0f;
			if (hasStreetBuff)
			{
				SetupBuffOutput("road", 68285873, streetBonus, true, deBuffComponent.IsBuffActiveStreet(), ref streetBonusOutput);
			}
			warehouseBonus = deBuffComponent.GetBuffValueInWarehouseRadius();
			hasWarehouseBuff = warehouseBonus != 0f;
			if (hasWarehouseBuff)
			{
				SetupBuffOutput("warehouse", 1256579537, warehouseBonus, true, deBuffComponent.IsBuffActiveWarehouseInRadius(), ref warehouseBonusOutput);
			}
			if (buffsData.zoneWorld.HasBuildingProximityComponent(buffsData.entity, out var proximityComponent))
			{
				// This bonus is considered only when a proximity component exists; otherwise its
				// flag stays false.
				zoneSpecializationBonus = proximityComponent.housingProximityBuff;
				hasZoneSpecializationBuff = zoneSpecializationBonus != 0f;
				if (hasZoneSpecializationBuff)
				{
					// Counts as active when the branched-proximity additive buff is above zero.
					SetupBuffOutput("settlementBranches", 2106459663, zoneSpecializationBonus, true, deBuffComponent.GetAdditiveBuff(DebuffMalusType.ProductionBuildingBuff.BranchedProximity) > 0f, ref zoneSpecializationBonusOutput);
				}
			}
			sameBuildingMalus = deBuffComponent.GetMalus(DebuffMalusType.ProductionBuildingMalus.SameBuilding);
			// A malus below 1 counts as active; at 1 or above the indicator is disabled. Example:
			// 0.8 is shown active with value 0.8, while 1.0 is disabled.
			SetupBuffOutput("time", -533097262, sameBuildingMalus, false, sameBuildingMalus < 1f, ref sameBuildingMalusOutput);
			foiDistanceMalus = deBuffComponent.GetMalus(DebuffMalusType.ProductionBuildingMalus.OutOfFieldOfInfluence);
			SetupBuffOutput("fieldOfInfluence", -1653001161, foiDistanceMalus, false, foiDistanceMalus < 1f, ref foiDistanceMalusOutput);
			// Later component changes call OnDeBuffsUpdated with initialUpdate false.
			dataService.SubscribeToComponent(this, buffsData.entity, delegate(int _entity, DeBuffComponent _debuffComponent)
			{
				OnDeBuffsUpdated(_entity, _debuffComponent, initialUpdate: false);
			});
			// The first pass runs after the outputs exist. It sets every indicator and the grid's
			// visibility, passing initialUpdate true.
			OnDeBuffsUpdated(buffsData.entity, deBuffComponent, initialUpdate: true);
		}

		private void SetupBuffOutput(string iconIdentifier, int title, float normalizedBuffValue, bool isPositive, bool isActive, ref UIBuffOutput cache)
		{
			Sprite icon = UIData.UIIcons.GetIconSprite(iconIdentifier);
			cache = AddBuffOutput(icon, title, normalizedBuffValue, isPositive, isActive);
		}

		private void OnDeBuffsUpdated(int entity, DeBuffComponent deBuffComponent, bool initialUpdate = false)
		{
			if (hasStreetBuff)
			{
				if (deBuffComponent.IsBuffActiveStreet())
				{
					streetBonusOutput.SetBuffIndicatorActive(initialUpdate);
				}
				else
				{
					streetBonusOutput.SetBuffIndicatorDisabled(initialUpdate);
				}
			}
			if (hasWarehouseBuff)
			{
				if (deBuffComponent.IsBuffActiveWarehouseInRadius())
				{
					warehouseBonusOutput.SetBuffIndicatorActive(initialUpdate);
				}
				else
				{
					warehouseBonusOutput.SetBuffIndicatorDisabled(initialUpdate);
				}
			}
			if (hasZoneSpecializationBuff)
			{
				if (deBuffComponent.GetAdditiveBuff(DebuffMalusType.ProductionBuildingBuff.BranchedProximity) > 0f)
				{
					zoneSpecializationBonusOutput.SetBuffIndicatorActive(initialUpdate);
				}
				else
				{
					zoneSpecializationBonusOutput.SetBuffIndicatorDisabled(initialUpdate);
				}
			}
			sameBuildingMalus = deBuffComponent.GetMalus(DebuffMalusType.ProductionBuildingMalus.SameBuilding);
			if (sameBuildingMalus < 1f)
			{
				// The value is refreshed only while active, so a disabled output keeps its last
				// shown value.
				sameBuildingMalusOutput.UpdateBuffValue(sameBuildingMalus);
				sameBuildingMalusOutput.SetBuffIndicatorActive(initialUpdate);
			}
			else
			{
				sameBuildingMalusOutput.SetBuffIndicatorDisabled(initialUpdate);
			}
			foiDistanceMalus = deBuffComponent.GetMalus(DebuffMalusType.ProductionBuildingMalus.OutOfFieldOfInfluence);
			if (foiDistanceMalus < 1f)
			{
				foiDistanceMalusOutput.UpdateBuffValue(foiDistanceMalus);
				foiDistanceMalusOutput.SetBuffIndicatorActive(initialUpdate);
			}
			else
			{
				foiDistanceMalusOutput.SetBuffIndicatorDisabled(initialUpdate);
			}
			// Runs after every indicator has been updated, so visibility reflects the new states.
			UpdateContainerVisibility();
		}

		private void UpdateContainerVisibility()
		{
			// The grid is shown as soon as one direct child is active. An empty grid, or one with
			// no active child, is hidden.
			foreach (Transform item in ((Component)grid).transform)
			{
				if (((Component)item).gameObject.activeSelf)
				{
					((Component)grid).gameObject.SetActive(value: true);
					return;
				}
			}
			((Component)grid).gameObject.SetActive(value: false);
		}

		public override void OnDispose()
		{
			base.OnDispose();
			if (buffedBuildingsOutputs != null)
			{
				buffedBuildingsOutputs.Clear();
				buffedBuildingsOutputs = null;
			}
			sameBuildingMalusOutput = null;
			foiDistanceMalusOutput = null;
			streetBonusOutput = null;
			warehouseBonusOutput = null;
		}
	}
}
