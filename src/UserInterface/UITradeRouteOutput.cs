/*
 * Renders one trade route in a list: its name, an activate button reflecting whether the route has
 * warnings, and icons for every resource the route moves. It also shows counts of vehicles,
 * waypoints and resources with warning states. Setup rebuilds the resource icons from the
 * waypoints, reusing pooled outputs and returning surplus ones. Tick shows the remove button only
 * while the pointer is over the row, and ResetPooledUI returns all spawned outputs so a pooled row
 * starts empty.
 */
using Framework;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Input;
using Service.TradeRoute;
using Service.UI;
using Service.Unit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UITradeRouteOutput : UIToggle
    {
        [InjectService] private ITradeRouteService tradeRouteService;
        [InjectService] private IUnitService unitService;
        [InjectService] private IInputService inputService;
        [InjectService] private IUIService uiService;

        [SerializeField] private UIButton activateButton;
        [SerializeField] private RotatingUI activeButtonIconRotation;

        [SerializeField] private RectTransform resourceContainer;

        [Header("Sub Info")]
        [SerializeField] private UIValueOutput vehiclesOutput;
        [SerializeField] private UIValueOutput waypointsOutput;
        [SerializeField] private UIValueOutput resourcesOutput;

        [Space]
        [SerializeField] private UIButton removeButton;

        private TradeRouteData tradeRouteData;
        public TradeRouteData TradeRouteData => tradeRouteData;

        private string warningOutputPath = Path.Join("UI", "Elements", "button_icon_floating");
        private string resourceOutputPath = Path.Join("UI", "Elements", "resourceOutput");
        /// <summary>
        /// Outputs spawned by earlier Setup calls are kept here and reused by index: a route with N
        /// resources reuses the first N and returns the rest.
        /// </summary>
        private List<UIResourceOutput> resourceOutputs = new List<UIResourceOutput>();

        private List<int> resourceIDs;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            removeButton.SetClickCallback(RemoveTradeRoute);
            removeButton.SetTooltipData(new TooltipData(removeButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData() { locaHash = 619140941 }));
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);
            
            // Hit-tested every tick against the current pointer position using the UI camera, so
            // the remove button shows only while the row is hovered.
            if(RectTransformUtility.RectangleContainsScreenPoint(RectTransform, inputService.GetCurrentInputState().pointerPosition, GentlyUI.UIManager.UICamera))
            {
                removeButton.ToggleUI(true);
            }
            else
            {
                removeButton.ToggleUI(false);
            }
        }

        public void Setup(TradeRouteData tradeRouteData, bool initialUpdate)
        {
            this.tradeRouteData = tradeRouteData;
            removeButton.gameObject.SetActive(false);

            // A fresh list each call, so IDs from a previously shown route are not carried over.
            this.resourceIDs = new List<int>();

            // A route with warnings gets a non-interactable button with the paused icon and a
            // stopped, reset rotation; otherwise the button is interactable and its icon spins at
            // 50.
            if (tradeRouteData.HasWarnings())
            {
                activateButton.SetInteractable(false, initialUpdate);
                activateButton.SetIcon(UIIcons.GetIconSprite("pausedProduction"));
                activeButtonIconRotation.ResetRotation();
                activeButtonIconRotation.SetSpeed(0f);
            }
            else
            {
                activateButton.SetInteractable(true, initialUpdate);
                activateButton.SetIcon(UIIcons.GetIconSprite("activeProduction"));
                activeButtonIconRotation.SetSpeed(50f);
            }

            
            SetLabel(tradeRouteData.name);


            // We need to iterate over all waypoints and find resources that are needed or
            // released by any waypoint. These will be shown on the main overview of this
            // view to indicate what the route is used for.
            for (int i = 0, iMax = tradeRouteData.waypoints.Count; i < iMax; i++)
            {
                TradeRouteWaypoint waypoint = tradeRouteData.waypoints[i];

                // Both needed and released resources are collected; each ID appears once, in order
                // of first appearance.
                CollectResourcesFromCollection(waypoint.inputResources);
                CollectResourcesFromCollection(waypoint.outputResources);
            }

            // Recreated if null, since ResetPooledUI hands this list by reference to
            // ReturnCollection.
            if (resourceOutputs == null)
            {
                resourceOutputs = new List<UIResourceOutput>();
            }

            // Create new outputs if needed
            int newCount = resourceIDs.Count;
            for (int i = 0; i < newCount; i++)
            {
                UIResourceOutput resourceOutput;

                // Example: with 3 existing outputs and 2 resource IDs, indices 0 and 1 are reused
                // and set up again, and the loop below returns index 2.
                if (i < resourceOutputs.Count)
                {
                    resourceOutput = resourceOutputs[i];
                }
                else
                {
                    resourceOutput = UISpawner<UIResourceOutput>.SpawnUI(resourceOutputPath, resourceContainer);
                    resourceOutputs.Add(resourceOutput);
                }

                resourceOutput.Setup(new Data.ResourceAmount(resourceIDs[i], 0), false, -1, UIResourceOutput.TrendType.HideTrend);
            }

            // Return no longer needed outputs
            for (int i = resourceOutputs.Count - 1; i >= newCount; i--)
            {
                // Iterating from the end keeps RemoveAt from shifting indices that have not been
                // visited yet.
                UISpawner<UIResourceOutput>.ReturnUI(resourceOutputs[i]);
                resourceOutputs.RemoveAt(i);
            }


            // Sub Info

            // Vehicles Count
            UpdateSubInfo(vehiclesOutput, tradeRouteData.vehicles.Count, -1108389071, -1870811908, initialUpdate);

            // Waypoints Count
            UpdateSubInfo(waypointsOutput, tradeRouteData.waypoints.Count, 2057232723, 1353363357, initialUpdate);

            // Resource Count
            UpdateSubInfo(resourcesOutput, resourceIDs.Count, 0, 1751742218, initialUpdate, true);
        }

        /// <summary>
        /// Only entries with a positive amount count, so a waypoint listing a resource with amount
        /// 0 adds nothing.
        /// </summary>
        private void CollectResourcesFromCollection(Data.ResourceAmount[] resources)
        {
            // Check each resource
            for (int i = 0; i < resources.Length; i++)
            {
                Data.ResourceAmount resource = resources[i];

                if (resource.Amount > 0 && !resourceIDs.Contains(resource.ResourceID))
                {
                    resourceIDs.Add(resource.ResourceID);
                }
            }
        }

        /// <summary>
        /// A count of 0 turns the warning on and uses the warning tooltip; any other count clears
        /// the warning and uses the default tooltip. With hideIfNoWarning the output is visible
        /// only when the count is 0. Otherwise it is hidden before the warning and tooltip are
        /// touched, so the resources output, which passes 0 as its default tooltip, never reaches
        /// that branch.
        /// </summary>
        private void UpdateSubInfo(UIValueOutput output, int amount, int defaultTooltip, int warningTooltip, bool initialUpdate, bool hideIfNoWarning = false)
        {
            output.SetLabel(amount.ToString());

            if (amount == 0)
            {
                if (hideIfNoWarning)
                    output.ToggleUI(true);

                output.ToggleWarning(true, initialUpdate);
                output.SetTooltipData(new TooltipData(output.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData() { locaHash = warningTooltip }));
            }
            else
            {
                if (hideIfNoWarning)
                {
                    output.ToggleUI(false);
                    return;
                }

                output.ToggleWarning(false, initialUpdate);
                output.SetTooltipData(new TooltipData(output.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData() { locaHash = defaultTooltip }));
            }
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();

            resourceIDs = null;

            if (resourceOutputs != null)
            {
                // Returns every output spawned by Setup, so the next use of this pooled row starts
                // from an empty set.
                UISpawner<UIResourceOutput>.ReturnCollection(ref resourceOutputs, true);
            }
        }

        private void RemoveTradeRoute()
        {
            // The route is not removed here; a dialog is opened with the prompt definition and
            // this route's data.
            uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData()
            {
                uiDefinition = typeof(UIDef_PromptRemoveTradeRoute),
                data = new UIDef_TradeRouteRemoveData() { tradeRouteData = tradeRouteData },
            });
        }
    }
}
