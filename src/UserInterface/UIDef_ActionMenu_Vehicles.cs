/*
 * Keeps a horizontal pooled scroll view of unit entities in step with an ECS filter over the
 * inter-world. CreateUI builds the filter with in/out tracking and takes a pooled list. Each Tick
 * moves the filter's added and removed entities into that list and, if anything changed, updates
 * the scroll view's item count, so that OnUpdateItem binds toggles to allUnits[dataIndex].
 * OnDispose returns the list to the pool.
 */
using System.Collections.Generic;
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.ECSFilter;
using Service.EntityManager;
using UnityEngine;
using UnityEngine.Pool;

namespace UserInterface
{
	public class UIDef_ActionMenu_Vehicles : UIDefinitionEZ2, IUITickable
	{
		[InjectService]
		private IECSFilterService filterService;

		[InjectService]
		private IEntityManagerService entityManagerService;

		private GMPooledScrollView pooledScrollView;

		private UIVehicleToggle prefab;

		private EcsFilter<NoFilterData> allUnitsFilter;

		private FilterInOutData allUnitsFilter_InOut;

		/// <summary>
		/// Unit entity IDs in insertion order, which is also the display order. The list is pooled
		/// and released in OnDispose.
		/// </summary>
		private List<int> allUnits;

		private UIVehicleToggle Prefab
		{
			get
			{
				if (prefab == null)
				{
					prefab = UIPrefabLoader.LoadUIElement("toggle_vehicleMenu").GetComponent<UIVehicleToggle>();
				}
				return prefab;
			}
		}

		public UIDef_ActionMenu_Vehicles(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);
			allUnits = CollectionPool<List<int>, int>.Get();
			EZInterWorld interWorld = entityManagerService.GetInterWorld();
			allUnitsFilter = interWorld.Filter<UnitComponent>().TagsSet(37uL).End(512);
			// In/out tracking provides the added and removed queues that Tick consumes.
			allUnitsFilter_InOut = allUnitsFilter.EnableInOut();
			pooledScrollView = AddHorizontalPooledScrollView<UIVehicleToggle>(Prefab, 0, OnUpdateItem, 1, 50);
			pooledScrollView.SetCellSize(100f, 150f);
			// Negative spacing makes neighbouring cells overlap by one unit.
			pooledScrollView.ItemContainer.spacing = Vector2.one * -1f;
			pooledScrollView.AutoAdjustToScrollviewSettings();
		}

		public void Tick(float unscaledDeltaTime)
		{
			// After OnDispose, allUnits and the filter data are null, so a late tick has to stop
			// here.
			if (IsDisposed)
			{
				return;
			}
			bool unitsChanged = false;
			if (allUnitsFilter_InOut.HasChanges)
			{
				if (allUnitsFilter_InOut.HasEntitiesInNewQueue())
				{
					foreach (int addedUnit in allUnitsFilter_InOut.added)
					{
						allUnits.Add(addedUnit);
					}
					// The queue is cleared after it is consumed, so the same IDs are not added
					// again on the next tick.
					allUnitsFilter_InOut.ClearAddedQueue();
					unitsChanged = true;
				}
				if (allUnitsFilter_InOut.HasEntitiesInRemovedQueue())
				{
					foreach (int removedUnit in allUnitsFilter_InOut.removed)
					{
						// List.Remove scans the list and removes the first matching ID.
						allUnits.Remove(removedUnit);
					}
					allUnitsFilter_InOut.ClearRemovedQueue();
					unitsChanged = true;
				}
			}
			// The count is pushed only when a queue had entries. Example: one unit added and one
			// removed in the same tick keeps the count at 3, but it is still pushed.
			if (unitsChanged)
			{
				pooledScrollView.UpdateItemCount(allUnits.Count);
			}
		}

		private void OnUpdateItem(Behaviour item, int dataIndex)
		{
			UIVehicleToggle vehicleToggle = (UIVehicleToggle)(object)item;
			int entity = allUnits[dataIndex];
			vehicleToggle.Setup(entity);
		}

		public override void OnDispose()
		{
			base.OnDispose();
			allUnits.Clear();
			CollectionPool<List<int>, int>.Release(allUnits);
			allUnits = null;
			allUnitsFilter = null;
			allUnitsFilter_InOut = null;
		}
	}
}
