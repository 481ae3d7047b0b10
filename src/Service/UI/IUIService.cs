using System;
using Framework.Services;
using Generator;
using Service.Data;
using UnityEngine;
using UserInterface;

namespace Service.UI
{
    /// <summary>
    /// Opens, closes and finds the views of every canvas, keeps the inspector of the selected
    /// entity and the black fade between gamestates.
    /// </summary>
    [EZService]
    public interface IUIService : IService
    {
        /// <summary>
        /// The service itself, for UI code that has no injection; set when the service is created.
        /// </summary>
        public static IUIService instance;

        void Tick(float unscaledDeltaTime);

        void RegisterCanvasRoot(CanvasType canvasType, UIRoot root);

        string GetCanvasIdentifierByCanvasType(CanvasType canvasType);
        CanvasType GetCanvasTypeByCanvasIdentifier(string canvasIdentifier);

        void OpenView(UIView view, object data = null, bool broadcastDataIfAlreadyOpen = false);
        void OpenView(CanvasType canvasType, string viewType, object data = null, bool broadcastDataIfAlreadyOpen = false);
        void BroadcastDataToView(CanvasType canvasType, string viewType, object data);
        void CloseView(CanvasType canvasType, string viewType);
        void EscapeView(CanvasType canvasType, string viewType);
        /// <summary>
        /// Escapes the first open view of any root; false when no root had one.
        /// </summary>
        bool EscapeFirstView();
        void CloseAllViews(CanvasType canvasType, Action callback = null);
        bool IsViewOpen(CanvasType canvasType, string viewType);
        bool AnyViewOpen(CanvasType canvasType);
        UIView GetView(CanvasType canvasType, string viewType);

        void OpenUIForEntity(int entity, bool focusWithCamera = false, bool forceUpdate = false);
        void CloseInspector();
        void ClearCurrentInspectedEntity();

        void StartBlackFade(bool fadeType);
        bool IsBlackFadeRunning();
        void SkipAllRunningTransitions();

        ObservableData<Vector2> GetScreenSizeChangedObservable();
        void ToggleCanvasInteractability(string canvasType, bool setInteractable);
        bool IsPointerOverUI(bool considerIgnoreCheck = false);
    }
}
