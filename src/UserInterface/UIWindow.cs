using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Class for UIWindows that have a header.
    /// </summary>
    public class UIWindow : UIView
    {
        /// <summary> Reference to the header. </summary>
        [SerializeField] protected UIHeaderView header;

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Set after base opening so the header's close button closes this view through the UI
            // service.
            header.SetCustomCloseCallback(OnCloseButtonPressed);
        }

        protected virtual void OnCloseButtonPressed()
        {
            uiService.CloseView(CanvasType.Ingame, ViewType);
        }
    }
}
