/*
 * Turns a held select-entities input into a box selection over the world. Tick, skipped while road
 * building, building mode or cell production mode is active, records the start point when the
 * input is performed, updates visuals while it is held, and ends the selection once it is released
 * after movement. OnSelectionStarted builds a building filter for the current HUD zone, and
 * OnSelectionChanged gathers vehicles inside the box or else the building nearest the start point.
 * OnSelectionEnded then hands the result to the select-entity service and resets the shared state.
 */
using System;
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.ECSFilter;
using Service.Input;
using Service.IngameUI;
using Service.Roads;
using Service.SelectEntity;
using Systems;
using UnityEngine;

namespace UserInterface
{
	public partial class UIWorldSelectionArea : UIBaseEZ2, IUITickable
	{
		[InjectService]
		private IInputService inputService;
		[InjectService]
		private ISelectEntityService selectEntityService;
		[InjectService]
		private IECSFilterService ecsFilterService;
		[InjectService]
		private IRoadsService roadsService;
		[InjectService]
		private Service.Building.IBuildingService buildingService;
		[InjectService]
		private IIngameUIService ingameUIService;
		[InjectService]
		private Service.EntityManager.IEntityManagerService entityManagerService;
		[InjectService]
		private Service.UI.IUIService uiService;

		/// <summary>
		/// Alpha is zeroed whenever a selection ends, and raycasts are turned off in OnInitialize
		/// so the box does not block pointer input.
		/// </summary>
		[SerializeField] private CanvasGroup selectionBoxVisuals;

		private RectTransform selectionBoxRectTransform;
		private InputServiceImpl.CurrentInputState inputState;
		/// <summary>
		/// Screen point where the press began; the building pick measures distance from here.
		/// </summary>
		private Vector2 startScreenPosition;
		private Vector2 startViewportPosition;
		private Vector2 lastViewportPosition;
		/// <summary>
		/// Reset to zero on end. After release, Tick only calls OnSelectionEnded while this is
		/// positive, so a release with no recorded movement ends nothing.
		/// </summary>
		private float moveDistance;
		private bool selectionActive;

		private const float MoveThreshold = 0.025f;

		private EcsFilter<FilterTransformComponent> vehiclesFilter;
		private EcsFilter<FilterTransformComponent> buildingsFilter;

		/// <summary>
		/// Recreated in OnEnable and set to null in OnDisable; kept across OnSelectionChanged calls
		/// and cleared when a selection ends.
		/// </summary>
		private System.Collections.Generic.List<int> vehiclesToSelect;
		/// <summary>
		/// Entity ID of the chosen building, where 0 (the default) doubles as "no building".
		/// </summary>
		private int buildingToSelect;

		//-----------------------------------------------------------------------------
		protected override void OnInitialize()
		{
			base.OnInitialize();

			selectionBoxRectTransform = selectionBoxVisuals.transform as RectTransform;
			selectionBoxVisuals.blocksRaycasts = false;
			// Hides the box at startup; selectionActive is still false, so only moveDistance and
			// alpha are reset.
			OnSelectionEnded();
		}

		//-----------------------------------------------------------------------------
		protected override void OnEnable()
		{
			base.OnEnable();

			// A new list and vehicle filter each time the component is enabled, matching OnDisable
			// dropping the list.
			vehiclesToSelect = new System.Collections.Generic.List<int>();
			vehiclesFilter   = ecsFilterService.GetVehiclesFilter();
		}

		//-----------------------------------------------------------------------------
		public void Tick(float unscaledDeltaTime)
		{
			// No box selection while any placement mode is active; inputState is not refreshed in
			// that case either.
			if (roadsService.GetBuildingModeActiveObservable().Value
			 || buildingService.GetBuildingModeActiveObservable().Value
			 || buildingService.IsCellProductionModeActive())
			{
				return;
			}

			inputState = inputService.GetCurrentInputState();

			if (inputState.selectEntities.performed)
			{
				// Started
				OnSelectionInitialized();
				// The press frame only records positions; held handling begins on the next tick.
				return;
			}

			if (inputState.selectEntities.held)
				UpdateVisuals();
			else if (moveDistance > 0)
				OnSelectionEnded();
		}

		//-----------------------------------------------------------------------------
		private void OnSelectionInitialized()
		{
			lastViewportPosition = startViewportPosition = UIManager.UICamera.ScreenToViewportPoint(inputState.pointerPosition);
			startScreenPosition  = inputState.pointerPosition;
		}

