/*
 * Builds the building-mode context inspector for a building definition. It shows rows of buff
 * indicators for proximity resources, specialization, warehouse, street, the same-building malus
 * and zone buff triggers, followed by ground requirements, construction costs and deposit
 * requirements. CreateUI takes the current area queries from buildingAreaQuery and registers
 * callbacks. Those callbacks later walk the query results and switch each UIBuffOutput between
 * active and disabled. Tick rechecks the street connection, and OnDispose hands every spawned buff
 * row back through UISpawner.ReturnUI.
 */
using System;
using System.Collections.Generic;
using Data;
using Components;
using Service.CoarseGrid;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;
using Service;
using Leopotam.EcsLite;
using GentlyUI;
using Service.UIBuildingAreaQuery;
using Utils;
using static UserInterface.UIData;

namespace UserInterface
{
	// Building mode context zone UI (building costs, prerequsiites, specializations proximity, nexus,etc)
	public partial class UIDef_ContextInspector_BuildingMode : UIDef_Inspector<EZMiscWorld>, IUITickable
	{
		public UIDef_ContextInspector_BuildingMode(UIDefinitionContainer container, object data = null) : base(container, data) { }

		/// <summary>
		/// True from construction until the end of PostCreateUI. It is passed in the slot that
		/// DoStreetBuffCheck names instantUpdate, so indicator changes made while the UI is being
		/// created use true and later ones use false.
		/// </summary>
		private bool _initialUpdate = true;

		/// <summary>
		/// Snapshot taken in CreateUI. Any of its queries may be null, so listeners are registered
		/// only on the queries that exist.
		/// </summary>
		protected IUIBuildingAreaQueryService.BuildingAreaQueryServiceData currentQueries;
		/// <summary>
		/// Proximity resource rows keyed by resource ID. The dictionary stays null unless the
		/// definition has a proximity or debuff component, and it is rebuilt whenever the relevant
		/// resources change.
		/// </summary>
		protected Dictionary<int, UIBuffOutput> resourceBuffOutputs;
		/// <summary>
		/// Zone buff trigger rows keyed by buffTriggerID.
		/// </summary>
		protected Dictionary<int, UIBuffOutput> buffTriggerOutputs;
		protected UIBuffOutput storageBuffOutput;
		protected UIBuffOutput streetBuffOutput;
		protected UIBuffOutput specializationBuffOutput;
		protected UIBuffOutput sameBuildingMalusOutput;

		private UIContentContainer buffContent;

		/// <summary>
		/// Prefab path that SpawnBuffOutput passes to UISpawner for every buff row.
		/// </summary>
		private string buffOutputEnhancedPath = System.IO.Path.Join("UI", "Elements", "buffOutput_enhanced");

		protected EntityInfoComponent buildingInfo;
		protected BuildingCostsComponent buildingCosts;

		public override void PreCreateUI(object data = null)
		{
			base.PreCreateUI(data);
			// Caches the building's info and cost components and the HUD zone value, which
			// CreateUI, SetupHeader and OnZoneIDUpdate read later.
			entityDefinition.GetComponent<EntityInfoComponent>(out buildingInfo);
			entityDefinition.GetComponent<BuildingCostsComponent>(out buildingCosts);
			currentZoneID = ingameUIService.GetCurrentZoneForHUD();
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);

			currentQueries = buildingAreaQuery.GetCurrentQueryData();

