/*
 * Builds one button for each interaction point in a group that the graph logic service says should
 * be displayed for the active expedition. Each button triggers its point for the explorer entity
 * taken from the data. Display and enabled state are decided per point, so hidden points get no
 * button while disabled ones appear but cannot be used. Buttons are kept in a list and reused by
 * position when one already exists at that slot, and the list is cleared on dispose.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.POIGraph;
using Service.Asset;
using Service.Expedition;
using Service.GraphLogic;
using Service.Localization;
using Service.POI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Service.UI;
using static UserInterface.UIDef_InteractionGroupOutput;
using Random = UnityEngine.Random;

namespace UserInterface
{
    public class UIDef_InteractionGroupOutput : UIDefinitionEZ2
    {
        [InjectService] 
        private Service.Expedition.IExpeditionService expeditionService;
        [InjectService] 
        private Service.UI.IUIService uiService;
        [InjectService] 
        private IGraphLogicService graphLogicService;
        [InjectService] 
        private IAssetService assetService;
        
        /// <summary>
        /// Taken from the data and passed to every interaction a button triggers.
        /// </summary>
        private int explorerEntity;
        private List<UIExpeditionDialogButton> dialogButtons = new List<UIExpeditionDialogButton>();
        
        public UIDef_InteractionGroupOutput(UIDefinitionContainer container, object data = null) : base(container, data) {}
        
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // Any other data builds no buttons.
            if (data is UIDef_InteractionGroupOutputData)
            {
                UIDef_InteractionGroupOutputData groupData = (UIDef_InteractionGroupOutputData)data;
                explorerEntity = groupData.explorerEntity;
                
                // Counts displayed buttons, not points, so it is the index of the next button
                // slot.
                int count = 0;
                ActiveExpedition activeExpedition = expeditionService.GetActiveExpedition();
                // Reset once, before any point of the group is evaluated.
                activeExpedition.ResetResourceCostIndex();
                int pointsCount = groupData.interactionPointGroup.interactionPoints.Count;
                for (int j = 0; j < pointsCount; j++)
                {
                    InteractionPoint interactionPoint = groupData.interactionPointGroup.interactionPoints[j];
                    if (interactionPoint != null && interactionPoint.poiEvent != null)
                    {
                        // Example: points A shown, B hidden and C shown but disabled give two
                        // buttons, and the second is not interactable.
                        graphLogicService.GetPOIInteractionPointVisibility(interactionPoint, activeExpedition, out bool isDisplayed, out bool isEnabled);
                        if (isDisplayed)
                        {
                            // A buttonIcon of 0 falls back to the built-in close icon; any other
                            // value is loaded as a sprite asset.
                            Sprite icon = interactionPoint.buttonIcon == 0 ? UIData.UIIcons.GetIconSprite("close") : assetService.GetSprite(interactionPoint.buttonIcon);
                            UIExpeditionDialogButton button;
                            if (count < dialogButtons.Count)
                            {
                                button = dialogButtons[count];
                                // interactionPoint is declared inside the loop, so each click
                                // handler captures its own point rather than the last one.
                                button.SetClickCallback(() =>
                                {
                                    TriggerInteractionPoint(interactionPoint, groupData.interactionPointGroup);
                                });
                                ((GMSelectableStyled)button).SetIcon(icon);
                            }
                            else
                            {
                                button = (UIExpeditionDialogButton)AddLocalizedButton("expeditionDialogButton", () =>
                                {
                                    TriggerInteractionPoint(interactionPoint, groupData.interactionPointGroup);
                                },
                                    icon: icon);
                                dialogButtons.Add(button);
                            }
                            count++;
                            
                            // Reused buttons are switched back on and get their interactable state
                            // and requirements refreshed the same way as new ones.
                            button.ToggleUI(true);
                            button.SetInteractable(isEnabled, true);
                            button.OutputRequirements(interactionPoint);
                        }
                    }
                }
            }
        }

        public int GetButtonCount()
        {
            return dialogButtons.Count;
        }
        public override void OnDispose() {
            base.OnDispose();
            dialogButtons.Clear();
        }
        
        private void TriggerInteractionPoint(InteractionPoint point, InteractionPointGroup group) {
            expeditionService.ExplorerInteraction(explorerEntity, point, group);
        }

        /// <summary>
        /// Arrives boxed as the CreateUI argument and is copied into a local there.
        /// </summary>
        public struct UIDef_InteractionGroupOutputData {
            public InteractionPointGroup interactionPointGroup;
            public int explorerEntity;
            public ExpeditionMetaData expeditionMetaData;
        }
    }
}
