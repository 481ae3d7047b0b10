/*
 * Shows a world-space analytics marker above each qualifying building of the current zone for one
 * of three views: health and happiness, production or buffs. Each view owns one ECS filter with
 * in/out tracking, and Tick polls whichever filter is set. It spawns pooled markers for added
 * entities that pass that view's eligibility check and hides markers for removed ones. Changing
 * view or zone, or closing, returns the previous view's markers and resets the filters before new
 * ones are built. In the health view, a listener on the work-area query recomputes boost overrides
 * on the markers that fall inside the queried area.
 */
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.AnalyticsView;
using Service.Asset;
using Service.ECSFilter;
using Service.EntityManager;
using Service.UIBuildingAreaQuery;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Systems;
using static UserInterface.UIData;
using Uween;
using UnityEngine;

namespace UserInterface
{
	public partial class UIWorldView_Analytics : UIViewZone, IUITickable
	{

		[InjectService] private IECSFilterService ecsFilterService;
		[InjectService] private IEntityManagerService entityManagerService;
		[InjectService] private IUIBuildingAreaQueryService buildingAreaQueryService;
		[InjectService] private IAssetService assetService;

		/// <summary>
		/// Only the filter pair for the active view is non-null, and Tick skips null pairs, so
		/// nulling a pair stops all processing for that view.
		/// </summary>
		private EcsFilter<FilterTransformComponent> zoneBuffBuildings;
		private FilterInOutData filterInOut_zoneBuffBuildings;

		private EcsFilter<FilterTransformComponent> zoneProductionBuildings;
		private FilterInOutData filterInOut_zoneProductionBuildings;

		private EcsFilter<FilterTransformComponent> zoneDeBuffBuildings;
		private FilterInOutData filterInOut_zoneDeBuffBuildings;

		/// <summary>
		/// Fetched on open; InitializeOutputsForView and OnQueryChanged both read its work-area
		/// query.
		/// </summary>
		private IUIBuildingAreaQueryService.BuildingAreaQueryServiceData currentQueries;

		/// <summary>
		/// Filled through the out parameter in InitializeOutputsForView from the queried building's
		/// definition; OnQueryChanged iterates its trigger IDs.
		/// </summary>
		private BuffTriggerComponent buffTriggerComponent;

		/// <summary>
		/// True while OnQueryChanged is registered on the work-area query, so the listener is
		/// removed at most once and never registered twice.
		/// </summary>
		private bool hasQueryListener;

		/// <summary>
		/// Selects which marker cache ShowAnalyticsItem, HideAnalyticsItem and ReturnAll work on.
		/// </summary>
		private AnalyticsView currentView;

		public override string ViewType
		{
			get
			{
				return "AnalyticsView";
			}
		}

		protected override void OnInitializeView()
		{
			base.OnInitializeView();
			container = transform as RectTransform;
		}

		protected override void OnOpenViewStarted(object data = null)
		{
			// Must be fetched before OnDataReceived, which can build the health view and reads the
			// work-area query.
			currentQueries = buildingAreaQueryService.GetCurrentQueryData();

			OnDataReceived(data);

			// Close other views
			uiService.CloseView(CanvasType.IngameWorld, "Warnings");

			base.OnOpenViewStarted(data);
		}

		public override void BroadcastDataToView(object data)
		{
			base.BroadcastDataToView(data);

			OnDataReceived(data);
		}

		private void OnDataReceived(object data)
		{
			if (data is AnalyticsViewData analyticsView)
			{
				// A repeated view type is ignored unless forceUpdate is set.
				if (analyticsView.viewType != currentView || analyticsView.forceUpdate)
				{
					// Update data and view type
					InitializeOutputsForView(false, analyticsView.viewType);
					// Assigned only after the rebuild, because ReturnAll inside
					// InitializeOutputsForView picks the cache to empty from the old view.
					currentView = analyticsView.viewType;
				}
			}
		}

		protected override void OnCloseViewStarted()
		{
			base.OnCloseViewStarted();
			// On close, markers animate out instead of going straight back to the pool.
			ReturnAll(false);
		}