			if (entityDefinition.HasComponent<BuildingProximityComponent>() || entityDefinition.HasComponent<DeBuffComponent>())
			{
				resourceBuffOutputs = new Dictionary<int, UIBuffOutput>();

				// OnProximityBuffsChanged makes this layout the current container again.
				buffContent = AddContent("verticalLayout");

				AddHeadline("tooltipHeadline", -59928318);

				if (currentQueries.proximityBuffWorkAreaQuery != null)
				{
					// Resource rows are spawned by OnRelevantResourcesChanged, because the set of
					// relevant resources comes from the query.
					currentQueries.proximityBuffWorkAreaQuery.RelevantResources.SubscribeTo(this, OnRelevantResourcesChanged, true);

					if (currentQueries.proximityBuffWorkAreaQuery.CheckSpecializationBuff)
					{
						SetupSpecializationBuff();
					}

					currentQueries.proximityBuffWorkAreaQuery.AddListener(OnProximityBuffsChanged);
				}

				if (entityDefinition.GetComponent<DeBuffComponent>(out var debuffComp))
				{
					// The warehouse row exists only when the debuff has a nonzero warehouse-radius
					// value and a closest-in-work-area query exists. OnStorageInProximityChanged
					// then toggles that row.
					if (debuffComp.GetBuffValueInWarehouseRadius() != 0 && currentQueries.closestInWorkAreaQuery != null)
					{
						SetupWarehouseBuff();
						currentQueries.closestInWorkAreaQuery.AddListener(OnStorageInProximityChanged);
					}

					if (debuffComp.GetBuffValueStreet() != 0)
					{
						SetupStreetBuff();
					}

					if (debuffComp.malusOnSameBuildingsInFieldOfInfluence)
					{
						// This row is spawned as negative and is driven by the shared activeMalus
						// value on UIDef_PointerContext_DeBuff.
						sameBuildingMalusOutput = SpawnBuffOutput(localizationService.GetLocalization(-533097262), UIIcons.GetIconSprite("time"), false, -533097262);
						UIDef_PointerContext_DeBuff.activeMalus.SubscribeTo(this, OnDebuffActiveChanged);
					}
				}
				EndContent();
			}

			if (entityDefinition.GetComponent(out zoneBuffComponent))
			{
				buffTriggerOutputs = new Dictionary<int, UIBuffOutput>();

				buffContent = AddContent("verticalLayout");

				var headline = AddHeadline("tooltipHeadline", -338845318);

				if (currentQueries.buffTriggerWorkAreaQuery != null)
				{
					for (int i = 0, cnt = zoneBuffComponent.triggerableBuffs.Length; i < cnt; i++)
					{
						var triggerableBuff = zoneBuffComponent.triggerableBuffs[i];
						var triggerData = assetService.GetBuffTriggerData(triggerableBuff.buffTriggerID);
						// Positivity is the sign of the summed effects. For example, happiness +2,
						// health -1 and radiation 0 give 1, so the buff is positive.
						var positive = triggerableBuff.buff.happiness + triggerableBuff.buff.health + triggerableBuff.buff.radiation >= 0;
						var output = SpawnBuffOutput(localizationService.GetLocalization(triggerData.uiData.nameLocaHash), assetService.GetSprite(triggerData.buffTriggerID), positive, triggerData.uiData.nameLocaHash);
						if (positive)
						{
							// Each positive row is moved to just below the headline. Later
							// positive rows therefore end up above earlier ones, and negative rows
							// keep their order at the end.
							output.transform.SetSiblingIndex(headline.transform.GetSiblingIndex() + 1);
						}
						// Trigger IDs must be unique within triggerableBuffs, because
						// Dictionary.Add throws on a repeated key.
						buffTriggerOutputs.Add(triggerableBuff.buffTriggerID, output);
					}
					currentQueries.buffTriggerWorkAreaQuery.AddListener(OnBuffTriggersChanged);
				}
				EndContent();
			}

			// Ground requirements and cell production both feed UIDef_GroundRequirements, each
			// with its own component as data.
			if (entityDefinition.GetComponent(out GroundRequirmentComponent groundReq))
				SpawnSubDefinition<UIDef_GroundRequirements>(currentContainer, groundReq);

			if (entityDefinition.GetComponent(out CellProductionComponent cellProductionComponent))
				SpawnSubDefinition<UIDef_GroundRequirements>(currentContainer, cellProductionComponent);

			var contentConstructionCosts = AddContent("verticalLayout");
			SpawnSubDefinition<UIDef_ConstructionCosts>(currentContainer, new UIDef_ConstructionCostsData
			{
				constructionCosts = buildingCosts.buildingCosts,
				constructionTime = buildingCosts.workTime,
				columnCount = 4,
				showMissingResourcesWarning = true
			});
			EndContent();

