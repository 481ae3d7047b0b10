/*
 * Root bound to a canvas type. It registers with the UI service under that type, activates its
 * canvas before opening a view, scales the UI after setup, and drops its data subscriptions when
 * disabled. Tick is an empty hook for subclasses.
 */
using Service.Data;
using Service.GameplayCamera;
using Service.Input;
using Service.IngameUI;
using Service.UI;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Pool;
using UnityEngine.Serialization;

namespace UserInterface
{
    public class UIRootEZ2 : UIRoot, IUITickable
    {
        public CanvasType CanvasType => canvasType;
        
        [SerializeField] private CanvasType canvasType;
        
        [InjectService] protected IDataService dataService;
        [InjectService] protected IInputService inputService;
        [InjectService] protected IGameplayCameraService gameplayCameraService;
        [InjectService] protected IIngameUIService ingameUIService;

        protected override void AfterInitialize()
        {
            base.AfterInitialize();
            ingameUIService.ScaleUI(ingameUIService.GetCurrentUIScale());
        }

        protected override void OnInitialize()
        {
            // Injection must come first because base.OnInitialize calls RegisterCanvasRoot, which
            // uses uiService.
            Framework.Core.GetInstance().InjectServicesFor(this);
            base.OnInitialize();
        }

        public override bool OpenView(string viewType, object data = null)
        {
            // When the root's object is inactive, the canvas registered for this canvas type is
            // activated through the UI manager before the base open runs.
            if (!gameObject.activeInHierarchy)
            {
                var uiIndex = uiService.GetCanvasIdentifierByCanvasType(CanvasType);
                UIManager.Instance.ActivateCanvas(uiIndex);
            }
            
            return base.OpenView(viewType, data);
        }

        public override void RegisterCanvasRoot()
        {
            uiService.RegisterCanvasRoot(canvasType, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Removes every data subscription this root made, so none outlives the disable.
            dataService.UnsubscribeAll(this);
        }

        public virtual void Tick(float unscaledDeltaTime)
        {
            
        }
    }
}
