using UserInterface;

namespace Service.AnalyticsView
{
    public partial class AnalyticsViewServiceImpl
    {
        /// <summary>
        /// Shows the given overlay in the "AnalyticsView" world view, or closes that view for None.
        /// The view shown before is kept as the last view, so OpenLastAnalyticsView can go back to it.
        /// </summary>
        public void OpenAnalyticsView(AnalyticsView view, bool openedByPlayer = true)
        {
            if (view != currentView.Value)
            {
                lastAnalyticsView = currentView.Value;
            }
            currentView.Value = view;

            if (view == AnalyticsView.None)
            {
                uiService.CloseView(CanvasType.IngameWorld, "AnalyticsView");
            }
            else
            {
                // An open view gets the new type broadcast instead of being opened again.
                uiService.OpenView(CanvasType.IngameWorld, "AnalyticsView", new AnalyticsViewData
                {
                    viewType = view
                }, true);
            }
        }
    }
}