			if (entityDefinition.HasComponent<ResourceSlotRequirementComponent>())
			{
				var contentResourceDepositReq = AddContent("verticalLayout");
				SpawnSubDefinition<UIDef_ResourceDepositRequirement>(currentContainer, new UIDef_ResourceDepositRequirementData {entityDefinition = entityDefinition, showBuildModeWarning = true});
				EndContent();
			}
		}

		private void OnDebuffActiveChanged(bool malusActive)
		{
			if (malusActive)
				sameBuildingMalusOutput.SetBuffIndicatorActive(true);
			else
				sameBuildingMalusOutput.SetBuffIndicatorDisabled(false);
		}

		private void OnBuffTriggersChanged()
		{
			// Collects the distinct trigger IDs carried by entities in the query results. The
			// packed world is taken from the first result and reused for every result.
			var zoneBuffComp = zoneBuffComponent;

			var buffsUsedInFieldOfInfluence = new List<int>();
			// Counts down only for triggers this building has a row for. For example, with rows A
			// and B and results [A,C], [A], [B], the count goes 2→1 on the first result and 1→0 on
			// the third.
			var remainingBuffTriggersToAssign = zoneBuffComp.triggerableBuffs.Length;

			// With no results the list stays empty, so every trigger row is disabled below.
			if (currentQueries.buffTriggerWorkAreaQuery.QueryResults.Count > 0)
			{
				EZEcsWorld packedWorld = EcsWorld.GetPackedWorld<EZEcsWorld>(currentQueries.buffTriggerWorkAreaQuery.QueryResults[0].entity);
				for (int i = 0, cnt = currentQueries.buffTriggerWorkAreaQuery.QueryResults.Count; i < cnt; i++)
				{
					var result = currentQueries.buffTriggerWorkAreaQuery.QueryResults[i];
					var buffTriggerComponent = packedWorld.GetBuffTriggerComponent(result.entity);
					for (int ib = 0, cntb = buffTriggerComponent.buffTriggers.Count; ib < cntb; ib++)
					{
						var buffTrigger = buffTriggerComponent.buffTriggers[ib];
						if (buffsUsedInFieldOfInfluence.Contains(buffTrigger)) continue;

						buffsUsedInFieldOfInfluence.Add(buffTrigger);
						if (buffTriggerOutputs.ContainsKey(buffTrigger)) remainingBuffTriggersToAssign--;
					}

					// Once every distinct trigger the building can use has been seen, the
					// rest of the results are skipped.
					if (remainingBuffTriggersToAssign == 0) break;
				}
			}

			foreach (var kvp in buffTriggerOutputs)
			{
				if (buffsUsedInFieldOfInfluence.Contains(kvp.Key))
					kvp.Value.SetBuffIndicatorActive(_initialUpdate);
				else
					kvp.Value.SetBuffIndicatorDisabled(_initialUpdate);
			}
		}

		private void OnRelevantResourcesChanged(ResourceAmount[] relevantResources)
		{
			// Every existing resource row is returned and the set is rebuilt from scratch. Null
			// input leaves no rows.
			ReturnAllProximityBuffs();

			if (relevantResources == null) return;

			for (int i = 0, cnt = relevantResources.Length; i < cnt; i++)
			{
				int resourceID = relevantResources[i].ResourceID;
				var resourceData = assetService.GetResourceByRandomID(resourceID);
				// The label is a localized prefix, ": ", and the resource name.
				var title = localizationService.GetLocalization(2017724334) + ": " + localizationService.GetLocalization(resourceData.ui.nameLocaHash);
				// Rows start as positive. Their active or disabled state is set by
				// OnProximityBuffsChanged.
				var proximityOutput = SpawnBuffOutput(title, assetService.GetSprite(resourceID), true, resourceData.ui.nameLocaHash);
				// Throws if a resource ID appears twice in relevantResources.
				resourceBuffOutputs.Add(resourceID, proximityOutput);
			}
		}

		private void SetupStreetBuff()
		{
			streetBuffOutput = SpawnBuffOutput(localizationService.GetLocalization(68285873), UIIcons.GetIconSprite("road"), true, 68285873);
			// Evaluates the street row immediately with an instant update. Tick keeps it current
			// afterwards.
			DoStreetBuffCheck(true);
		}

