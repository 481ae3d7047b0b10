using Service.AnalyticsView;

namespace UserInterface
{
    /// <summary>
    /// Data of the analytics world view: the overlay to show.
    /// </summary>
    public class AnalyticsViewData
    {
        public AnalyticsView viewType;

        /// <summary>
        /// Rebuilds the overlay even when the same view is already shown.
        /// </summary>
        public bool forceUpdate;
    }
}
