/*
 * Lists the selectable analytics views and declares the service that opens, refreshes and closes
 * them, exposing the current view as observable data.
 */
using Assets;
using Data;
using Framework.Services;
using Generator;
using Service.Data;
using SharedData;
using UnityEngine;

namespace Service.AnalyticsView {
    /// <summary>
    /// None is the first member and so has the value 0, which default(AnalyticsView) and
    /// uninitialised fields take.
    /// </summary>
    public enum AnalyticsView {
        None,
        HealthAndHappiness,
        Production,
        Buffs,
    }

    [EZService]
    public interface IAnalyticsViewService : IService {
        void OpenAnalyticsView(AnalyticsView view, bool openedByPlayer = true);
        void UpdateCurrentOpenView();
        void CloseAllAnalyticViews(bool triggeredByPlayer = true);
        void OpenLastAnalyticsView();

        ObservableData<AnalyticsView> GetCurrentViewObservable();
    }
}