		private void SetupWarehouseBuff()
		{
			storageBuffOutput = SpawnBuffOutput(localizationService.GetLocalization(1256579537), UIIcons.GetIconSprite("warehouse"), true, 1256579537);
		}

		private void SetupSpecializationBuff()
		{
			specializationBuffOutput = SpawnBuffOutput(localizationService.GetLocalization(2106459663), UIIcons.GetIconSprite("settlementBranches"), true, 2106459663);
		}

		private UIBuffOutput SpawnBuffOutput(string title, Sprite icon, bool isPositive, int tooltipTitleLocaHash)
		{
			// Spawns into currentContainer, so whatever content section is open at call time
			// decides where the row appears. The buff value is set to 0.
			var output = UISpawner<UIBuffOutput>.SpawnUI(buffOutputEnhancedPath, currentContainer);
			output.SetupBuff(icon, tooltipTitleLocaHash, 0, isPositive);
			output.SetLabel(title);
			output.SetIcon(icon);
			return output;
		}

		private void ReturnAllProximityBuffs()
		{
			// Null when the proximity section was never created.
			if (resourceBuffOutputs == null) return;
			foreach (var output in resourceBuffOutputs.Values)
			{
				UISpawner<UIBuffOutput>.ReturnUI(output);
			}
			resourceBuffOutputs.Clear();
		}

		private void ReturnAllBuffTriggerBuffs()
		{
			if (buffTriggerOutputs == null) return;
			foreach (var output in buffTriggerOutputs.Values)
			{
				UISpawner<UIBuffOutput>.ReturnUI(output);
			}
			buffTriggerOutputs.Clear();
		}

		private void OnStorageInProximityChanged()
		{
			// The warehouse indicator is active whenever the query reports a closest result.
			if (currentQueries.closestInWorkAreaQuery.ClosestResult.HasValue)
			{
				storageBuffOutput.SetBuffIndicatorActive(_initialUpdate);
			}
			else
			{
				storageBuffOutput.SetBuffIndicatorDisabled(_initialUpdate);
			}
		}

		private void OnProximityBuffsChanged()
		{
			// Makes buffContent the container that SpawnBuffOutput spawns into.
			SetCurrentContainer(buffContent.container);
			// Counts down once for each distinct output resource found on converter or consumer
			// entities. For example, with 2 relevant resources and results converter→R1,
			// converter→R1, house, consumer→R2, the count goes 2→1, stays at 1, the house sets
			// specializationBuffed, then it reaches 0 and the loop breaks after the fourth result.
			int resourcesToBuff = currentQueries.proximityBuffWorkAreaQuery.RelevantResourcesCount;
			var buffedResources = new List<int>();
			bool specializationBuffed = false;

			for (int i = 0, cnt = currentQueries.proximityBuffWorkAreaQuery.QueryResults.Count; i < cnt; i++)
			{
				var result = currentQueries.proximityBuffWorkAreaQuery.QueryResults[i];
				var packedWorld = EcsWorld.GetPackedWorld<EZEcsWorld>(result.entity);

				if (resourcesToBuff > 0)
				{
					// A converter takes precedence over a consumer. Only the first output resource
					// of either is considered.
					if (packedWorld.HasConvertResourcesComponent(result.entity, out var convertComp))
					{
						var output = convertComp.currentRecipe.outputResources[0];
						TryAddToBuffedResources(output.ResourceID, buffedResources, ref resourcesToBuff);
					}
					else if (packedWorld.HasConsumeEntityComponent(result.entity, out var consumeComp))
					{
						var output = consumeComp.outputResources[0];
						TryAddToBuffedResources(output.ResourceID, buffedResources, ref resourcesToBuff);
					}
				}

				if (currentQueries.proximityBuffWorkAreaQuery.CheckSpecializationBuff && packedWorld.IsHouse(result.entity))
				{
					specializationBuffed = true;
				}

				// Stops early once every resource is found and, if specialization is checked, a
				// house has also been seen.
				if ((currentQueries.proximityBuffWorkAreaQuery.CheckSpecializationBuff == false || specializationBuffed) && resourcesToBuff == 0) break;
			}

			foreach (var kvp in resourceBuffOutputs)
			{
				if (buffedResources.Contains(kvp.Key))
					kvp.Value.SetBuffIndicatorActive(_initialUpdate);
				else
					kvp.Value.SetBuffIndicatorDisabled(_initialUpdate);
			}

			if (currentQueries.proximityBuffWorkAreaQuery.CheckSpecializationBuff)
			{
				if (specializationBuffed)
					specializationBuffOutput.SetBuffIndicatorActive(_initialUpdate);
				else
					specializationBuffOutput.SetBuffIndicatorDisabled(_initialUpdate);
			}
		}

