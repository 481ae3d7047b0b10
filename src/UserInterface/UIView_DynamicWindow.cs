/*
 * This docked popup window shows any UI definition type, with its own data, next to a target
 * RectTransform. UIView_DynamicWindowData carries the definition type, its data, the window size
 * and whether a zone change should close the window. While the window is open, its size comes from
 * that data through GetWidth and GetHeight, and the target's selectable is disabled and its
 * tooltip hidden. Closing unsubscribes from zone changes, removes the outside-click blocker,
 * despawns the content and then restores the target.
 */
using System;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.IngameUI;
using Service.Zone;
using UnityEngine;
using UnityEngine.UI;


namespace UserInterface
{
    public class UIView_DynamicWindowData : UIViewDockedData
    {
        public Type definitionType;
        public object data;
        public Vector2 windowDimensions;

        public bool closeOnZoneChange;

        /// <summary>
        /// windowDimensions defaults to (0,0), and GetWidth and GetHeight return that as is.
        /// Callers that want a visible window pass real dimensions. Target and centerOnTarget go to
        /// the docked base.
        /// </summary>
        public UIView_DynamicWindowData(RectTransform target, Type definitionType, object data, Vector2 windowDimensions = default,
                bool centerOnTarget = false, bool closeOnZoneChange = false) :
            base(target, centerOnTarget)
        {
            this.data = data;
            this.definitionType = definitionType;
            this.windowDimensions = windowDimensions;
            
            this.closeOnZoneChange = closeOnZoneChange;
        }
    }

    // Defines what should be spawned, and the target
    public class UIView_DynamicWindow : UIViewDocked
    {
        public override string ViewType => "DynamicWindow";

        [SerializeField] private ContentSizeFitter contentSizeFitter;

        /// <summary>
        /// This holds the last data received. It is null until the first OnDataReceived, and until
        /// then the size getters fall back to the base sizes.
        /// </summary>
        private UIView_DynamicWindowData dynamicWindowData;
        [Framework.Services.InjectService] private IIngameUIService ingameUIService;
        
        /// <summary>
        /// The target's selectable, disabled while it owns this window. ResetCurrentSelectable
        /// re-enables it and clears this field.
        /// </summary>
        private GMSelectable currentTargetSelectable = null;
        /// <summary>
        /// A non-null value means a zone subscription exists. This keeps repeated deliveries from
        /// subscribing twice, and the subscription is removed on close.
        /// </summary>
        private Service.Data.IUnsubscribable zoneSubscription;
        
        

        /// <summary>
        /// Spawns the definition that the data names into the main container, sized to the window
        /// dimensions, then docks the window to its target. The target takes no clicks while the
        /// window is open, a click beside the window closes it, and so may a zone change.
        /// </summary>
        protected override void OnDataReceived(object data)
        {
            if (data is UIView_DynamicWindowData windowData)
            {
                dynamicWindowData = windowData;
                MainContainer.SpawnDefinition(windowData.definitionType, windowData.data);
                // UpdateSize runs after dynamicWindowData is replaced and before the base handles
                // the data. That way GetWidth and GetHeight already return the new dimensions when
                // the window is docked.
                UpdateSize();
                base.OnDataReceived(data);

                // Any target left over from an earlier delivery is restored before the new target
                // is taken.
                ResetCurrentSelectable();
                if (windowData.Target.TryGetComponent(out currentTargetSelectable))
                {
                    currentTargetSelectable.Interactable = false;
                    if (currentTargetSelectable.TryGetComponent<ITooltip>(out var tooltip))
                    {
                        tooltip.ToggleTooltip(false);
                    }
                }

                GMUIBlockerCreator.CreateBlocker(RectTransform, OnFeatureZoneClosed);
                if (windowData.closeOnZoneChange && zoneSubscription == null)
                {
                    zoneSubscription = ingameUIService.GetCurrentZoneForHUD().SubscribeTo(this, OnFeatureZoneChanged, false);
                }
            }
        }

        protected override void OnCloseViewStarted()
        {
            // The subscription is ended first, by reference, so the field can be reset and a later
            // open can subscribe again.
            dataService.UnsubscribeAndSetNull(ref zoneSubscription);
            base.OnCloseViewStarted();
            
            GMUIBlockerCreator.DestroyBlocker(RectTransform);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            MainContainer.DespawnDefinition();

            // The target is restored only after the content is despawned. A GMToggle target is
            // switched off, then made interactable, and its tooltip is re-enabled.
            ResetCurrentSelectable();
        }

        void OnFeatureZoneChanged(int _newZoneID)
        {
            // Both close handlers close this view on the canvas of the UIRootEZ2 root. The new
            // zone id is not used.
            var idlc = UIRoot as UIRootEZ2;
            uiService.CloseView(idlc.CanvasType, ViewType);
        }

        void OnFeatureZoneClosed()
        {
            var idlc = UIRoot as UIRootEZ2;
            uiService.CloseView(idlc.CanvasType, ViewType);
        }

        private void ResetCurrentSelectable()
        {
            if (currentTargetSelectable != null)
            {
                // A toggle that opened the window is switched back off, so it does not stay
                // pressed after the window closes.
                if (currentTargetSelectable.TryGetComponent<GMToggle>(out var toggle))
                {
                    toggle.IsOn = false;
                }

                currentTargetSelectable.Interactable = true;
                if (currentTargetSelectable.TryGetComponent<ITooltip>(out var tooltip))
                {
                    tooltip.ToggleTooltip(true);
                }

                currentTargetSelectable = null;
            }
        }
        
        protected override float GetWidth()
        {
            // With no data yet, the docked base decides the width. Otherwise the width is
            // windowDimensions.x, so (300,200) gives 300.
            if (dynamicWindowData == null)
            {
                return base.GetWidth();
            }
            return dynamicWindowData.windowDimensions.x;
        }
        
        protected override float GetHeight()
        {
            if (dynamicWindowData == null)
            {
                return base.GetHeight();
            }
            return dynamicWindowData.windowDimensions.y;
        }
    }
}