		//-----------------------------------------------------------------------------
		private void OnSelectionStarted()
		{
			selectionActive = true;
			int zoneID      = ingameUIService.GetCurrentZoneForHUD().Value;
			EZEcsWorld siloWorld = entityManagerService.GetZoneWorld(zoneID);
			// Filter over the HUD zone's world for entities with both BuildingCategoryComponent
			// and TransformComponent; OnSelectionEnded drops it again.
			buildingsFilter = siloWorld.Filter<BuildingCategoryComponent>()
			                         .Inc<TransformComponent>()
			                         .End<FilterTransformComponent>(512);
		}

		//-----------------------------------------------------------------------------
		private void OnSelectionChanged()
		{
			// Vehicle membership is updated incrementally against the box on each call, while the
			// building pick is recomputed from scratch.
			buildingToSelect = default;
			foreach ((int entity, FilterTransformComponent entityPackage) in vehiclesFilter)
			{
				Vector3 vec = UIManager.UICamera.WorldToScreenPoint(entityPackage.GetTransformComponent()._position);
				if (RectTransformUtility.RectangleContainsScreenPoint(selectionBoxRectTransform, vec, UIManager.UICamera))
				{
					if (!vehiclesToSelect.Contains(entity))
					{
						vehiclesToSelect.Add(entity);
					}
				}
				else if (vehiclesToSelect.Contains(entity))
				{
					vehiclesToSelect.Remove(entity);
				}
			}

			// Buildings count only when no vehicle is inside the box. Among buildings in the box,
			// the one projected nearest the start screen point wins; for example, distances of 40
			// and 15 pixels pick the second.
			if (vehiclesToSelect.Count == 0)
			{
				float closestDistance = float.MaxValue;
				int closestBuilding = default;
				foreach ((int entity, FilterTransformComponent entityPackage) in buildingsFilter)
				{
					Vector3 vec = UIManager.UICamera.WorldToScreenPoint(entityPackage.GetTransformComponent()._position);

					if (RectTransformUtility.RectangleContainsScreenPoint(selectionBoxRectTransform, vec, UIManager.UICamera))
					{
						// vec converts to Vector2, dropping depth, so only screen x and y count.
						float distance = Vector2.Distance(vec, startScreenPosition);
						if (distance < closestDistance)
						{
							closestDistance = distance;
							closestBuilding = entity;
						}
					}
				}
				buildingToSelect = closestBuilding;
			}
		}

		//-----------------------------------------------------------------------------
		private void OnSelectionEnded()
		{
			if (selectionActive)
			{
				// With Control held, SelectEntities receives the box's vehicles with true as its
				// second argument, even when the list is empty. Otherwise the vehicle count picks
				// many, single or deselect.
				bool isControlDown    = inputService.GetCurrentInputState().control.held;
				int  vehiclesSelected = vehiclesToSelect.Count;
				if (isControlDown)
				{
					selectEntityService.SelectEntities(vehiclesToSelect, true, updateInspector: true);
				}
				else if (vehiclesSelected > 1)
				{
					selectEntityService.SelectEntities(vehiclesToSelect, updateInspector: true);
				}
				else if (vehiclesSelected == 1)
				{
					selectEntityService.SelectEntity(vehiclesToSelect[0], updateInspector: true);
				}
				else
				{
					// The second argument is true only when no building was picked.
					selectEntityService.DeselectEntities(null, buildingToSelect == 0);
				}

				// select building instead when no vehicles are marked for selection
				if (vehiclesSelected == 0 && !isControlDown && buildingToSelect != 0)
				{
					selectEntityService.SelectEntity(buildingToSelect, updateInspector: true);
				}

				// Resetting here makes the next selection start with no vehicles and no building.
				buildingsFilter  = null;
				buildingToSelect = default;
				vehiclesToSelect.Clear();
				selectionActive = false;
			}

			moveDistance           = 0f;
			selectionBoxVisuals.alpha = 0f;
		}

		//-----------------------------------------------------------------------------
		protected override void OnDisable()
		{
			base.OnDisable();

			// selectionActive is cleared first, so OnSelectionEnded skips the branch that reads
			// the now-null vehiclesToSelect and selects nothing on disable.
			selectionActive  = false;
			vehiclesToSelect = null;
			OnSelectionEnded();
		}
	}
}
