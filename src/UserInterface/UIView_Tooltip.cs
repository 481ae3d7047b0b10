/*
 * Docked tooltip view that takes TooltipData, resolves an anchor, spawns or refreshes its content
 * definition and resizes. Each tick, raycasts on its canvas are enabled only while shift is held.
 * While the pointer is inside the open tooltip over a child selectable that has ITooltipShort, a
 * short tooltip view is opened for it, once per selectable. In every other case the short tooltip
 * is closed. Closing this view despawns the content and clears the cached data, so the next data
 * spawns a fresh definition.
 */
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service;
using Service.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UserInterface;

namespace UserInterface
{
    public class UIView_Tooltip : UIViewDocked, IUITickable
    {
        public override string ViewType => "tooltip";

        [SerializeField] UnityEngine.UI.ContentSizeFitter contentSizeFitter;
        [Framework.Services.InjectService] IInputService inputService;

        TooltipData currentTooltipData;
        UIDefinition currentTooltipDefinition;
        GMSelectable tooltipCache = null;
        GraphicRaycaster graphicRaycaster = null;

        const int MAX_SIZE = 350;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The raycaster is looked up on an ancestor, including inactive ones, and toggled
            // every tick.
            graphicRaycaster = GetComponentInParent<GraphicRaycaster>(true);
        }

        protected override void OnDataReceived(object data)
        {
            // Data that is not TooltipData is ignored entirely, and the base handler is not
            // called.
            if (data is TooltipData tooltipData)
            {
                // Short tooltips keep their current anchor. Others dock to the nearest
                // UITooltipAnchor above the target, including inactive ones, or have their anchor
                // cleared when there is none.
                if (tooltipData.TooltipDefinitionType != typeof(UIDef_ShortTooltip))
                {
                    UITooltipAnchor anchor = tooltipData.Target.GetComponentInParent<UITooltipAnchor>(true);
                    if (anchor != null)
                        tooltipData.SetAnchor(anchor.RectTransform);
                    else
                        tooltipData.ClearAnchor();
                }

                // Content is updated first, then the size, then the base handler runs with the
                // data.
                UpdateContent(tooltipData);

                UpdateSize();

                base.OnDataReceived(data);
            }
        }

        private void UpdateContent(TooltipData tooltipData)
        {
            // A new definition is spawned when nothing is shown yet or the definition type
            // differs. For the same type, the existing definition just receives the new payload.
            // For example, hovering two items of one tooltip type rebroadcasts data instead of
            // respawning.
            if (currentTooltipData == null || tooltipData.TooltipDefinitionType != currentTooltipData.TooltipDefinitionType)
                currentTooltipDefinition = UIDefinitionSpawner.SpawnDefinition(MainContainer, tooltipData.TooltipDefinitionType, tooltipData.Data);
            else
                currentTooltipDefinition.BroadcastData(tooltipData.Data);

            currentTooltipData = tooltipData;
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            InputServiceImpl.CurrentInputState inputState = inputService.GetCurrentInputState();
            // Without shift held, the tooltip cannot receive pointer raycasts, so its content
            // cannot be hovered.
            graphicRaycaster.enabled = inputState.shift.held;

            // The short tooltip path runs only while this view is open and the pointer lies inside
            // its rect, using the UI camera.
            if(IsOpen && RectTransformUtility.RectangleContainsScreenPoint(RectTransform, inputState.pointerPosition, UIManager.UICamera))
            {                
                GMSelectable currentSel = UIManager.Instance.GetCurrentHoveredSelectable();
                if (currentSel != null && currentSel.transform.IsChildOf(RectTransform))
                {
                    ITooltipShort tooltipShort = currentSel.GetComponent<ITooltipShort>();
                    if (tooltipShort != null)
                    {
                        // Caching the selectable keeps the short view from being reopened every
                        // frame while the same element stays hovered.
                        if (tooltipCache != currentSel)
                        {
                            tooltipCache = currentSel;
                            uiService.OpenView(CanvasType.Tooltip, "tooltip_short", tooltipShort);
                        }
                    }
                    else
                        ResetShortTooltip();
                }
                else
                    ResetShortTooltip();
            }
            else
                ResetShortTooltip();
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            ResetShortTooltip();
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            UIDefinitionSpawner.DespawnDefinition(MainContainer);
            currentTooltipDefinition = null;

            // Clears the base class's definition reference as well as this view's own fields.
            currentDefinition = null;
            currentTooltipData = null;
        }

        /// <summary>
        /// Closes the short tooltip only if it is open. It also clears the cache so that hovering
        /// the same selectable again reopens it.
        /// </summary>
        void ResetShortTooltip()
        {
            if (uiService.IsViewOpen(CanvasType.Tooltip, "tooltip_short"))
                uiService.CloseView(CanvasType.Tooltip, "tooltip_short");

            tooltipCache = null;
        }
    }
}
