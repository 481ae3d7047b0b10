using System.Threading.Tasks;

using Framework.Services;

using Service.Data;
using Service.UI;

using UserInterface;

namespace Service.AnalyticsView
{
    /// <summary>
    /// Service that helps to open/close/control <see cref="UserInterface.AnalyticsView"/>.
    /// </summary>
    public partial class AnalyticsViewServiceImpl : IAnalyticsViewService
    {
        [InjectService]
        private IUIService uiService;
        /// <summary>
        /// Starts at None, so subscribers see "no view" until OpenAnalyticsView sets a value.
        /// </summary>
        private readonly ObservableData<AnalyticsView> currentView = new ObservableData<AnalyticsView>(AnalyticsView.None);
        /// <summary>
        /// Not reset by closing views, only by OnExitSession, so OpenLastAnalyticsView can restore
        /// the view after a close within the same session.
        /// </summary>
        private AnalyticsView lastAnalyticsView;


        /// <summary>
        /// Updates the <see cref="UserInterface.AnalyticsView"/> if it is currently opened.
        /// </summary>
        public void UpdateCurrentOpenView()
        {
            //update the AnalyticsView if it's currently opened
            if (uiService.IsViewOpen(UserInterface.CanvasType.IngameWorld, "AnalyticsView"))
            {
                // Passing true as the last argument re-opens the already open view with
                // forceUpdate set, so it redraws with the current view type and does not need to
                // be closed first.
                uiService.OpenView(CanvasType.IngameWorld, "AnalyticsView", new AnalyticsViewData
                    {
                        viewType = this.currentView.Value,
                        forceUpdate = true
                    }, true);
            }
        }

        /// <summary>
        /// Gets the <see cref="ObservableData{AnalyticsView}.observable"/> of the current <see cref="UserInterface.AnalyticsView"/>.
        /// </summary>
        /// <returns>The <see cref="ObservableData{AnalyticsView}.observable"/> of the current <see cref="UserInterface.AnalyticsView"/>.</returns>
        public ObservableData<AnalyticsView> GetCurrentViewObservable()
        {
            // Returns the live instance rather than a copy, so callers can subscribe to every
            // later change.
            return this.currentView;
        }

        /// <summary>
        /// Opens the <see cref="UserInterface.AnalyticsView.None"/>.
        /// </summary>
        /// <param name="triggeredByPlayer">If true/false the sound will(not) be played!</param>
        public void CloseAllAnalyticViews(bool triggeredByPlayer)
        {
            // Closing is modelled as opening None, so there is only one path that updates
            // currentView.
            this.OpenAnalyticsView(AnalyticsView.None, triggeredByPlayer);
        }

        /// <summary>
        /// Opens the last view again.
        /// </summary>
        public void OpenLastAnalyticsView()
        {
            // Never plays a sound, because this is a restore and not a player action.
            this.OpenAnalyticsView(this.lastAnalyticsView, false);
        }

        /// <inheritdoc/>
        public async Task InitializeAsync()
        {
            // Yields once so the method still completes asynchronously even though it has no
            // initialization work.
            await Task.Yield();
        }

        /// <inheritdoc/>
        public void OnExitSession()
        {
            // The close runs before the reset, so OpenLastAnalyticsView in a new session opens
            // None rather than the previous session's view.
            this.CloseAllAnalyticViews(false);
            this.lastAnalyticsView = AnalyticsView.None;
        }

        /// <inheritdoc/>
        public void OnNewSession()
        {
        }

        /// <inheritdoc/>
        public void OnQuit()
        {
        }

        /// <inheritdoc/>
        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }
    }
}