		/// <summary>
		/// Nulls all three filter pairs so Tick stops reacting to them, and unregisters the query
		/// listener if one is registered.
		/// </summary>
		private void ResetFilters()
		{
			filterInOut_zoneBuffBuildings = null;
			zoneBuffBuildings = null;

			filterInOut_zoneProductionBuildings = null;
			zoneProductionBuildings = null;

			filterInOut_zoneDeBuffBuildings = null;
			zoneDeBuffBuildings = null;

			if (currentQueries != null && currentQueries.workAreaQuery != null)
			{
				if(hasQueryListener)
				{
					currentQueries.workAreaQuery.RemoveListener(OnQueryChanged);
					hasQueryListener = false;
				}
			}
		}

		protected override void OnZoneChanged(int newZoneID)
		{
			// A zone switch returns the old markers instantly and rebuilds the same view for the
			// new zone.
			InitializeOutputsForView(true, currentView);
		}

		private void InitializeOutputsForView(bool zoneChanged, AnalyticsView newView)
		{
			ReturnAll(zoneChanged);

			// Order is important here, always reset before initialize
			ResetFilters();

			// Refreshed before the filters are built, so the filters and the later eligibility
			// checks read the new zone.
			currentZoneWorld = entityManagerService.GetZoneWorld(currentZoneID);

			if (newView == AnalyticsView.HealthAndHappiness)
			{
				zoneBuffBuildings = ecsFilterService.GetZoneBuffBuildingsForZone(currentZoneID);
				filterInOut_zoneBuffBuildings = zoneBuffBuildings.EnableInOut();

				if (currentQueries.workAreaQuery is not null)
				{
					// Removing the listener first keeps a single registration when this view is
					// rebuilt.
					if (hasQueryListener)
					{
						currentQueries.workAreaQuery.RemoveListener(OnQueryChanged);
						hasQueryListener = false;
					}

					// The query's entity is resolved to its own world; the listener is added only
					// when that world is the misc world and the entity's definition carries a
					// BuffTriggerComponent.
					if (EcsWorld.GetPackedWorld(currentQueries.workAreaQuery.Entity, true) is EZMiscWorld miscWorld)
					{
						EntityDefinitionComponent component = miscWorld.GetEntityDefinitionComponent(currentQueries.workAreaQuery.Entity);
						EntityDefinition entityDefinition = assetService.GetEntityDefinition(component.entityDefinitionID);

						if (entityDefinition.GetComponent(out buffTriggerComponent))
						{
							currentQueries.workAreaQuery.AddListener(OnQueryChanged);
							hasQueryListener = true;
						}
					}
				}

			} else if (newView == AnalyticsView.Production)
			{
				// Production buildings with a transform, selected by the given tag masks and
				// excluding those marked for destruction.
				zoneProductionBuildings = currentZoneWorld.Filter<ProductionComponent>().Inc<TransformComponent>().TagsSet(536870913ul).TagsNotSet(EntityTagBits.MARKED_FOR_DESTRUCTION).End<FilterTransformComponent>(512);
				filterInOut_zoneProductionBuildings = zoneProductionBuildings.EnableInOut();

			} else if (newView == AnalyticsView.Buffs)
			{
				// Buildings that have debuff, production and transform components, selected by the
				// given tag masks.
				zoneDeBuffBuildings = currentZoneWorld.Filter<DeBuffComponent>().Inc<ProductionComponent>().Inc<TransformComponent>().TagsSet(1ul).TagsNotSet(2251799813685377ul).End<FilterTransformComponent>(512);
				filterInOut_zoneDeBuffBuildings = zoneDeBuffBuildings.EnableInOut();
			}
		}

		/// <summary>
		/// For each health marker inside the query results, sums the boosts the queried building
		/// would newly grant and shows them as overrides; markers outside the results get their
		/// overrides cleared. Example: triggers [3, 5], trigger 3 active with count 1, and two
		/// triggerable buffs with ID 5 giving health 2, happiness 1 and health 1, happiness 0 give
		/// overrides of 3 health and 1 happiness.
		/// </summary>
		private void OnQueryChanged()
		{
			foreach (var kvp in happinessHealthItems)
			{
				int entity = kvp.Key;
				WorldUI_Analytics_HappinessHealth worldUI = kvp.Value;

				if (currentQueries.workAreaQuery.QueryResults.ContainsEntity(entity))
				{
					ZoneBuffComponent zoneBuffComponent = currentZoneWorld.GetZoneBuffComponent(entity);

					float totalHealthBoost = 0;
					float totalHappinessBoost = 0;
					for (int i = 0, count = buffTriggerComponent.buffTriggers.Count; i < count; i++)
					{
						int buffTrigger = buffTriggerComponent.buffTriggers[i];

						// Ignore when buffed
						if (zoneBuffComponent.activeTriggerableBuffs.TryGetValue(buffTrigger, out int currentlyBuffed) && currentlyBuffed > 0)
							continue;

						// Every triggerable buff with a matching ID is added, so several entries
						// for one trigger stack.
						for (int k = 0, count1 = zoneBuffComponent.triggerableBuffs.Length; k < count1; k++)
						{
							ZoneBuffComponent.TriggerableBuff triggerableBuffdd = zoneBuffComponent.triggerableBuffs[k];
							if (triggerableBuffdd.buffTriggerID == buffTrigger)
							{
								totalHealthBoost += triggerableBuffdd.buff.health;
								totalHappinessBoost += triggerableBuffdd.buff.happiness;
							}
						}
					}

					worldUI.SetOverrides(totalHealthBoost, totalHappinessBoost);

				} else
				{
					worldUI.ResetOverrides();
				}
			}
		}

