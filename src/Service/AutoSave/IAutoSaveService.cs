/*
 * Declares the auto-save service contract: a timer driven by Tick, immediate trigger and cancel,
 * and the remaining time exposed as observable data.
 */
using Framework.Services;
using Generator;
using Service.Data;

namespace Service.AutoSave {
    [EZService]
    public interface IAutoSaveService : IService {
        void _SetCurrentAutoSaveTimer(float timeLeft);
        void TriggerAutoSave();
        void CancelAutoSave();
        /// <summary>
        /// Takes both unscaled and scaled delta time on every call, so the caller must supply both.
        /// </summary>
        void Tick(float unscaledDeltaTime, float scaledDeltaTime);
        /// <summary>
        /// Carries an int, while _SetCurrentAutoSaveTimer takes a float.
        /// </summary>
        ObservableData<int> GetAutoSaveTimerObservable();
    }
}
