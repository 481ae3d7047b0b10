/*
 * Turns a toggle or button on the same object into a switch that opens or closes a named view on a
 * given canvas through the UI service. A toggle opens the view when switched on and closes it when
 * switched off; a button only ever opens it. Listeners are attached in AfterInitialize, and a
 * component that is neither type gets none.
 */
using Framework;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIToggleViewButton : UIBaseEZ2
    {
        [InjectService] private IUIService uiService;

        [SerializeField]
        [Tooltip("The canvas type where the view to open/close is located.")]
        private CanvasType canvasType;
        [Tooltip("The view to open.")]
        [SerializeField] private string viewType;

        [Tooltip("The canvas to close when pressing the button. Only used if a view is opened.")]
        [SerializeField] private CanvasType canvasToClose = CanvasType.None;

        private GMSelectable selectable;

        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            selectable = GetComponent<GMSelectableStyled>();

            if (selectable is GMToggle)
            {
                GMToggle toggle = selectable as GMToggle;
                toggle.OnValueChanged.AddListener(ToggleView);
            }
            else if (selectable is GMButton)
            {
                GMButton button = selectable as GMButton; ;
                button.OnClick.AddListener(() => ToggleView(true));
            }
        }

        private void ToggleView(bool showView)
        {
            if (showView)
            {
                // With a canvas to close set, every view on that canvas is closed first. Once that
                // completes, the target view is opened, and a second close is requested whose
                // completion deactivates that canvas.
                if (canvasToClose != CanvasType.None)
                {
                    uiService.CloseAllViews(canvasToClose, () => {
                        uiService.CloseAllViews(canvasToClose, () =>
                        {
                            GentlyUI.UIManager.Instance.DeactivateCanvas(uiService.GetCanvasIdentifierByCanvasType(canvasToClose));
                        });
                        uiService.OpenView(canvasType, viewType, null, false);
                    });
                }
                else
                {
                    uiService.OpenView(canvasType, viewType, null, false);
                }
            }
            else
            {
                uiService.CloseView(canvasType, viewType);
            }
        }
    }
}