		protected override void OnZoneMetaChanged(int zoneID)
		{

		}

		public void Tick(float unscaledDeltaTime)
		{
			// Each active filter is checked with its own eligibility rule.
			if (filterInOut_zoneBuffBuildings != null && filterInOut_zoneBuffBuildings.HasChanges)
			{
				CheckFilterInOut(filterInOut_zoneBuffBuildings, IsEntityEligible);
			}

			if (filterInOut_zoneProductionBuildings != null && filterInOut_zoneProductionBuildings.HasChanges)
			{
				CheckFilterInOut(filterInOut_zoneProductionBuildings, IsProductionBuildingEligible);
			}

			if (filterInOut_zoneDeBuffBuildings != null && filterInOut_zoneDeBuffBuildings.HasChanges)
			{
				CheckFilterInOut(filterInOut_zoneDeBuffBuildings, IsBuffBuildingEligible);
			}
		}

		/// <summary>
		/// Added entities are shown only if eligibleCheckMethod accepts them. Removed entities are
		/// hidden without a check, which does nothing for entities that never got a marker. Each
		/// queue is cleared after it is processed.
		/// </summary>
		private void CheckFilterInOut(FilterInOutData filter, Func<int, bool> eligibleCheckMethod)
		{
			if (filter.HasEntitiesInNewQueue())
			{
				foreach (int entity in filter.added)
				{
					if (eligibleCheckMethod.Invoke(entity))
					{
						ShowAnalyticsItem(entity);
					}
				}

				filter.ClearAddedQueue();
			}

			if (filter.HasEntitiesInRemovedQueue())
			{
				foreach (int entity in filter.removed)
				{
					HideAnalyticsItem(entity);
				}

				filter.ClearRemovedQueue();
			}
		}

