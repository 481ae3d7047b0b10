/*
 * Builds the expeditions page of the debug menu. CreateUI reads every POI from the POI service and
 * stops with a message if there are none. Otherwise it adds two buttons that flip event-service
 * global variables between 0 and 1, and a pooled scroll view with one button per POI, sorted by
 * asset name. UpdatePOISearchScrollView fills each pooled button from expeditionMetaDatas by
 * index, so the list is sorted before the scroll view is created. A last button, added only when
 * an active expedition with POI data exists, logs that POI's local variables.
 */
using Framework;
using Service.Asset;
using System.Collections.Generic;
using Service.Expedition;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Service.ExpeditionInput;
using Service.EntityManager;
using Service.POI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using TMPro;
using Service.GameplayCamera;
using Service.EventService;

namespace UserInterface.DebugUI
{
    public class UIDef_DebugMenu_Expeditions : UIDebugMenu
    {
        [Framework.Services.InjectService]
        private IExpeditionService expeditionService;
        [Framework.Services.InjectService]
        private IAssetService assetService;
        [Framework.Services.InjectService]
        private IExpeditionInputService expeditionInputService;
        [Framework.Services.InjectService]
        private IEntityManagerService entityManagerService;
        [Framework.Services.InjectService]
        private IPOIService poiService;
        [Framework.Services.InjectService]
        private IEntityManagerService entityManager;
        [Framework.Services.InjectService]
        private IGameplayCameraService gameplayCameraService;
        [Framework.Services.InjectService]
        private IEventService eventService;

        /// <summary>
        /// These are global variable names in the event service; any value above 0 counts as
        /// locked.
        /// </summary>
        static string EXPEDITION_LOCK = "LockExpeditions";
        static string BRIDGES_LOCK = "LockBridges";

        /// <summary>
        /// Filled in CreateUI; the scroll view callback indexes into it by data index.
        /// </summary>
        private List<ExpeditionMetaData> expeditionMetaDatas;

        private GMButton buttonPrefab;
        /// <summary>
        /// Loads the button element on first use and returns the cached component after that.
        /// </summary>
        private GMButton ButtonPrefab
        {
            get
            {
                if (buttonPrefab == null)
                {
                    buttonPrefab = UIPrefabLoader.LoadUIElement("button_label").GetComponent<GMButton>();
                }
                return buttonPrefab;
            }
        }

        public UIDef_DebugMenu_Expeditions(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            expeditionMetaDatas = poiService.GetAllPOIs();

            // A null or empty list ends CreateUI here, so none of the later buttons or the scroll
            // view are added.
            if (expeditionMetaDatas == null || expeditionMetaDatas.Count <= 0)
            {
                AddText("There are no POIs.");
                return;
            }

            AddCheatButton("button_label", () =>
            {
                int value = 1;
                // A value above 0 becomes 0, and a value of 0 or below becomes 1.
                if(eventService.GetGlobalVariable(EXPEDITION_LOCK) > 0)
                    value = 0;

                eventService.SetGlobalVariable(EXPEDITION_LOCK, value);
                Framework.Logger.Log($"Set {EXPEDITION_LOCK} to {value}");

            }, "Toggle expedition lock");

            AddCheatButton("button_label", () =>
            {
                int value = 1;
                if(eventService.GetGlobalVariable(BRIDGES_LOCK) > 0)
                    value = 0;

                eventService.SetGlobalVariable(BRIDGES_LOCK, value);
                Framework.Logger.Log($"Set {BRIDGES_LOCK} to {value}");

            }, "Toggle bridges lock");

            // Ordinal comparison gives an order that does not depend on culture. Sorting before
            // AddPooledScrollView keeps each data index pointing at the same POI that is shown.
            expeditionMetaDatas.Sort((metaDataA, metaDataB) => 
            {
                return string.Compare(metaDataA.ingamePOISet.assetName, metaDataB.ingamePOISet.assetName, System.StringComparison.Ordinal);
            });

            AddText("Go to POI:", TextAlignmentOptions.Left);

            // The POI count sets the number of data rows, and each shown row is filled by
            // UpdatePOISearchScrollView.
            AddPooledScrollView<UIButton>(ButtonPrefab, expeditionMetaDatas.Count,
             UpdatePOISearchScrollView, 1, 50);

            ActiveExpedition clientActiveExpedition = expeditionService.GetActiveExpedition();

            // These checks only decide whether the print button is added; the scroll view above is
            // already in place either way.
            if (clientActiveExpedition == null)
            {
                AddText("No active expedition!", TextAlignmentOptions.Midline);
                return;
            }
            else if(clientActiveExpedition.expeditionMetaData == null)
            {
                AddText("No active POI!", TextAlignmentOptions.Midline);
                return;
            }

            AddButton(() =>
            {
                // Looked up again when clicked rather than reusing the value read while building.
                // Nothing is logged if no expedition is active at that moment.
                ActiveExpedition clientActiveExpedition = expeditionService.GetActiveExpedition();

                if (clientActiveExpedition == null)
                    return;

                foreach (KeyValuePair<string, int> localVar in clientActiveExpedition.expeditionMetaData.localVariables)
                {
                    Debug.Log(string.Format("{0}: {1}", localVar.Key, localVar.Value));
                }
            }, "Print active expedition variables to console");
        }

        /// <summary>
        /// Called for a pooled item with the data index it should show. It sets both the label and
        /// the click callback each time, so they match the POI at that index.
        /// </summary>
        private void UpdatePOISearchScrollView(UIBehaviour item, int dataIndex)
        {
            GMButton chiefButtonItem = (GMButton)item;
            ExpeditionMetaData expeditionMetaData = expeditionMetaDatas[dataIndex];
            chiefButtonItem.SetLabel(expeditionMetaData.ingamePOISet.assetName);
            chiefButtonItem.SetClickCallback(() =>
            {
                // Camera moves are refused while an expedition is active.
                if (expeditionService.IsExpeditionActive().Value)
                {
                    Framework.Logger.Log("Can't move camera to POI during an expedition!");
                    return;
                }

                // The POI entity's world x and z become the dolly's 2D position, and the height is
                // not used.
                Vector3 POIPos = entityManager.GetInterWorld().GetTransformComponent(expeditionMetaData.entity)._position;
                gameplayCameraService.SetCameraDollyPosition(new Vector2(POIPos.x, POIPos.z));
            });
        }
    }
}
