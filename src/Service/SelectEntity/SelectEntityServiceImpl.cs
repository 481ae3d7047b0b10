/*
 * Keeps track of what the player has selected. Selection is marked with the TAG_SEL tag and a
 * Selected highlight on ECS entities. A single selected non-object entity is remembered in
 * currentSelectedEntity, and the interzone selected-units filter counts every entity carrying the
 * tag. Selecting or deselecting also handles related entities, such as ruin visual children and a
 * building's construction timer entity. After changes, UpdateInspector opens the single-entity or
 * multi-unit inspector, or closes it, and plays a select bark. EntityBelowPointer raycasts at most
 * once until Tick clears its cache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Framework;
using Framework.Services;
using Leopotam.EcsLite;
using Service.Audio;
using Service.EntityManager;
using Service.GameplayCamera;
using Service.Serializer;
using Service.UI;
using Service.ZoneState;
using Systems;
using UserInterface;
using Data;
using UnityEngine;
using Service.ECSFilter;
using Utils;
using Logger = Framework.Logger;

namespace Service.SelectEntity
{
	public class SelectEntityServiceImpl : ISelectEntityService
	{
		[InjectService] private IGameplayCameraService gameplayCameraService;
		[InjectService] private IAudioService audioService;
		[InjectService] private IUIService uiService;
		[InjectService] private IECSFilterService ecsFilterService;
		[InjectService] private IEntityManagerService entityManagerService;

		private object data;

		/// <summary>
		/// Cache flag for EntityBelowPointer. Tick and OnNewSession reset it, so repeated calls in
		/// one frame reuse a single raycast.
		/// </summary>
		private bool checkedThisFrame;

		private bool validEntityBelowPointer;
		private int entityBelowPointer;
		private int hoverEntity;
		/// <summary>
		/// Holds only a non-object entity selected as the single selection. It is null when an
		/// object is selected, when the inspector shows several units, or when nothing is selected.
		/// </summary>
		private int? currentSelectedEntity;

		public async Task InitializeAsync()
		{
			data = new object();
			await Task.Yield();
		}

		public void OnNewSession()
		{
			checkedThisFrame = false;
		}

		public void OnQuit()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			// Strips TAG_SEL from every zone and inter-area entity, so no entity starts out
			// selected after a save game loads.
			entityManagerService.RemoveTagForEntitiesInAllZones(MWAGlobal.TAG_SEL);
			entityManagerService.RemoveTagForEntitiesInInterArea(MWAGlobal.TAG_SEL);

			await Task.Yield();
		}

		public bool EntityBelowPointer(out int entity)
		{
			if (checkedThisFrame)
			{
				// Later calls in the same frame return the cached result even if the pointer has
				// moved.
				entity = entityBelowPointer;
				return validEntityBelowPointer;
			}

			Ray ray = gameplayCameraService.CreateRayAtPointer();
			if (Physics.Raycast(ray, out RaycastHit hit))
			{
				var view = hit.collider.GetComponent<UnityEntity>();
				if (view != null)
				{
					// entityBelowPointer is updated only when the hit collider has a UnityEntity.
					// After a miss, or a hit without one, entity still holds the previous ID, so
					// callers must rely on the return value.
					entityBelowPointer = view.GetEntity();
					// The view can point at an entity that has since been destroyed, so validity
					// is checked in that entity's packed world.
					if (!EcsWorld.GetPackedWorld(entityBelowPointer, false).IsEntityValid(entityBelowPointer))
					{
						validEntityBelowPointer = false;
					}
					else
					{
						validEntityBelowPointer = true;
					}
				}
				else
				{
					validEntityBelowPointer = false;
				}
			}
			else
			{
				validEntityBelowPointer = false;
			}

			checkedThisFrame = true;
			entity = entityBelowPointer;
			return validEntityBelowPointer;
		}

		/// <summary>
		/// This WILL set the unit's SEL component, and highlight it.
		///
		/// Multi select is available (addToCurrentSelection = true)
		/// </summary>
		/// <param name="entity"></param>
		public void SelectEntity(int entity, bool focusWithCamera = false, bool addToCurrentSelection = false, bool updateInspector = true)
		{
			IGlobalEcsWorld world = EcsUtils.GetGlobalEcsWorld(entity);

			if (!world.IsEntityValid(entity))
			{
				Logger.Warning($"Tried to select invalid entity:[{entity}]");
				return;
			}

			// if already selected stop
			bool isSelected = world.HasTagAll(entity, MWAGlobal.TAG_SEL);
			// isSelected was read before this call, and the clicked entity is on the keep list. A
			// re-click on an already selected entity therefore leaves it selected and only
			// refreshes the inspector.
			if (!addToCurrentSelection)
			{
				List<int> entitiesToKeep = new List<int>();
				entitiesToKeep.Add(entity);
				DeselectEntities(entitiesToKeep, false);
			}

			if (isSelected)
			{
				// maybe another select, update UI to show anything valid selected
				if (updateInspector)
				{
					UpdateInspector();
				}

				return;
			}

			// The redirect that follows means the parent, not the hit visual, receives the tag and
			// becomes currentSelectedEntity.
			EZInterWorld interWorld = world as EZInterWorld;
			if (interWorld != null)
			{
				// update selection entity to any visual entities that are children of it
				if (interWorld.HasRuinVisualComponent(entity, out RuinVisualComponent ruinVisualComponent) && MWAGlobal.IsEntityValid(ruinVisualComponent.parent))
				{
					entity = ruinVisualComponent.parent;
				}
			}
			else
			{
				// update selection entity to any visual entities that are children of it
				if (world.HasParentComponent(entity, out ParentComponent parentComponent) && MWAGlobal.IsEntityValid(parentComponent.parentEntity))
				{
					entity = parentComponent.parentEntity;
				}
			}

			// A ruin parent selects each child visual that allows highlighting. Otherwise a
			// building under construction also selects its construction timer entity; an ID of 0
			// means there is none.
			if (interWorld != null && interWorld.HasRuinVisualParentComponent(entity, out RuinVisualParentComponent ruinVisualParentComponent))
			{
				foreach (int child in ruinVisualParentComponent.children)
				{
					if (!interWorld.GetRuinVisualComponent(child).noHighlighting)
					{
						Select(child, world);
					}
				}
			}
			else
			{
				EZEcsWorld ezWorld = world as EZEcsWorld;
				if (ezWorld != null && ezWorld.HasBuildingConstructionComponent(entity, out BuildingConstructionComponent constructionComponent) && constructionComponent.constructionTimerEntity != 0)
				{
					Select(constructionComponent.constructionTimerEntity, world);
				}
			}

			Select(entity, world);

			// Objects are not stored as the current selection. GetCurrentSelectedEntity then falls
			// back to the selected-units filter for them.
			if (world.HasTagAll(entity, MWAGlobal.TAG_OBJECT))
			{
				currentSelectedEntity = null;
			}
			else
			{
				currentSelectedEntity = entity;
			}
			

			if (updateInspector)
			{
				UpdateInspector(focusWithCamera);
			}

		}

		/// <summary>
		/// This WILL reset the unit's SEL component, and DEhighlight it.
		/// This will also tidy up associated child entities (buildings under construction, ruins, etc.)
		/// </summary>
		/// <param name="entity"></param>
		public void DeselectEntity(int entity, bool updateInspector = true)
		{
			IGlobalEcsWorld world = EcsUtils.GetGlobalEcsWorld(entity);
			if (world == null)
			{
				return;
			}

			// if it is already deselected then skip
			if (!world.HasTagAll(entity, MWAGlobal.TAG_SEL))
			{
				return;
			}

			EZInterWorld interWorld = world as EZInterWorld;
			// Mirrors SelectEntity: ruin children and the construction timer entity lose their tag
			// along with the entity.
			if (interWorld != null && interWorld.HasRuinVisualParentComponent(entity, out RuinVisualParentComponent ruinVisualParentComponent))
			{
				foreach (int child in ruinVisualParentComponent.children)
				{
					Deselect(world, child);
				}
			}
			else
			{
				EZEcsWorld ezWorld = world as EZEcsWorld;
				if (ezWorld != null && ezWorld.HasBuildingConstructionComponent(entity, out BuildingConstructionComponent constructionComponent) && constructionComponent.constructionTimerEntity != 0)
				{
					Deselect(world, constructionComponent.constructionTimerEntity);
				}
			}

			// Deselect removes only TAG_SEL and leaves any HighlightingComponent that Select set.
			Deselect(world, entity);

			// The stored selection is cleared only when it is this entity, so deselecting some
			// other entity keeps it.
			if (currentSelectedEntity != null &&currentSelectedEntity == entity)
			{
				currentSelectedEntity = null;
			}

			if (updateInspector)
			{
				UpdateInspector();
			}
			
			
			
		}

		/// <summary>
		/// This adds all entities to the highlight and sets the inspector to the first entity.
		/// Overrides existing selections
		/// </summary>
		/// <param name="entities"></param>
		/// <param name="updateInspector"></param>
		public void SelectEntities(List<int> entities, bool addToCurrentSelection = false, bool updateInspector = true)
		{
			// Every entity is selected in the inter world. DeselectEntities gets the new list as
			// its ignore list, so entities already selected and also in the list stay selected.
			// currentSelectedEntity is not set here, so UpdateInspector depends on the filter.
			EZInterWorld interWorld = entityManagerService.GetInterWorld();
			DeselectEntities(entities, false);
			
			for (int i = 0, iMax = entities.Count; i < iMax; ++i)
			{
				var entity = entities[i];
				Select(entity, interWorld);	
			}

			if (updateInspector)
			{
				UpdateInspector();
			}
		}

		/// <summary>
		/// Deselects all existing entities
		/// </summary>
		/// <param name="entitiesToIgnore"></param>
		public void DeselectEntities(List<int> entitiesToIgnore = null, bool updateInspector = true)
		{
			// The stored single selection is deselected first. The loop below catches every other
			// entity still counted by the selected-units filter.
			if (currentSelectedEntity != null)
			{
				if (entitiesToIgnore == null || !entitiesToIgnore.Contains((int)currentSelectedEntity))
				{
					DeselectEntity((int)currentSelectedEntity, false);
				}
			}

			foreach (var entity in ecsFilterService.GetInterzoneSelectedUnitsFilter())
			{
				int e = entity.Item1;
				if (entitiesToIgnore == null || !entitiesToIgnore.Contains(e))
				{
					DeselectEntity(e, false);
				}
			}

			if (updateInspector)
			{
				UpdateInspector();
			}
		}

		private void UpdateInspector(bool focusWithCamera = false)
		{
			// More than one selected entity opens the multi-unit inspector and clears the single
			// selection. The bark is chosen from the first raw entity in the filter.
			if (ecsFilterService.GetInterzoneSelectedUnitsFilter().GetEntitiesCount() > 1)
			{
				uiService.ClearCurrentInspectedEntity();
				
				int entity = ecsFilterService.GetInterzoneSelectedUnitsFilter().GetRawEntities()[0];
				EcsWorld world = EcsWorld.GetPackedWorld(entity);
				
				currentSelectedEntity = null;
				uiService.OpenView(CanvasType.Ingame, "Inspector",  typeof(UIDef_Inspector_MultipleUnits), true);
				
				// play a select bark for the city, if one exists
				if (world.HasTagAll(entity, (MWAGlobal.TAG_OBJECT | MWAGlobal.TAG_SELCITY)))
				{
					audioService.PlayBarkByEntity(635460309, entity);
				}
				else if (world.HasTagAll(entity, MWAGlobal.TAG_OBJECT))
				{
					audioService.PlayBarkByEntity(-1393516835, entity);
				}
			}
			else if (GetCurrentSelectedEntity(out int ent))
			{
				EcsWorld world = EcsWorld.GetPackedWorld(ent);
				uiService.OpenUIForEntity(ent, focusWithCamera);

				// play a select bark for the city, if one exists
				if (world.HasTagAll(ent, (MWAGlobal.TAG_OBJECT | MWAGlobal.TAG_SELCITY)))
				{
					audioService.PlayBarkByEntity(-1253753045, ent);
				}
				else if (world.HasTagAll(ent, MWAGlobal.TAG_OBJECT))
				{
					audioService.PlayBarkByEntity(-1157972357, ent);
				}
			}
			else
			{
				currentSelectedEntity = null;
				uiService.CloseInspector();
			}
		}
		
		// also handles the actual selection
		private void Select(int entity, IGlobalEcsWorld world)
		{
			// add SEL
			world.AddTag(entity, MWAGlobal.TAG_SEL);

			// if an object then dont highlight
			if (!world.HasTagAll(entity, MWAGlobal.TAG_OBJECT))
			{
				// handle highlighting
				if (world.HasHighlightingComponent(entity))
				{
					// Whether the highlight already exists or is added, it is set to Selected at
					// full alpha. The changed flag is raised so the highlight change is detected.
					ref HighlightingComponent hc = ref world.GetHighlightingComponent(entity);
					hc.color = HighlightingComponent.HighlightingColor.Selected;
					hc.alpha = 1;
					// mark the highlight as having a value change (assuming the shading recalculates if it senses a value change and not just by existence)
					world.GetOrAddChangedComponent(entity).MarkAsChanged(ChangedComponent.FLAG_HIGHLIGHT);
				}
				else
				{
					ref HighlightingComponent hc = ref world.AddHighlightingComponent(entity);
					hc.color = HighlightingComponent.HighlightingColor.Selected;
					hc.alpha = 1;
					world.GetOrAddChangedComponent(entity).MarkAsChanged(ChangedComponent.FLAG_HIGHLIGHT);
				}
			}
		}

		private void Deselect(IGlobalEcsWorld world, int visualEntity)
		{
			world.RemoveTag(visualEntity, MWAGlobal.TAG_SEL);
		}
		
		public void Tick()
		{
			// Clears the raycast cache so the next EntityBelowPointer call raycasts again.
			checkedThisFrame = false;
		}

		private void RemoveHoverHighlighting(int entity)
		{
			if (!EcsWorld.IsPackedEntityAlive(entity))
			{
				return;
			}

			IGlobalEcsWorld world = EcsUtils.GetGlobalEcsWorld(entity);

			if (!world.IsEntityValid(entity))
			{
				return;
			}

			// handle the highlighting
			if (world.HasHighlightingComponent(entity) &&
			    world.GetHighlightingComponent(entity).color == HighlightingComponent.HighlightingColor.HOVERED)
			{
				world.DelHighlightingComponent(entity);
			}
		}

		private void AddHoverHighlighting(int entity, IGlobalEcsWorld world)
		{
			// Adds the hover highlight only when the entity has no highlight, so it never replaces
			// a Selected one.
			if (!world.HasHighlightingComponent(entity))
			{
				ref HighlightingComponent hc = ref world.AddHighlightingComponent(entity);
				hc.alpha = 1;
				hc.color = HighlightingComponent.HighlightingColor.HOVERED;
			}
		}

		public bool GetCurrentSelectedEntity(out int entity)
		{
			if (currentSelectedEntity != null)
			{
				// A stored entity that is no longer valid is logged and then ignored in favour of
				// the filter fallback.
				if (!MWAGlobal.IsEntityValid((int) currentSelectedEntity))
				{
					Debug.LogWarning("Seems we stored a selected entity that is no longer valid [" +
					                 (int) currentSelectedEntity + "]! Tell Jordan!");
				}
				else
				{
					entity = (int) currentSelectedEntity;
					return true;
				}
			}

			//more expensive one as last resort
			var entities = ecsFilterService.GetInterzoneSelectedUnitsFilter();
			// The fallback succeeds only when exactly one entity is selected. Zero or several
			// selected entities return false with entity set to 0.
			if (entities.GetEntitiesCount() == 1)
			{
				entity = entities.GetRawEntities()[0];
				return true;
			}

			entity = 0;
			return false;
		}

		public void OnExitSession()
		{
		}
		
	}
}