		/// <summary>
		/// Eligible when production can be buffed; otherwise only if the building has a proximity
		/// component.
		/// </summary>
		private bool IsBuffBuildingEligible(int entity)
		{
			DeBuffComponent deBuffComponent = currentZoneWorld.GetDeBuffComponent(entity);
			if (!deBuffComponent.CanProductionBeBuffed())
			{
				if (!currentZoneWorld.HasBuildingProximityComponent(entity))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Excludes converters whose current recipe reports a negative UI output amount; buildings
		/// without a converter are eligible.
		/// </summary>
		private bool IsProductionBuildingEligible(int entity)
		{
			if (currentZoneWorld.HasConvertResourcesComponent(entity, out ConvertResourcesComponent convertResource))
			{
				if (convertResource.currentRecipe.GetOutputAmountForUI().Amount < 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Town centers get no health and happiness marker.
		/// </summary>
		private bool IsEntityEligible(int entity)
		{
			if (currentZoneWorld.HasTownCenterComponent(entity))
			{
				return false;
			}

			return true;
		}

		private void ShowAnalyticsItem(int entity)
		{
			if (currentView == AnalyticsView.HealthAndHappiness)
			{
				WorldUI_Analytics_HappinessHealth worldUI = SpawnItem<WorldUI_Analytics_HappinessHealth>(entity, happinessHealthItemPath, container, happinessHealthItems);
				// Clears overrides left on a reused marker.
				worldUI.ResetOverrides();

			} else if (currentView == AnalyticsView.Production)
			{
				SpawnItem<WorldUI_Analytics_Production>(entity, productionItemPath, container, productionItems);

			} else if (currentView == AnalyticsView.Buffs)
			{
				SpawnItem<WorldUI_Analytics_Buffs>(entity, buffItemPath, container, buffItems);
			}
		}

		/// <summary>
		/// Reuses the cached marker for the entity if there is one, so each entity has at most one
		/// marker. A new marker is spawned from the pool, cached and starts with
		/// AllowToShow(false). Setup runs on every call with the entity's current position.
		/// </summary>
		private T SpawnItem<T>(int entity, string path, RectTransform container, Dictionary<int, T> cache) where T : WorldUI
		{
			var transform = currentZoneWorld.GetTransformComponent(entity);

			T worldUI;
			if (!cache.TryGetValue(entity, out worldUI))
			{
				worldUI = UISpawner<T>.SpawnUI(path, container);
				cache.Add(entity, worldUI);
				worldUI.AllowToShow(false);
			}

			worldUI.Setup(entity, transform._position);
			return worldUI;
		}

		private void HideAnalyticsItem(int entity)
		{
			if (currentView == AnalyticsView.HealthAndHappiness)
			{
				HideItem<WorldUI_Analytics_HappinessHealth>(entity, happinessHealthItems);

			} else if (currentView == AnalyticsView.Production)
			{
				HideItem<WorldUI_Analytics_Production>(entity, productionItems);

			} else if (currentView == AnalyticsView.Buffs)
			{
				HideItem<WorldUI_Analytics_Buffs>(entity, buffItems);
			}
		}

		/// <summary>
		/// Removal from the cache and return to the pool wait for the hide animation's callback, so
		/// the entry stays cached while it animates.
		/// </summary>
		private void HideItem<T>(int entity, Dictionary<int,T> cache) where T : WorldUI
		{
			if (cache.TryGetValue(entity, out T worldUI))
			{
				worldUI.OnReturn();
				worldUI.HideAnimated(false, () =>
				{
					UISpawner<T>.ReturnUI(worldUI);
					_ = cache.Remove(entity);
				});
			}
		}

		/// <summary>
		/// Only the cache of currentView is emptied: the instant path returns markers straight to
		/// the pool, and the other path animates each one out.
		/// </summary>
		private void ReturnAll(bool instant)
		{
			ResetFilters();

			if (instant)
			{
				if(currentView == AnalyticsView.HealthAndHappiness)
				{
					ReturnAllImmediately(happinessHealthItems);

				} else if (currentView == AnalyticsView.Production)
				{
					ReturnAllImmediately(productionItems);

				} else if (currentView == AnalyticsView.Buffs)
				{
					ReturnAllImmediately(buffItems);
				}

			} else
			{
				if (currentView == AnalyticsView.HealthAndHappiness)
				{
					ReturnAll(happinessHealthItems);

				} else if (currentView == AnalyticsView.Production)
				{
					ReturnAll(productionItems);

				} else if (currentView == AnalyticsView.Buffs)
				{
					ReturnAll(buffItems);
				}
			}
		}

		private void ReturnAll<T>(Dictionary<int, T> cache) where T : WorldUI
		{
			// Keys are copied because HideItem's callback removes entries from the same
			// dictionary.
			foreach (int entity in cache.Keys.ToList())
			{
				HideItem(entity, cache);
			}
		}

		/// <summary>
		/// Returns every marker to the pool without animation and empties the cache.
		/// </summary>
		private void ReturnAllImmediately<T>(Dictionary<int, T> cache) where T : WorldUI
		{
			foreach (T worldUI in cache.Values)
			{
				UISpawner<T>.ReturnUI(worldUI);
			}

			cache.Clear();
		}

		/// <summary>
		/// Prefab paths and per-view marker caches keyed by entity.
		/// </summary>
		private string productionItemPath = Path.Join("UI", "Elements", "worldInfo_analytics_production");
		private Dictionary<int, WorldUI_Analytics_Production> productionItems = new();
		private string happinessHealthItemPath = Path.Join("UI", "Elements", "worldInfo_analytics_happinessHealth");
		private Dictionary<int, WorldUI_Analytics_HappinessHealth> happinessHealthItems = new();
		private string buffItemPath = Path.Join("UI", "Elements", "worldInfo_analytics_buffs");
		private Dictionary<int, WorldUI_Analytics_Buffs> buffItems = new();
		private RectTransform container;

		public override void ResetView()
		{
			base.ResetView();
			// A view reset returns markers instantly, without animation.
			ReturnAll(true);
		}

	}
}
