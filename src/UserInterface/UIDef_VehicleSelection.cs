/*
 * Lets the player pick vehicles from a filtered list of units and passes the chosen entity IDs to
 * a callback. PreCreateUI takes two lists from CollectionPool and OnDispose clears and returns
 * them, so PreCreateUI has to run before CreateUI. The selection starts from the data's initial
 * vehicles and lives in selectedVehicles independently of the filter, so switching filters keeps
 * it. The assign button invokes onSelect with that list and closes the ingame "DynamicWindow"
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Pool;
using Components;
using GentlyUI.ModularUI;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.EntityManager;
using Service.Localization;
using Service.UI;
using Service.Unit;

namespace UserInterface
{
    public class UIDef_VehicleSelection : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;
        [InjectService] private IUnitService unitService;
        [InjectService] private IUIService uiService;
        [InjectService] private IEntityManagerService entityManagerService;
        
        private GMPooledScrollView scrollView;
        private Action<List<int>> onSelect;

        /// <summary>
        /// Units shown under the current filter; the pooled scroll view indexes into it.
        /// </summary>
        private List<int> allUnits;
        /// <summary>
        /// Chosen entity IDs, kept free of duplicates by the toggle callback.
        /// </summary>
        private List<int> selectedVehicles;
        private UISelectableVehicle prefab;

        public UIDef_VehicleSelection(UIDefinitionContainer container, object data = null) : base(container, data) { }

        private UISelectableVehicle Prefab
        {
            get
            {
                if (prefab == null)
                {
                    prefab = UIPrefabLoader.LoadUIElement("vehicleOutput_selectable").GetComponent<UISelectableVehicle>();
                }
                return prefab;
            }
        }

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);
            
            allUnits = CollectionPool<List<int>, int>.Get();
            selectedVehicles = CollectionPool<List<int>, int>.Get();
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            
            if (data is UIDef_VehicleSelectionData d)
            {
                onSelect = d.onSelect;
                
                // The IDs are copied, so the caller's list is not kept or changed; duplicates in
                // it are copied as they are.
                for (var index = 0; index < d.initialSelectedVehicles.Count; index++)
                {
                    int selectedVehicle = d.initialSelectedVehicles[index];
                    selectedVehicles.Add(selectedVehicle);
                } 

                AddLocalizedHeader(-1885572614);

                AddContent("content_footer");
                
                // Option order matches OnFilterChanged: 0 waiting, 1 assigned, 2 all.
                List<GMDropdown.DropdownOptionData> dropDownOptions = new List<GMDropdown.DropdownOptionData>();
                dropDownOptions.Add(new GMDropdown.DropdownOptionData(localizationService.GetLocalization(-518054492), UIData.UIIcons.GetIconSprite("vehicleWaiting")));
                dropDownOptions.Add(new GMDropdown.DropdownOptionData(localizationService.GetLocalization(1825360474), UIData.UIIcons.GetIconSprite("tradeRoute")));
                dropDownOptions.Add(new GMDropdown.DropdownOptionData(localizationService.GetLocalization(105713668), UIData.UIIcons.GetIconSprite("vehicle")));
                AddDropdown("dropdown_icon", 0, OnFilterChanged, dropDownOptions);
                
                // The scroll view starts with the count of the still empty list;
                // OnFilterChanged(0) below fills it.
                scrollView = AddPooledScrollView(Prefab, allUnits.Count,
                    OnUpdateItem, 3, 100);
               
                AddButton(AssignVehicles, localizationService.GetLocalization(340776683));
                
                EndContent();
                // Applies the default filter; this has to come after the scroll view exists,
                // because OnFilterChanged resizes it.
                OnFilterChanged(0);
            }
        }

        private void OnFilterChanged(int value)
        {
            allUnits.Clear();
            // The list is refilled from the unit service on every filter change, so it reflects
            // the current set of units.
            unitService.GetAllUnits(allUnits);
            if (value == 0) // Waiting Vehicles
            {
                EZInterWorld ecs = entityManagerService.GetInterWorld();
                
                // Iterating backwards keeps RemoveAt from shifting entries that have not been
                // checked yet. For example, with units [3, 8, 12] where only 8 has a trade route,
                // filter 0 leaves [3, 12] and filter 1 leaves [8].
                for (int i = allUnits.Count - 1; i >= 0; i--)
                {
                    int allUnitEntity = allUnits[i];
                    
                    if (ecs.HasTradeRouteComponent(allUnitEntity))
                    {
                        allUnits.RemoveAt(i);
                    }
                }
            }
            else if (value == 1) // Assigned Vehicles
            {
                EZInterWorld ecs = entityManagerService.GetInterWorld();
                
                for (int i = allUnits.Count - 1; i >= 0; i--)
                {
                    int allUnitEntity = allUnits[i];
                    
                    if (!ecs.HasTradeRouteComponent(allUnitEntity))
                    {
                        allUnits.RemoveAt(i);
                    }
                }
            }
            // Any value other than 0 or 1 keeps every unit.
            scrollView.UpdateItemCount(allUnits.Count);
        }
        
        private void AssignVehicles()
        {
            // The callback receives the pooled selectedVehicles list itself, not a copy.
            onSelect.Invoke(selectedVehicles);
            uiService.CloseView(CanvasType.Ingame, "DynamicWindow");
        }

        private void OnUpdateItem(UnityEngine.Behaviour item, int dataIndex)
        {
            // Rows are pooled and reused for different units, so the toggle state is set again
            // from selectedVehicles on each call. This keeps the selection visible while scrolling
            // and after filter changes.
            UISelectableVehicle uiElement = (UISelectableVehicle)item;
            int entity = allUnits[dataIndex];
            uiElement.Setup(entity);
            
            // handle initial value
            if (selectedVehicles.Contains(entity))
            {
                uiElement.SetInitialValue(true);
            }
            else
            {
                uiElement.SetInitialValue(false);
            }

            // The callback captures the entity rather than the index, so it still acts on the
            // right unit after the list has been filtered.
            uiElement.SetToggleCallback(isSelected =>
            {
                if (isSelected && !selectedVehicles.Contains(entity))
                {
                    selectedVehicles.Add(entity);
                }
                else if (!isSelected && selectedVehicles.Contains(entity))
                {
                    selectedVehicles.Remove(entity);
                }
            });
        }

        public override void OnDispose()
        {
            base.OnDispose();
            
            // The lists are cleared before they go back to the pool, and the fields are then set
            // to null so this view no longer holds them.
            allUnits.Clear();
            CollectionPool<List<int>, int>.Release(allUnits);
            allUnits = null;
            
            selectedVehicles.Clear();
            CollectionPool<List<int>, int>.Release(selectedVehicles);
            selectedVehicles = null;
        }
    }
}
