/*
 * Shows an eye marker over each blueprint building in the current zone. A filter with in/out
 * tracking is set up on each zone change. Tick forwards its added and removed queues to
 * AddBlueprintBuilding and RemoveBlueprintBuilding, which keep one pooled marker per entity in
 * blueprintBuildings.
 */
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.ECSFilter;
using Service.EntityManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Systems;
using static UserInterface.UIData;
using Uween;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
	public partial class UIWorldView_Blueprints : UIViewZone, IUITickable
	{
		[InjectService] private IECSFilterService ecsFilterService;
		[InjectService] private IEntityManagerService entityManagerService;

		[SerializeField] private RectTransform worldWarningsContainer;
		private EcsFilter<FilterTransformComponent> blueprintBuildingsFilter;
		private FilterInOutData filterInOut_blueprintBuildingsFilter;
		private string worldBlueprintUIPath = Path.Join("UI", "Elements", "worldInfo_blueprint");
		private Dictionary<int, WorldUI_Blueprint> blueprintBuildings = new Dictionary<int, WorldUI_Blueprint>();

		public override string ViewType
		{
			get
			{
				return "Blueprints";
			}
		}

		protected override void OnCloseViewStarted()
		{
			base.OnCloseViewStarted();
			ResetBlueprintBuildings(false);
			// Nulling the filter stops Tick from processing further changes.
			blueprintBuildingsFilter = null;
		}

		public void Tick(float unscaledDeltaTime)
		{
			if (blueprintBuildingsFilter != null && filterInOut_blueprintBuildingsFilter.HasChanges)
			{
				OnBlueprintBuildingsFilterChanged();
			}
		}

		protected override void OnZoneChanged(int newZoneID)
		{
			// Set before UpdateInfo so AddBlueprintBuilding reads transforms from the new zone.
			currentZoneWorld = entityManagerService.GetZoneWorld(currentZoneID);
			UpdateInfo();
		}

		protected override void OnZoneMetaChanged(int zoneID)
		{
			
		}

		private void UpdateInfo()
		{
			var zoneMeta = zoneService.GetZoneMetaData(currentZoneID);

			// Blueprint buildings
			ResetBlueprintBuildings(true);
			blueprintBuildingsFilter = ecsFilterService.GetBlueprintBuildingsFilterForZone(currentZoneID);
			filterInOut_blueprintBuildingsFilter = blueprintBuildingsFilter.EnableInOut();
		}

		private void OnBlueprintBuildingsFilterChanged()
		{
			ProcessFilterChanged(filterInOut_blueprintBuildingsFilter, AddBlueprintBuilding, RemoveBlueprintBuilding);
		}

		/// <summary>
		/// Added entities are handled before removed ones, and each queue is cleared once
		/// processed.
		/// </summary>
		private void ProcessFilterChanged(FilterInOutData filterInOutData, System.Action<int> addMethod, System.Action<int> removeMethod)
		{
			if (filterInOutData.HasEntitiesInNewQueue())
			{
				foreach (int entity in filterInOutData.added)
				{
					addMethod.Invoke(entity);
				}
				filterInOutData.ClearAddedQueue();
			}

			if (filterInOutData.HasEntitiesInRemovedQueue())
			{
				foreach (int entity in filterInOutData.removed)
				{
					removeMethod.Invoke(entity);
				}

				filterInOutData.ClearRemovedQueue();
			}
		}

		private void AddBlueprintBuilding(int entity)
		{
			TransformComponent transform = currentZoneWorld.GetTransformComponent(entity);

			WorldUI_Blueprint warning;
			// A new marker is set up once with its position and the eye icon, then hidden; an
			// existing marker is only shown again, without a new Setup.
			if (!blueprintBuildings.TryGetValue(entity, out warning))
			{
				warning = UISpawner<WorldUI_Blueprint>.SpawnUI(worldBlueprintUIPath, worldWarningsContainer);
				blueprintBuildings.Add(entity, warning);
				warning.Setup(entity, currentZoneWorld, transform._position, UIIcons.GetIconSprite("eye"));
				warning.AllowToShow(false);
			}

			warning.AllowToShow(true);
		}

		private void RemoveBlueprintBuilding(int entity)
		{
			if (blueprintBuildings.TryGetValue(entity, out WorldUI_Blueprint worldUI))
			{
				// The entry stays in the cache until the hide animation finishes.
				worldUI.HideAnimated(false, () =>
				{
					UISpawner<WorldUI_Blueprint>.ReturnUI(worldUI);
					blueprintBuildings.Remove(entity);
				});
			}
		}

		private void ResetBlueprintBuildings(bool instant)
		{
			if (instant)
			{
				ReturnCollectionInstant(ref blueprintBuildings);

			} else
			{
				// Keys are copied because RemoveBlueprintBuilding's callback removes entries from
				// the dictionary being enumerated.
				List<int> itemsToReturn = blueprintBuildings.Keys.ToList();
				ReturnCollection(ref itemsToReturn, RemoveBlueprintBuilding);
			}
		}

		private void ReturnCollectionInstant<T>(ref Dictionary<int, T> collection) where T : WorldUI
		{
			foreach (T worldUI in collection.Values)
			{
				UISpawner<T>.ReturnUI(worldUI);
			}

			collection.Clear();
		}

		private void ReturnCollection(ref List<int> itemsToReturn, System.Action<int> returnMethod)
		{
			for (int j = 0, count = itemsToReturn.Count; j < count; j++)
			{
				int item = itemsToReturn[j];
				returnMethod.Invoke(item);
			}
		}

		public override void ResetView()
		{
			base.ResetView();
			// A view reset returns all markers to the pool at once.
			ResetBlueprintBuildings(true);
		}

	}
}
