/*
 * Draws and edits one load/unload slot pair of a trade route waypoint in the trade route editor.
 * Its amounts are not cached here: the Input and Output properties read live from the editor's
 * temporary route data, using the waypoint index and slot index stored by Setup. A left click
 * opens a resource amount selection window, unless the slot is empty and a suggestion from the
 * editor can fill it directly. A right click resets the amount to zero. Every confirmed change
 * redraws the button, writes back through the editor's UpdateSlot, and closes the dynamic window.
 */
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.IngameUI;
using Service.UI;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
    public class UITradeRouteSlot : UIBaseEZ2
    {
        [SerializeField]
        private UIButton inputButton;
        [SerializeField]
        private UIButton outputButton;

        [Space]
        [SerializeField]
        private GameObject inputAmountContainer;
        [SerializeField]
        private GameObject outputAmountContainer;

        [Space]
        [SerializeField]
        private GMImageComponent outputPath;
        [SerializeField]
        private GMImageComponent inputPath;


        [Space]
        [SerializeField]
        private GMAnimatedContainer animatedContainer;



        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IIngameUIService ingameUIService;
        [InjectService]
        private IUIService uiService;



        private int slotIndex;
        private UITradeRouteWaypoint waypoint;


        /// <summary>
        /// Both properties index the editor's temporary data with the stored waypoint and slot
        /// index, so they are only valid after Setup has run.
        /// </summary>
        public Data.ResourceAmount Input => UIView_TradeRouteEditor.instance.TempTradeRouteData.waypoints[waypoint.WaypointIndex].inputResources[slotIndex];
        public Data.ResourceAmount Output => UIView_TradeRouteEditor.instance.TempTradeRouteData.waypoints[waypoint.WaypointIndex].outputResources[slotIndex];


        public override void Initialize()
        {
            base.Initialize();

            animatedContainer.Initialize();
        }

        /// <summary>
        /// Wires the click callbacks once. The lambdas read Input and Output at click time, so they
        /// follow whatever Setup assigned later.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();


            // callbacks
            inputButton.OnClick.AddListener(() => ConfigureSlot(true));
            outputButton.OnClick.AddListener(() => ConfigureSlot(false));

            // A right click keeps the resource ID but sends a zero amount, which SetupSlot then
            // draws as an empty slot.
            inputButton.OnRightClick.AddListener(() => OnConfigureInput(new Data.ResourceAmount(Input.ResourceID, 0)));
            outputButton.OnRightClick.AddListener(() => OnConfigureOutput(new Data.ResourceAmount(Output.ResourceID, 0)));


            // tooltip
            inputButton.SetTooltipData(new TooltipData(inputButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData { locaHash = -1035742604 })); ;
            outputButton.SetTooltipData(new TooltipData(outputButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData { locaHash = -604767195 })); ;
        }



        public void Setup(int slotIndex, UITradeRouteWaypoint waypoint, bool showSlotsImmediately)
        {
            // Injection runs before the SetupSlot calls because SetupSlot formats numbers and
            // loads sprites through the injected services.
            Framework.Core.GetInstance().InjectServicesFor(this);

            this.slotIndex = slotIndex;
            this.waypoint = waypoint;

            SetupSlot(inputButton, Input, inputAmountContainer, true, showSlotsImmediately);
            // The output side is only editable for zone waypoints whose slot is not the forced
            // last input slot.
            SetupSlot(outputButton, Output, outputAmountContainer, (!waypoint.Waypoint.useEntity && !RequiresInput(slotIndex)), showSlotsImmediately);

        }

        /// <summary>
        /// Marks the last displayed slot as input-only, except at index 7. For example, with
        /// currentMaxSlotsToDisplay = 4, slot 3 returns true. With 8, slot 7 is last but the index
        /// check makes it return false.
        /// </summary>
        private bool RequiresInput(int slotIndex)
        {
            bool lastSlotForWaypoint = (slotIndex == UIView_TradeRouteEditor.currentMaxSlotsToDisplay - 1);
            bool rightMostArrowIndex = slotIndex == 7;
            return lastSlotForWaypoint && !rightMostArrowIndex;
        }

        /// <summary>
        /// Configures the button, label, icon and amount container for one side, then shows the
        /// animated container. It is called for both sides on every Setup, so the show call runs
        /// twice.
        /// </summary>
        private void SetupSlot(GMButton button, Data.ResourceAmount resourceAmount, GameObject amountContainer, bool interactable, bool showImmediately)
        {
            // setup graphics
            button.SetInteractable(interactable);

            // A non-interactable or zero-amount slot hides its amount and shows the generic unload
            // or load vehicle icon instead of a resource.
            if (!interactable || resourceAmount.Amount == 0)
            {
                button.SetLabel("");
                amountContainer.SetActive(false);
                if (button == outputButton)
                {
                    button.SetIcon(UIIcons.GetIconSprite("unloadVehicle"));
                }
                else
                {
                    button.SetIcon(UIIcons.GetIconSprite("loadVehicle"));
                }
            }
            else
            {
                // Input amounts are labelled with a leading "+" and output amounts with "-". For
                // example, an output of 1200 becomes "-" followed by the service's formatting of
                // 1200.
                var amount = (button == outputButton) ? "-" + ingameUIService.FormatNumberToString(resourceAmount.Amount)
                                                                : "+" + ingameUIService.FormatNumberToString(resourceAmount.Amount);


                button.SetLabel(amount);
                button.SetIcon(assetService.GetSprite(resourceAmount.ResourceID));

                amountContainer.SetActive(true);
            }

            animatedContainer.ShowContainer(showImmediately);
        }

        public void HideSlot(bool setImmediately)
        {
            animatedContainer.HideContainer(setImmediately);
        }

        public void SetConnectionColors(Color outputConnection, Color inputConnection)
        {
            outputPath.color = outputConnection;
            inputPath.color = inputConnection;
        }



        //
        // Callbacks
        //
        private void OnConfigureInput(Data.ResourceAmount resourceInput)
        {
            // Negative amounts are stored as their absolute value, so -5 becomes 5. This lets
            // suggestions that arrive with a sign be written as plain quantities.
            if (resourceInput.Amount < 0)
            {
                resourceInput = new Data.ResourceAmount(resourceInput.ResourceID, Mathf.Abs(resourceInput.Amount));
            }

            SetupSlot(inputButton, resourceInput, inputAmountContainer, interactable: true, showImmediately: true);
            // The editor's data is updated after the local redraw. The Input property reads the
            // new value from then on.
            UIView_TradeRouteEditor.instance.UpdateSlot(true, waypoint.WaypointIndex, slotIndex, resourceInput);

            // The window is closed on every path, including right-click resets and intelligent
            // fills where the selection window may not be open.
            uiService.CloseView(CanvasType.Ingame, "DynamicWindow");

        }

        /// <summary>
        /// Picks the button, the current value and the matching confirm callback for the clicked
        /// side, then decides whether a selection window is needed.
        /// </summary>
        private void ConfigureSlot(bool inputSlot)
        {
            // get button transform
            RectTransform buttonTransform = (inputSlot) ? inputButton.transform as RectTransform : outputButton.transform as RectTransform;



            // get current values
            Data.ResourceAmount resourceAmount = (inputSlot) ? Input : Output;

            // callback
            System.Action<Data.ResourceAmount> configureSlot = (inputSlot) ?
                        (System.Action<Data.ResourceAmount>)OnConfigureInput : OnConfigureOutput;




            // open selection view
            if (resourceAmount.Amount != 0 || !IntelligentFillSlot(inputSlot))
            {
                // The window is anchored to the clicked button at 450 wide and receives the
                // matching confirm callback. The amount check short-circuits, so
                // IntelligentFillSlot is only tried for empty slots.
                uiService.OpenView(CanvasType.Ingame, "DynamicWindow",
                new UIView_DynamicWindowData(
                                buttonTransform,
                                typeof(UIDef_ResourceAmountSelection),
                                new UIDef_ResourceAmountSelectionData
                                {
                                    onSelect = configureSlot,
                                    initalResourceAmount = resourceAmount,
                                    title = -291221649,
                                    waypoint = waypoint.Waypoint
                                },
                                windowDimensions: new Vector2(450, 0),
                                centerOnTarget: false));

            }


        }

        private void OnConfigureOutput(Data.ResourceAmount resourceOutput)
        {
            if (resourceOutput.Amount < 0)
            {
                resourceOutput = new Data.ResourceAmount(resourceOutput.ResourceID, Mathf.Abs(resourceOutput.Amount));
            }

            SetupSlot(outputButton, resourceOutput, outputAmountContainer, interactable: true, showImmediately: true);
            UIView_TradeRouteEditor.instance.UpdateSlot(false, waypoint.WaypointIndex, slotIndex, resourceOutput);

            uiService.CloseView(CanvasType.Ingame, "DynamicWindow");
        }


        /// <summary>
        /// Returns true only when it filled the slot itself, which stops ConfigureSlot from opening
        /// the selection window. It returns false for slots that already hold an amount, for entity
        /// waypoints, and for rejected suggestions.
        /// </summary>
        private bool IntelligentFillSlot(bool inputSlot)
        {
            // do not fill, slot has values
            if (inputSlot && Input.Amount != 0)
            {
                return false;
            }

            if (!inputSlot && Output.Amount != 0)
            {
                return false;
            }

            // do not fill for entities, assumption: input/output choices have already been selected/specified by the player
            if (waypoint.Waypoint.useEntity)
            {
                return false;
            }

            // The direction argument is 1 for input slots and -1 for output slots.
            Data.ResourceAmount intelligentSuggestion = UIView_TradeRouteEditor.instance.GetIntelligentSuggestionForEmptySlot(slotIndex, waypoint.WaypointIndex, (inputSlot) ? 1 : -1); // get intelligent suggestion

            // reject other resources than what the slot is supposed to have
            if (IsIntelligentFillWithResourceAllowed(intelligentSuggestion, inputSlot))
            {
                // Fill slot with intelligent suggestion
                if (inputSlot)
                {
                    OnConfigureInput(intelligentSuggestion);
                }
                else
                {
                    OnConfigureOutput(intelligentSuggestion);
                }

                return true; // stop here, slot was filled
            }


            return false;
        }

        // only resources that match the slot destined slot amount sign are allowed
        private bool IsIntelligentFillWithResourceAllowed(Data.ResourceAmount resourceAmount, bool inputSlot)
        {
            if (inputSlot)
            {
                return resourceAmount.Amount < 0;
            }

            return resourceAmount.Amount > 0;
        }

    }
}