		private void TryAddToBuffedResources(int resourceID, List<int> buffedResources, ref int resourcesCount)
		{
			// Decrements only the first time an ID is seen, so duplicates across results do not
			// count twice.
			if (buffedResources.Contains(resourceID) == false)
			{
				buffedResources.Add(resourceID);
				resourcesCount--;
			}
		}

		public override void PostCreateUI(object data = null)
		{
			base.PostCreateUI(data);

			// The zone subscription is made before the flag is cleared. After that, every callback
			// passes false.
			currentZoneID.SubscribeTo(this, OnZoneIDUpdate);

			_initialUpdate = false;
		}

		public override void OnDispose()
		{
			base.OnDispose();

			// All buff rows are returned before their references and dictionaries are cleared.
			currentQueries = null;

			ReturnAllProximityBuffs();
			resourceBuffOutputs = null;

			ReturnAllBuffTriggerBuffs();
			buffTriggerOutputs = null;

			if (storageBuffOutput != null)
			{
				UISpawner<UIBuffOutput>.ReturnUI(storageBuffOutput);
				storageBuffOutput = null;
			}

			if (streetBuffOutput != null)
			{
				UISpawner<UIBuffOutput>.ReturnUI(streetBuffOutput);
				streetBuffOutput = null;
			}

			if (specializationBuffOutput != null)
			{
				UISpawner<UIBuffOutput>.ReturnUI(specializationBuffOutput);
				specializationBuffOutput = null;
			}

			if (sameBuildingMalusOutput != null)
			{
				UISpawner<UIBuffOutput>.ReturnUI(sameBuildingMalusOutput);
				sameBuildingMalusOutput = null;
			}
		}

		private void OnZoneIDUpdate(int newZoneID)
		{
			// The subtitle is read from currentZoneID.Value, not from the newZoneID parameter.
			CancelUIUpdate();
			headerContent.SetSubTitle(zoneService.GetZoneMetaData(currentZoneID.Value).ZoneName);
		}

		protected override UIHeaderInspectorZone SetupHeader()
		{
			base.SetupHeader();
			
			// The header's close callback ends building mode through
			// buildingService.StopBuildingMode(true).
			headerContent.SetupUI(currentZoneID.Value, 0, localizationService.GetLocalization(buildingInfo.nameLocaHash), zoneService.GetZoneMetaData(currentZoneID.Value).ZoneName,
				() =>
				{
					buildingService.StopBuildingMode(true);
				});

			return headerContent;
		}

		public void Tick(float unscaledDeltaTime)
		{
			// The street check is skipped while the inspected entity is invalid.
			if (world.IsEntityValid(entity) == false) return;
			DoStreetBuffCheck(false);
		}

		private void DoStreetBuffCheck(bool instantUpdate)
		{
			if (streetBuffOutput != null)
			{
				var townCenter = roadsService.GetRoadConnectionToTownCenter(entity, ingameUIService.GetCurrentZoneForHUD().Value, true);

				// Active when the returned value is neither byte.MaxValue nor 0. For example, 3
				// gives active, while 0 or 255 give disabled.
				if (townCenter != byte.MaxValue && townCenter > 0)
					streetBuffOutput.SetBuffIndicatorActive(instantUpdate);
				else
					streetBuffOutput.SetBuffIndicatorDisabled(instantUpdate);
			}
		}
	}
}
